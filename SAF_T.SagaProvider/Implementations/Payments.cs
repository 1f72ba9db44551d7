/*
 * Produces the payment headers from the RegistruJurnal worksheet. LoadData keeps the same 'Banca',
 * 'Casa' and 'Deconturi' rows that PaymentLine selects and tags each with a payment method code.
 * FixData stores the entry count and the debit and credit totals on the first model only. Those
 * totals are the static sums from PaymentLine, so they reflect whatever PaymentLine.FixData has
 * added since PaymentLine.LoadData last reset them.
 */
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using Syncfusion.XlsIO;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SAF_T.SagaProvider.Implementations
{
    public class Payments : BaseWriter<FlatPayment>, IWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            bool skip = Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, "");

            if (skip)
                return null;

            // Only the journal workbook is required here. A missing file is reported on the header
            // and stops loading with null.
            string result = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string> { "RegistruJurnal" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(result))
            {
                headerInfo.AddStatusMessage(result, ErrorType.Error);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication app = excelEngine.Excel;
                app.DefaultVersion = ExcelVersion.Xlsx;
                using FileStream regJStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "RegistruJurnal" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                var workbook = app.Workbooks.Open(regJStream);
                IWorksheet worksheet = workbook.Worksheets[0];
                DataTable regJTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, Syncfusion.XlsIO.ExcelExportDataTableOptions.ColumnNames | Syncfusion.XlsIO.ExcelExportDataTableOptions.DetectColumnTypes);


                workbook.Close();

                // Added before Clone so the result table has the column and imported rows keep the
                // value.
                regJTable.Columns.Add("PAYMENTMETHOD", typeof(string));

                DataTable tableWithComputedData = regJTable.Clone();
                // The filters match PaymentLine exactly, so both classes see the same rows in the
                // same order.
                foreach (DataRow row in regJTable.Select("(FEL_D = 'Banca' OR  FEL_D = 'Banca - valuta') AND (CONT_C LIKE '5121%' OR CONT_C LIKE '5124%' OR CONT_D LIKE '5121%' OR CONT_D LIKE '5124%')"))
                {
                    // Banca rows get "03", Casa rows "01" and Deconturi rows "02".
                    row["PAYMENTMETHOD"] = "03";
                    tableWithComputedData.ImportRow(row);
                }

                foreach (DataRow row in regJTable.Select("FEL_D = 'Casa' AND (CONT_C LIKE '5311%' OR CONT_D LIKE '5311%' )"))
                {
                    row["PAYMENTMETHOD"] = "01";
                    tableWithComputedData.ImportRow(row);
                }

                foreach (DataRow row in regJTable.Select("FEL_D = 'Deconturi' AND (CONT_C LIKE '5125%' OR CONT_D LIKE '5125%')"))
                {
                    row["PAYMENTMETHOD"] = "02";
                    tableWithComputedData.ImportRow(row);
                }

                return new DataSet { Tables = { tableWithComputedData } };
            }
        }

        /// <summary>
        /// An empty list is returned unchanged. Otherwise the first model gets NumberOfEntries as
        /// the list count in text (5 models give "5"), and later models keep their own values.
        /// </summary>
        public override List<FlatPayment> FixData(XMLHeaderVM headerInfo, List<FlatPayment> models)
        {
            var firstModel = models.FirstOrDefault();
            if (firstModel != null)
            {
                firstModel.NumberOfEntries = models.Count.ToString();
                firstModel.TotalDebit = PaymentLine.TotalDebit;
                firstModel.TotalCredit = PaymentLine.TotalCredit;
            }
            return models;
        }
    }
}

/*
 * Loads payment headers from the GLE general-ledger export and keeps only rows posted to one bank
 * GL account from a fixed set of payment journals. Each kept row gets a hashed PaymentRefNo, which
 * payment lines use to link to it. FixData then writes the entry count and the PaymentLine totals
 * onto the first model only.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using SAF_T.DataModel;
using SAF_T.FlatModels.FlatModels.TIP;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;
using Syncfusion.XlsIO;

namespace SAF_T.TIP.Implementations
{
    public class Payments : BaseWriter<FlatPaymentTIP>, ITipWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            // When the node is skipped, null is returned before any file is opened.
            if (Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, ""))
                return null;

            // A non-empty message means the GLE export can't be used, so it is reported as a
            // warning and nothing is loaded.
            string ignoreMessage = Helper.CheckMandatoryFileExists(headerInfo.PathToTipClientDirectory,
                new List<string>
                {
                    "GLE"
                }, headerInfo.ExcelType, this);

            if (string.IsNullOrEmpty(ignoreMessage) == false)
            {
                headerInfo.AddStatusMessage(ignoreMessage, DataModel.ViewModels.ErrorType.Warning);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                var application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Xlsx;

                // FileShare.ReadWrite lets the export be read even while another process has it
                // open for writing.
                using (var filestream = new FileStream(
                    Path.Combine(headerInfo.PathToTipClientDirectory, "GLE" + headerInfo.ExcelType), FileMode.Open,
                    FileAccess.Read, FileShare.ReadWrite))
                {
                    var workbook = application.Workbooks.Open(filestream);
                    IWorksheet sheet = workbook.Worksheets[0];
                    // The first sheet row supplies the column names. The filter below relies on
                    // names such as "Journal Id" and "GL Account" being present.
                    DataTable baseData = sheet.ExportDataTable(1, 1, sheet.Rows.Length,
                        sheet.Columns.Length,
                        ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);

                    // An export with no payment lines gives an empty table.
                    baseData = new DataView(baseData,
                            $"[Journal Id] IS NOT NULL AND [Created Date Time] IS NOT NULL AND [GL Account] = '010100001000' AND ([Journal Id] = 'MANUAL_PAYMENTS' OR [Journal Id] = 'VAT PAYMENTS' OR [Journal Id] = 'BANKCHARGES' OR [Journal Id] = 'BANK CHARGES' " +
                            $"OR [Journal Id] = 'CIB_PAYROLL' OR [Journal Id] = 'FUNDING' OR [Journal Id] = 'MSD_AP_PAYMENT' OR [Journal Id] = 'MTL' OR [Journal Id] LIKE 'ALL %' )",
                            "", DataViewRowState.CurrentRows).ToTable();

                    workbook.Close();

                    baseData.Columns.Add("PAYMENTMETHOD", typeof(string));
                    baseData.Columns.Add("PaymentRefNo", typeof(string));
                    foreach (DataRow dataRow in baseData.Rows)
                    {
                        // The same hash inputs as PaymentLine.PaymentID, so headers and lines link
                        // through this value.
                        dataRow["PaymentRefNo"] =
                            Helper.ComputeHash(
                                GeneralLedgerEntries.ComputeTransactionIdFromCreatedTime(dataRow) +
                                dataRow[" Primary Amount "].ToString() +
                                dataRow["Journal Line Description"].ToString(), 35);
                    }


                    // ToTable produced a new table apart from the sheet export, so the data set
                    // holds just this filtered copy.
                    var result = new DataSet();
                    result.Tables.Add(baseData);
                    return result;
                }
            }
        }
        public override List<FlatPaymentTIP> FixData(XMLHeaderVM headerInfo, List<FlatPaymentTIP> models)
        {
            // Only the first model carries the count and totals. An empty list returns unchanged,
            // with no totals written.
            var first = models.FirstOrDefault();
            if (first != null)
            {
                // The count covers every model in the list and is stored as a string. For example,
                // 3 models give "3".
                first.NumberOfEntries = models.Count.ToString();
                // These totals are filled in during PaymentLine.FixData, so that writer must
                // already have run.
                first.TotalDebit = PaymentLine.TotalDebit;
                first.TotalCredit = PaymentLine.TotalCredit;
            }
            return models;
        }
    }
}

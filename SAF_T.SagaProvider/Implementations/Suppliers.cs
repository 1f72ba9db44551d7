/*
 * Loads suppliers from the Furnizori sheet and copies account, opening balances and closing
 * balances onto them from the BalantaParteneri rows under account 401. Suppliers with no such
 * balance row are deleted. FixData encodes the supplier ID, registration number and account ID of
 * each model.
 */
using System.Collections.Generic;
using SAF_T.DataModel;
using System.Data;
using System.Linq;
using System.IO;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using Syncfusion.XlsIO;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;

namespace SAF_T.SagaProvider.Implementations
{
    public class Suppliers : BaseWriter<FlatSupplier>, IWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            if (Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment))
            {
                return null;
            }

            string readFileError = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string>()
            {
                "Furnizori",
                "BalantaParteneri",
            }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(readFileError))
            {
                headerInfo.AddStatusMessage(readFileError, ErrorType.Error);
                return null;
            }

            using ExcelEngine excelEngine = new ();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel97to2003;
            using FileStream furnizoriStream = new(Path.Combine(headerInfo.PathToSagaClientDirectory, $"Furnizori{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            IWorkbook workbook = application.Workbooks.Open(furnizoriStream);
            IWorksheet worksheet = workbook.Worksheets[0];
            DataTable dtFlat = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
            dtFlat.TableName = GetType().Name;
            workbook.Close();

            using FileStream balantaStream = new(Path.Combine(headerInfo.PathToSagaClientDirectory, $"BalantaParteneri{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            workbook = application.Workbooks.Open(balantaStream);
            worksheet = workbook.Worksheets[0];
            DataTable dtBalanta = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
            workbook.Close();

            // The balance columns copy their data types from BalantaParteneri so values can be
            // copied across unchanged.
            dtFlat.Columns.Add("CONT", dtBalanta.Columns["CONT"].DataType);
            dtFlat.Columns.Add("SOLD_IN_C", dtBalanta.Columns["SOLD_IN_C"].DataType);
            dtFlat.Columns.Add("FIN_C", dtBalanta.Columns["FIN_C"].DataType);
            dtFlat.Columns.Add("SOLD_IN_D", dtBalanta.Columns["SOLD_IN_D"].DataType);
            dtFlat.Columns.Add("FIN_D", dtBalanta.Columns["FIN_D"].DataType);
            // Acts as a match marker. It is null for every supplier until a balance row matches,
            // and rows still null are deleted below.
            dtFlat.Columns.Add("HasTransactions", typeof(bool));

            // Selects only partner balance rows whose account starts with "401.".
            var rows = dtBalanta.Select("CONT LIKE  '401.%'");
            foreach (DataRow row in rows)
            {
                string account = row["CONT"].ToString();
                // The account segment after the first dot is matched against the supplier COD. For
                // example, "401.00023" looks up COD '00023'. Only the first matching supplier is
                // updated, and a later balance row for the same supplier overwrites the earlier
                // values.
                var matchingMainRow = dtFlat.Select($"COD = '{account.Split(".")[1]}'").FirstOrDefault();
                if (matchingMainRow != null)
                {
                    matchingMainRow["CONT"] = row["CONT"];
                    matchingMainRow["SOLD_IN_C"] = row["SOLD_IN_C"];
                    matchingMainRow["FIN_C"] = row["FIN_C"];
                    matchingMainRow["SOLD_IN_D"] = row["SOLD_IN_D"];
                    matchingMainRow["FIN_D"] = row["FIN_D"];
                    matchingMainRow["HasTransactions"] = 1;
                }
            }

            // Select returns an array, so deleting rows inside this loop does not disturb the
            // enumeration. Delete only marks each row, and AcceptChanges below removes the marked
            // rows from the table.
            foreach (DataRow row in dtFlat.Select("HasTransactions is NULL"))
            {
                row.Delete();
            }

            dtFlat.AcceptChanges();

            DataSet dataSet = new ();
            dataSet.Tables.Add(dtFlat);
            dtFlat.TableName = GetType().Name;
            return dataSet;
        }

        public override List<FlatSupplier> FixData(XMLHeaderVM headerInfo, List<FlatSupplier> models)
        {
            foreach (FlatSupplier model in models)
            {
                // RegistrationNumber is encoded the same way as SupplierID, together with the
                // model's Country.
                model.SupplierID = Helper.EncodeCompanyID(model.SupplierID, model.Country);
                model.RegistrationNumber = Helper.EncodeCompanyID(model.RegistrationNumber, model.Country);
                model.AccountID = Helper.EncodeAccountID(model.AccountID);
            }

            return models;
        }
    }
}

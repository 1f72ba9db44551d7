/*
 * Builds the fixed-asset transactions for the report year from three Saga exports: the supply
 * situation, the journal and the closing fixed-asset register. LoadData keeps the register rows
 * whose entry date DATA or exit date DATA_IES falls in the year of EndDate. For an entry in that
 * year, it sums the matching supply lines and uses the sum to find the journal row that gives the
 * transaction ID. For an exit, it takes DATA_IES as the date. WriteDataToExcel writes the
 * transactions to the first template sheet and their count to the second.
 */
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SAF_T.SagaProvider.Implementations
{
    public class AssetTransactions : BaseWriter<FlatAssetTransactionsAssetTransaction>, IWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            if (Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, "")) { return null; }
            // All three exports must exist. If one is missing, it is reported as an export error
            // and null is returned, so no transactions are produced.
            var errorMsg = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new() { "RegistruImobilizariFinal", "RegistruJurnal", "SituatieAprovizionari" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(errorMsg))
            {
                headerInfo.AddStatusMessage(errorMsg, DataModel.ViewModels.ErrorType.ExportError);
                return null;
            }
            using (ExcelEngine excelEngine = new())
            {
                var application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Xlsx;
                // FileShare.ReadWrite lets the export be opened while another process still has it
                // open for writing.
                using (var file = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, $"SituatieAprovizionari{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var workbook = application.Workbooks.Open(file);
                    var sheet = workbook.Worksheets[0];
                    // The first row supplies the column names, and DetectColumnTypes types the
                    // columns, so DATA and DATA_IES can be compared as dates in the row filter
                    // below.
                    var supplyData = sheet.ExportDataTable(1, 1, sheet.Rows.Length, sheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                    workbook.Close();
                    using (var file1 = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, $"RegistruJurnal{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        var workbook1 = application.Workbooks.Open(file1);
                        sheet = workbook1.Worksheets[0];
                        var journalData = sheet.ExportDataTable(1, 1, sheet.Rows.Length, sheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                        workbook1.Close();
                        using (var file2 = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, $"RegistruImobilizariFinal{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            var workbook2 = application.Workbooks.Open(file2);
                            sheet = workbook2.Worksheets[0];
                            var dataTableFinal = sheet.ExportDataTable(1, 1, sheet.Rows.Length, sheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                            workbook2.Close();
                            dataTableFinal.Columns.Add("TransactionID", typeof(string));
                            // The amount column takes the type that was detected for VAL.
                            dataTableFinal.Columns.Add("AssetTransactionAmount", dataTableFinal.Columns["VAL"].DataType);
                            dataTableFinal.Columns.Add("AssetTransactionID", typeof(double));
                            // Clone copies the schema, including the three added columns, but no
                            // rows; the kept rows are copied into it below.
                            var dataTableFinalNew = dataTableFinal.Clone();
                            var counter = 0;
                            // The year comes only from EndDate. Example: an EndDate in 2023 keeps
                            // rows whose DATA or DATA_IES lies from 1 January to 31 December 2023.
                            // The dates are written in the invariant format inside # marks, as the
                            // DataTable filter syntax expects.
                            foreach (DataRow row in dataTableFinal.Select($"(DATA >= #{new DateTime(headerInfo.EndDate.Year, 1, 1).ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo)}# AND DATA <= #{new DateTime(headerInfo.EndDate.Year, 12, 31).ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo)}#) OR (DATA_IES >= #{new DateTime(headerInfo.EndDate.Year, 1, 1).ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo)}# AND DATA_IES <= #{new DateTime(headerInfo.EndDate.Year, 12, 31).ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo)}#)"))
                            {
                                var data = row["DATA"].ToString();
                                // A row whose DATA text holds the report year is treated as an
                                // entry. A row kept only for its DATA_IES goes to the else branch.
                                if (data.Contains(headerInfo.EndDate.Year.ToString()))
                                {
                                    // VAL is set to zero on entries made in the year.
                                    row["VAL"] = 0;
                                    var query = $"NR = '{row["NR"].ToString()}' AND DATA = '{row["DATA"]}'";
                                    DataRow[] supplyRows = supplyData.Select(query);
                                    // Adds up the supply lines with the same document number and
                                    // date. That sum must equal SUMA exactly to find the journal
                                    // row.
                                    decimal sumValues = 0;
                                    foreach (DataRow supplyRow in supplyRows)
                                    {
                                        sumValues += Convert.ToDecimal(supplyRow["VALOARE"]);
                                    }
                                    // sumValues is written with a decimal point whatever the
                                    // culture, as the filter expression needs.
                                    var journalQuery = $"NDP = '{row["NR"].ToString()}' AND SUMA = {sumValues.ToString(CultureInfo.InvariantCulture)} AND DATA = '{row["DATA"]}'";
                                    var journalRows = journalData.Select(journalQuery);
                                    if (journalRows.Any())
                                    {
                                        // When several journal rows match, the first one supplies
                                        // the transaction ID. When none match, TransactionID stays
                                        // empty.
                                        var journalRow = journalRows.First();
                                        // Column lookup by name ignores case when there is no
                                        // exact match, so this fills the TransactionID column
                                        // added above.
                                        row["transactionID"] = ComputeTransactionID(journalRow["ID_NOTA"]?.ToString(), journalRow["NDP"]?.ToString(), journalRow["CONT_D"]?.ToString(), journalRow["CONT_C"]?.ToString(), journalRow["CATEGORIE"]?.ToString());
                                    }

                                }
                                else
                                {
                                    // For an exit in the year, the transaction date becomes the
                                    // exit date.
                                    row["DATA"] = row["DATA_IES"];
                                }
                                // The amount is 0 on every kept row.
                                row["AssetTransactionAmount"] = 0;
                                // AssetTransactionID numbers the kept rows from 0, so each one
                                // stays a transaction of its own in the XML.
                                row["AssetTransactionID"] = counter++;
                                // A DataRow can belong to only one table, so its values are copied
                                // through ItemArray instead of adding the row itself.
                                dataTableFinalNew.Rows.Add(row.ItemArray);
                            }
                            return new DataSet { Tables = { dataTableFinalNew } };
                        }
                    }
                }
            }
        }

        protected override void CopyTemplateSheetsToDestinationWorkbook(IWorkbook sourceWorkbook, IWorkbook destWorkbook)
        {
            // Sheet 0 receives the transactions and sheet 1 the totals, which is the order
            // WriteDataToExcel relies on.
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[0]);
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[1]);
        }

        protected override void WriteDataToExcel(List<FlatAssetTransactionsAssetTransaction> models, IWorkbook workbook)
        {
            WriteDataToExcelSheet(models, workbook.Worksheets[0]);
            // With no transactions, only sheet 0 is written, and the totals sheet stays as copied
            // from the template.
            if (models.Count > 0)
            {
                var total = new List<FlatAssetTransactionsTotals>();
                // Example: three transactions give one totals row with NumberOfAssetTransactions
                // set to "3".
                total.Add(new()
                {
                    NumberOfAssetTransactions = models.Count.ToString()
                });

                WriteDataToExcelSheet(total, workbook.Worksheets[1]);
            }
        }
    }
}

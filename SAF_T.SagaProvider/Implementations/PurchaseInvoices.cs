/*
 * Builds the purchase invoice header table from the Intrari export, with the Furnizori and
 * JurnalDeCumparari exports and an optional IntrariValuta export. LoadData reads the first sheet
 * of each export into a DataTable and adds the foreign-currency rows to the entries. It then gives
 * every row its journal account, supplier fiscal code, country and locality, invoice type and
 * self-billing indicator. FixData later writes the entry count and the rounded debit and credit
 * totals onto the first model, and encodes supplier and account IDs on every model.
 */
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using SAF_T.Core;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SAF_T.SagaProvider.Implementations
{
    /// <summary>
    /// Builds invoice headers from the Intrari export, with supplier details, the invoice type and
    /// the purchase journal account.
    /// </summary>
    public class PurchaseInvoices : BaseWriter<FlatPurchaseInvoice>, IWriter
    {
        /// <summary>
        /// Doubles each single quote, so AB'C becomes AB''C and stays one literal inside the
        /// DataTable.Select filter. A null value gives null, which string.Format renders as an
        /// empty literal ''.
        /// </summary>
        private static string EscapeFilterValue(object value)
        {
            return value?.ToString().Replace("'", "''");
        }
        /// <summary>
        /// Rules are checked in order. TIP R gives 751. A negative total gives 381. Zero gives 384.
        /// A positive total on a 409 journal account gives 386, otherwise 380. An unparseable total
        /// gives 380.
        /// </summary>
        private string ComputeInvoiceType(DataRow row)
        {
            // TIP is compared upper-cased, so both r and R match. A DBNull TIP moves straight on
            // to the total check.
            if (row["TIP"] != DBNull.Value && row["TIP"].ToString().ToUpper() == "R")
            {
                return "751";
            }

            // A DBNull or non-numeric TOTAL becomes a string that fails to parse, so it falls
            // through to the final 380.
            if (decimal.TryParse(row["TOTAL"].ToString(), out decimal total))
            {
                if (total < 0)
                    return "381";
                else if (total == 0)
                    return "384";
                else
                {
                    // The account was copied from the purchase journal earlier in the LoadData
                    // loop. With no journal match the cell is DBNull and reads as an empty string,
                    // which gives 380. For example, a total of 250 on account 4091 gives 386.
                    if (row["CONTJURNALDECUMPARARI"].ToString().StartsWith("409"))
                        return "386";
                    return "380";
                }
            }

            return "380";
        }
        /// <summary>
        /// Returns null when the node is skipped or a required export is missing. Otherwise it
        /// returns a DataSet holding only the enriched Intrari table.
        /// </summary>
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            if (Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment))
                return null;

            // Only these three exports are required. IntrariValuta is optional and is checked for
            // separately below.
            string checkFilesResults = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string>() { "Intrari",
                                                                                                                                  "Furnizori",
                                                                                                                                  "JurnalDeCumparari"},  headerInfo.ExcelType, this);

            if(!string.IsNullOrEmpty(checkFilesResults))
            {
                headerInfo.AddStatusMessage(checkFilesResults, ErrorType.Error);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication application = excelEngine.Excel;
                // Every export is opened through this one application object, and the nested
                // usings keep the engine alive until the DataSet is returned.
                application.DefaultVersion = ExcelVersion.Xlsx;

                // FileShare.ReadWrite lets the export be read while another process still has it
                // open for writing.
                using (FileStream fileStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "Intrari" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    IWorkbook workbook = application.Workbooks.Open(fileStream);
                    IWorksheet worksheet = workbook.Worksheets[0];

                    // Exports the sheet starting at cell 1,1. The first row supplies the column
                    // names and the column types are inferred from the data.
                    var IntrariData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);

                    workbook.Close();

                    using (FileStream fileStream2 = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "Furnizori" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        IWorkbook workbook2 = application.Workbooks.Open(fileStream2);
                        worksheet = workbook2.Worksheets[0];

                        var FurnizoriData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);

                        workbook2.Close();

                        using (FileStream fileStream3 = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "JurnalDeCumparari" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            IWorkbook workbook3 = application.Workbooks.Open(fileStream3);
                            worksheet = workbook3.Worksheets[0];

                            var JurnalDeCumparariData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);

                            workbook3.Close();

                            // The supplier columns take their types from Furnizori so the copied
                            // values fit.
                            IntrariData.Columns.Add("COD_FISCAL", FurnizoriData.Columns["COD_FISCAL"].DataType);
                            IntrariData.Columns.Add("TARA",       FurnizoriData.Columns["TARA"].DataType);
                            IntrariData.Columns.Add("LOCALITATE", FurnizoriData.Columns["LOCALITATE"].DataType);
                            IntrariData.Columns.Add("TIPFACTURA",  typeof(string));
                            IntrariData.Columns.Add("SELFBILLINGINDICATOR", typeof(string));
                            // Typed like the journal CONT column, so the account copied in the
                            // loop fits without conversion.
                            IntrariData.Columns.Add("CONTJURNALDECUMPARARI", JurnalDeCumparariData.Columns["CONT"].DataType);

                            // Foreign-currency invoices are appended before the loop so they
                            // receive supplier and type data too.
                            if (File.Exists(Path.Combine(headerInfo.PathToSagaClientDirectory, "IntrariValuta" + headerInfo.ExcelType)))
                            {
                                ReadForeignCurrencyPurchaseInvoices(headerInfo, application, IntrariData);
                            }

                            foreach (DataRow row in IntrariData.Rows)
                            {
                                // The first journal row whose NR equals the entry number provides
                                // the account used for the 409 check.
                                var jurnalCumpararirow = JurnalDeCumparariData.Select(string.Format("NR = '{0}'", EscapeFilterValue(row["NR_INTRARE"]))).FirstOrDefault();
                                // Without a journal match the account stays DBNull, which
                                // ComputeInvoiceType treats as not starting with 409.
                                if(jurnalCumpararirow != null)
                                {
                                    row["CONTJURNALDECUMPARARI"] = jurnalCumpararirow["CONT"];
                                }

                                // Suppliers are matched by analytic account. With no match, the
                                // fiscal code, country and locality stay empty.
                                var supplierRow = FurnizoriData.Select(string.Format("ANALITIC = '{0}'", EscapeFilterValue(row["CONT_FUR"]))).FirstOrDefault();
                                if(supplierRow != null)
                                {
                                    row["COD_FISCAL"] = supplierRow["COD_FISCAL"];
                                    row["TARA"]       = supplierRow["TARA"];
                                    row["LOCALITATE"] = supplierRow["LOCALITATE"];
                                }

                                // This must come after the journal lookup above, because the type
                                // rules read CONTJURNALDECUMPARARI from the same row.
                                row["TIPFACTURA"]  = ComputeInvoiceType(row);
                                // ComputeInvoiceType never returns 389, so with the current rules
                                // this is always "0".
                                row["SELFBILLINGINDICATOR"] = (row["TIPFACTURA"].ToString() == "389") ? row["TIPFACTURA"].ToString() : "0";
                            }
                            DataSet dataSet = new DataSet();
                            dataSet.Tables.Add(IntrariData);
                            // The table is named after the runtime class, which is
                            // PurchaseInvoices for this class.
                            IntrariData.TableName = GetType().Name;
                            return dataSet;
                        }   
                    }
                }
            }
        }
        public override List<FlatPurchaseInvoice> FixData(XMLHeaderVM headerInfo, List<FlatPurchaseInvoice> models)
        {
            // The first model carries the header fields. Its totals come from PurchaseInvoiceLine,
            // so the line FixData must have run first.
            var header = models.FirstOrDefault();

            if (header != null)
            {
                // The count includes every model, the header model itself too. For example, 12
                // invoices give "12".
                header.NumberOfEntries  = models.Count.ToString();
                // The totals are rounded to two places only here, so an accumulated 1500.4567
                // becomes 1500.46.
                header.TotalDebit       = Math.Round(PurchaseInvoiceLine.TotalDebit, 2);
                header.TotalCredit      = Math.Round(PurchaseInvoiceLine.TotalCredit, 2);                
            }

            foreach (var item in models)
            {
                // The country is passed along with the supplier ID, so encoding depends on TARA,
                // which is empty when no supplier matched.
                item.SupplierID = Helper.EncodeCompanyID(item.SupplierID, item.Country);
                // Account IDs are encoded without a country, unlike supplier IDs.
                item.AccountID = Helper.EncodeAccountID(item.AccountID);
            }

            return models;
        }

        /// <summary>
        /// Appends IntrariValuta rows to the given table, copying only the columns whose names both
        /// tables share. Any other column stays DBNull.
        /// </summary>
        internal static void ReadForeignCurrencyPurchaseInvoices(XMLHeaderVM headerInfo, IApplication application, DataTable intrariData)
        {
            // Uses the caller's application object, so the ExcelEngine that owns it must stay
            // undisposed for the whole call.
            using (FileStream foreignCurrencyStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "IntrariValuta" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                IWorkbook workbook = application.Workbooks.Open(foreignCurrencyStream);
                IWorksheet worksheet = workbook.Worksheets[0];

                // Types are inferred for this sheet on its own, so a column here can get a
                // different type from the Intrari column with the same name.
                var foreignCurrencyData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);

                workbook.Close();

                foreach (DataRow foreignCurrencyRow in foreignCurrencyData.Rows)
                {
                    var newRow = intrariData.NewRow();
                    
                    foreach (DataColumn column in foreignCurrencyData.Columns)
                    {
                        var columnName = column.ColumnName;
                        // Columns that IntrariValuta lacks start as DBNull. The supplier, journal
                        // and type columns are filled afterwards by the LoadData loop, because
                        // these rows are added before that loop runs.
                        if ( newRow.Table.Columns.Contains(columnName) )
                        {
                            newRow[columnName] = foreignCurrencyRow[columnName];
                        }
                    }
                    // New rows go after the existing Intrari rows, so the domestic entries keep
                    // their original order at the front.
                    intrariData.Rows.Add(newRow);
                }
            }
        }
    }
}

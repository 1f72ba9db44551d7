/*
 * Produces purchase invoice lines from the SituatieAprovizionari spreadsheet. Each row is enriched
 * with the Saga code and TVAI flag from JurnalDeCumparari, the supplier account from Intrari, a
 * debit/credit side, a tax type and code, and a sequential LineID. Furnizori and RegistruJurnal
 * are read only to find reverse-charge VAT amounts. Tax codes are registered in TaxTable as a side
 * effect of computing them. FixData then rounds prices and accumulates the static TotalDebit and
 * TotalCredit. LoadData zeroes these totals, so it must run before FixData for the totals to cover
 * a single run.
 */
using SAF_T.Core;
using SAF_T.DataModel;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SAF_T.SagaProvider.Implementations
{
    public class PurchaseInvoiceLine : BaseWriter<FlatPurchaseInvoiceLine>, IWriter
    {
        /// <summary>
        /// Static running totals that every instance shares. LoadData resets them and FixData adds
        /// each line's amount to one of them.
        /// </summary>
        public static double TotalDebit;
        public static double TotalCredit;
        /// <summary>
        /// Doubles single quotes for use inside quoted Select filter literals. A null value yields
        /// null.
        /// </summary>
        private static string EscapeFilterValue(object value)
        {
            return value?.ToString().Replace("'", "''");
        }
        /// <summary>
        /// A line is credit only when VALOARE parses as a decimal, is negative, and CONT is exactly
        /// 609 or 767; every other line is debit, including unparsable amounts. For example,
        /// VALOARE -150 with CONT 609 gives C, while -150 with CONT 371 gives D.
        /// </summary>
        private string ComputeDebitCreditType(DataRow row)
        {
            if (Decimal.TryParse(row["VALOARE"].ToString(), out decimal total) && total < 0) // Due to negative invoice lines
            {
                var account = row?["CONT"]?.ToString();

                if (account == "609" || account == "767")
                    return "C";
            }
            return "D";
        }
        /// <summary>
        /// Sets TAX_TYPE to 300 and returns the tax code, registering a matching TaxTable entry.
        /// The code comes from TryGetTaxCode first, otherwise from ComputePurchaseTaxCode using
        /// COD_SAGA and the TVAI flag. If both the Saga code and the computed code are empty, TIP
        /// decides: R gives type 619 with code 000000, N gives type 000 with code 000000, and A
        /// keeps type 300 with code 300901.
        /// </summary>
        private string ComputeTaxTypeAndTaxCode(DataRow row, DataTable RegistruJurnal, DataTable Furnizori, XMLHeaderVM HeaderVM)
        {
            string TaxType = "300";
            row["TAX_TYPE"] = TaxType;

            // A code found here takes precedence and returns early under type 300, skipping the
            // Saga and TIP rules.
            if (TryGetTaxCode(row, out var taxCode))
            {
                TaxTable.AddTaxTableEntry(TaxType, taxCode, row["TARA"].ToString());
                return taxCode;
            }

            var SagaCode = row["COD_SAGA"].ToString();
            // TVAI counts only as the exact text "1". A DBNull value becomes an empty string, so
            // it counts as false.
            var IsTVAI = row["TVAI"].ToString() == "1";

            var PurchaseTaxCode = ComputePurchaseTaxCode(SagaCode, IsTVAI);

            // The TIP fallback applies only when no Saga code exists at all. A Saga code that maps
            // to no tax code goes straight to the warning below.
            if (string.IsNullOrEmpty(SagaCode) && string.IsNullOrEmpty(PurchaseTaxCode))
            {
                if (row["TIP"].ToString().ToUpper().Equals("R"))
                {
                    row["TAX_TYPE"] = "619";
                    PurchaseTaxCode = "000000";
                    // see if there is in RegistrulJurnal an entry for Credit Account = "446.ARENDA" for current supplier showing reverse charge VAT amount
                    var supplier = Furnizori.Select(string.Format("COD_FISCAL = '{0}'", EscapeFilterValue(row["COD_FISCAL"]))).FirstOrDefault();
                    if(supplier != null)
                    {
                        // Looks for the journal entry whose debit account is the supplier's
                        // ANALITIC, whose credit account is 446.ARENDA and whose NDP equals the
                        // invoice number. The first match's SUMA replaces TVA. With no supplier or
                        // no entry, TVA keeps its loaded value.
                        var rjEntry = RegistruJurnal.Select(String.Format("CONT_D = '{0}' AND CONT_C = '446.ARENDA' AND NDP = '{1}'", EscapeFilterValue(supplier["ANALITIC"]), EscapeFilterValue(row["NR"]))).FirstOrDefault();
                        if(rjEntry != null)
                        {
                            row["TVA"] = rjEntry["SUMA"];
                        }
                    }
                }
                else if (row["TIP"].ToString().ToUpper().Equals("N"))
                {
                    row["TAX_TYPE"] = "000";
                    PurchaseTaxCode = "000000";
                }
                else if (row["TIP"].ToString().ToUpper().Equals("A"))
                {
                    PurchaseTaxCode = "300901";
                }
            }

            // A line that reaches here without a tax code gets a warning naming its date, number,
            // description, item code and fiscal code.
            if (string.IsNullOrEmpty(PurchaseTaxCode))
            {
                HeaderVM.AddStatusMessage($"PurchaseInvoiceLine: Nu se poate determina TaxCode-ul pentru inregistrarea din situatie aprovizionari: DATA: {row["DATA"]} NR: {row["NR"]}  DENUMIRE: {row["DENUMIRE"]} COD ARTICOL: {row["COD_ART"]} COD_FISCAL: {row["COD_FISCAL"]} ", ErrorType.Warning);
            }

            // The tax table entry uses the row's TAX_TYPE, 619 or 000 when it was changed above.
            TaxTable.AddTaxTableEntry(row["TAX_TYPE"].ToString(), PurchaseTaxCode, row["TARA"].ToString());

            return PurchaseTaxCode;
        }
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            // The totals are reset before the skip check, so even a skipped node leaves them at
            // zero.
            TotalDebit = 0;
            TotalCredit = 0;
            if (Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment))
                return null;

            // Five files are mandatory. IntrariValuta is optional and is checked separately below.
            string checkFilesResults = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string>() { "SituatieAprovizionari",
                                                                                                                                  "Intrari",
                                                                                                                                  "JurnalDeCumparari",
                                                                                                                                  "Furnizori",
                                                                                                                                  "RegistruJurnal" }, headerInfo.ExcelType, this);

            if (!string.IsNullOrEmpty(checkFilesResults))
            {
                headerInfo.AddStatusMessage(checkFilesResults, ErrorType.Error);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Xlsx;

                using (FileStream fileStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "SituatieAprovizionari" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    IWorkbook workbook = application.Workbooks.Open(fileStream);
                    IWorksheet worksheet = workbook.Worksheets[0];

                    var excelData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                    // The table is named after this class; the name is set again after the table
                    // is added to the result set.
                    excelData.TableName = GetType().Name;

                    workbook.Close();

                    using (FileStream fileStream2 = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "Intrari" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        IWorkbook workbook2 = application.Workbooks.Open(fileStream2);
                        worksheet = workbook2.Worksheets[0];

                        var additionalData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                        additionalData.TableName = GetType().Name;

                        workbook2.Close();

                        using (FileStream fileStream3 = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "JurnalDeCumparari" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            IWorkbook workbook3 = application.Workbooks.Open(fileStream3);
                            worksheet = workbook3.Worksheets[0];

                            var JurnalDeCumparariData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                            JurnalDeCumparariData.TableName = GetType().Name;

                            workbook3.Close();

                            using (FileStream fileStream4 = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "RegistruJurnal" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                IWorkbook workbook4 = application.Workbooks.Open(fileStream4);
                                worksheet = workbook4.Worksheets[0];

                                var RegistruJurnalData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);

                                workbook4.Close();

                                using (FileStream fileStream5 = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "Furnizori" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                {
                                    IWorkbook workbook5 = application.Workbooks.Open(fileStream5);
                                    worksheet = workbook5.Worksheets[0];

                                    var FurnizoriData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);

                                    workbook5.Close();

                                    // CONT_FUR and TVAI take their types from Intrari, so copied
                                    // values need no conversion. Intrari must have both columns,
                                    // because Columns["..."] returns null for a missing name and
                                    // reading DataType would then throw.
                                    excelData.Columns.Add("CONT_FUR", additionalData.Columns["CONT_FUR"].DataType);
                                    excelData.Columns.Add("TVAI", additionalData.Columns["TVAI"].DataType);
                                    excelData.Columns.Add("DEBIT_CREDIT", typeof(string));
                                    excelData.Columns.Add("MONEDA",       typeof(string));
                                    excelData.Columns.Add("TAX_TYPE",     typeof(string));
                                    excelData.Columns.Add("TAX_CODE",     typeof(string));
                                    excelData.Columns.Add("LineID",       typeof(string));
                                    excelData.Columns.Add("COD_SAGA",     typeof(string));

                                    // Only when the optional IntrariValuta file exists is
                                    // PurchaseInvoices.ReadForeignCurrencyPurchaseInvoices called,
                                    // with the shared Excel application and the Intrari table.
                                    if ( File.Exists(Path.Combine(headerInfo.PathToSagaClientDirectory, "IntrariValuta" + headerInfo.ExcelType)))
                                    {
                                        PurchaseInvoices.ReadForeignCurrencyPurchaseInvoices(headerInfo, application, additionalData);
                                    }

                                    // LineID is zero-based and follows the row order of
                                    // SituatieAprovizionari.
                                    var index = 0;
                                    foreach (DataRow row in excelData.Rows)
                                    {
                                        // With a journal match, COD and TVAI are copied over.
                                        // Without one, COD_SAGA and TVAI stay DBNull, which leads
                                        // to the TIP fallback and a non-TVAI line.
                                        var JurnalDeCumparariRow = GetMatchingJurnalRow(row, JurnalDeCumparariData, JournalType.Intrari);
                                        if (JurnalDeCumparariRow != null)
                                        {
                                            row["COD_SAGA"] = JurnalDeCumparariRow["COD"];
                                            row["TVAI"]     = JurnalDeCumparariRow["TVAI"];
                                        }

                                        // The first Intrari row whose NR_INTRARE equals the line's
                                        // NR supplies CONT_FUR.
                                        var additionalRow = additionalData.Select(string.Format("NR_INTRARE = '{0}'", EscapeFilterValue(row["NR"]))).FirstOrDefault();
                                        if (additionalRow != null)
                                        {
                                            row["CONT_FUR"] = additionalRow["CONT_FUR"];
                                        }

                                        // The side must be computed before the sign flip, because
                                        // the rule reads the negative amount. A credit line such
                                        // as -150 is then stored as 150 with side C.
                                        var debitCreditType     = ComputeDebitCreditType(row);
                                        if(debitCreditType == "C")
                                        {
                                            row["VALOARE"]      = Convert.ToDecimal(row["VALOARE"]) * -1;
                                        }
                                        row["DEBIT_CREDIT"]     = debitCreditType;
                                        row["MONEDA"]           = DBNull.Value;
                                        // Cleared here and then set by ComputeTaxTypeAndTaxCode to
                                        // 300, 619 or 000.
                                        row["TAX_TYPE"]         = DBNull.Value;
                                        var taxCode             = ComputeTaxTypeAndTaxCode(row, RegistruJurnalData, FurnizoriData, headerInfo);
                                        // An empty tax code is stored as DBNull rather than as an
                                        // empty string.
                                        row["TAX_CODE"]         = (!string.IsNullOrEmpty(taxCode)) ? taxCode : DBNull.Value;
                                        row["LineID"]           = (index++).ToString();
                                    }

                                    DataSet dataSet = new DataSet();
                                    dataSet.Tables.Add(excelData);
                                    excelData.TableName = GetType().Name;

                                    return dataSet;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Prices are rounded to 2 decimals and amounts are added to the static totals. A null
        /// UnitPrice stays null.
        /// </summary>
        public override List<FlatPurchaseInvoiceLine> FixData(XMLHeaderVM headerInfo, List<FlatPurchaseInvoiceLine> models)
        {
            // Rounding uses Math.Round's default to-even rule, so 12.125 becomes 12.12.
            foreach (var item in models)
            {
                // AccountID is encoded through Helper.EncodeAccountID before the line is output.
                item.AccountID = Helper.EncodeAccountID(item.AccountID);
                item.UnitPrice = item.UnitPrice.HasValue ? Math.Round(item.UnitPrice.Value, 2) : null;

                // Only lines marked C or D that have an amount are counted; any other indicator or
                // a null amount adds nothing. Repeated calls keep adding until LoadData resets the
                // totals.
                if ((item.DebitCreditIndicator == "C") && item.InvoiceLineAmount.HasValue)
                {
                    TotalCredit = TotalCredit + item.InvoiceLineAmount.Value;
                }
                else if ((item.DebitCreditIndicator == "D") && item.InvoiceLineAmount.HasValue)
                {
                    TotalDebit = TotalDebit + item.InvoiceLineAmount.Value;
                }
            }

            return models;
        }
    }
}

/*
 * Builds sales invoice lines from the second sheet of the Sales workbook. LoadData numbers each
 * row and converts its account. It sets a description from the line type in the third column and
 * rounds net and tax amounts. It copies the RON amounts, marks the line credit and sets the tax
 * code. FixData rounds the flat models and adds their amounts to static TotalDebit and
 * TotalCredit, which SalesInvoices.FixData copies, so this FixData must run first.
 */
using SAF_T.DataModel;
using SAF_T.FlatModels.FlatModels.TIP;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SAF_T.TIP.Implementations
{
    public class SalesInvoiceLine : BaseWriter<FlatSalesInvoiceLineTIP>, ITipWriter
    {
        /// <summary>
        /// Static sums of rounded line amounts by indicator. LoadData resets them and FixData adds
        /// to them. Since LoadData marks every line "C", TotalDebit gains nothing from those lines.
        /// </summary>
        public static double TotalDebit = 0.0;
        public static double TotalCredit = 0.0;
        /// <summary>
        /// Sets TAX_TYPE "300" and picks TAX_CODE from the VAT prefix and the line type. A "RO"
        /// prefix gets one code for every type. Other EU prefixes get a code for the five known
        /// types. Every other case clears TAX_TYPE, adds a warning and adds no TaxTable entry.
        /// </summary>
        private void ComputeTaxTypeAndTaxCode(DataRow row, XMLHeaderVM headerInfo)
        {
            string countryCode = null;

            // "VAT Nr" is read without a column check, so the sheet must have that column.
            if (!string.IsNullOrEmpty(row["VAT Nr"].ToString()))
            {
                countryCode = string.Concat(row["VAT Nr"].ToString().ToUpper().Take(2));
            }

            row["TAX_TYPE"] = "300";

            // RO is tested first, so it gets its own code even if the EU list also contains it.
            if (countryCode != null && countryCode.Equals("RO"))
            {
                row["TAX_CODE"] = "310309";
                TaxTable.AddTaxTableEntry(row["TAX_TYPE"].ToString(), row["TAX_CODE"].ToString(), countryCode);
                return;
            }

            if (countryCode != null && Helper.CountryCodesInEU.Contains(countryCode))
            {
                // The line type is read by position, from the third column, the same as in
                // GetLineDescripton.
                switch (row[2].ToString().ToUpper())
                {
                    case "REBILL":
                    case "PAYGO":
                    case "RENTAL":
                    case "CREDIT":
                        row["TAX_CODE"] = "310307";
                        TaxTable.AddTaxTableEntry(row["TAX_TYPE"].ToString(), row["TAX_CODE"].ToString(), countryCode);
                        return;
                    case "TRAILERSALES":
                        row["TAX_CODE"] = "310304";
                        TaxTable.AddTaxTableEntry(row["TAX_TYPE"].ToString(), row["TAX_CODE"].ToString(), countryCode);
                        return;
                }
            }

            // Reached by a missing prefix, a non-EU prefix, or an EU prefix such as "DE" with an
            // unknown type. TAX_CODE was never set on these rows and stays DBNull.
            row["TAX_TYPE"] = DBNull.Value;
            headerInfo.AddStatusMessage($"SalesInvoiceLine: Unable to convert TaxCode! Please check the conversion result file record with LineID: {row["LineID"]} and complete the taxcode! " +
                $"Please update the TaxTable section with the added TaxCode!", DataModel.ViewModels.ErrorType.Warning);
        }

        /// <summary>
        /// Maps the line type in the third column, ignoring case, to a fixed description. An
        /// unknown type gives "".
        /// </summary>
        private string GetLineDescripton(DataRow row)
        {
            switch (row[2].ToString().ToUpper())
            {
                case "REBILL":
                case "PAYGO":
                    return "Servicii reparare";
                case "RENTAL":
                    return "Chirie";
                case "TRAILERSALES":
                    return "Vanzare trailer";
                case "CREDIT":
                    return "Suprafacturat (Credit Auto)";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Totals are reset before the skip check, so a skipped node leaves them at zero.
        /// </summary>
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            TotalDebit = 0.0;
            TotalCredit = 0.0;

            if (Core.Helper.ShouldSkipNode(this.GetType().Name, headerInfo.HeaderComment, ""))
                return null;

            var message = Helper.CheckMandatoryFileExists(headerInfo.PathToTipClientDirectory, new List<string>() { "Sales" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(message))
            {
                headerInfo.AddStatusMessage(message, DataModel.ViewModels.ErrorType.Info);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Xlsx;

                using (System.IO.FileStream fileStream = new System.IO.FileStream(Path.Combine(headerInfo.PathToTipClientDirectory, "Sales" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    //Open the workbook
                    IWorkbook workbook = application.Workbooks.Open(fileStream);

                    //Getting the second worksheet of the workbook
                    IWorksheet worksheet = workbook.Worksheets[1];

                    // This sheet index differs from SalesInvoices, which reads the first sheet of
                    // the same file.
                    DataTable salesLinesTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length,
                        worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                    workbook.Close();

                    salesLinesTable.Columns.Add("AccountID", typeof(string));
                    salesLinesTable.Columns.Add("Quantity", typeof(double));
                    salesLinesTable.Columns.Add("RONamount", typeof(double));
                    salesLinesTable.Columns.Add("DebitCreditIndicator", typeof(string));
                    salesLinesTable.Columns.Add("TAX_CODE", typeof(string));
                    salesLinesTable.Columns.Add("TAX_TYPE", typeof(string));
                    salesLinesTable.Columns.Add("RONtaxAmount", typeof(double));
                    salesLinesTable.Columns.Add("LineID", typeof(string));

                    int lineID = 0;

                    // LineID counts rows from "0" in table order and is used in the warnings.
                    foreach (DataRow row in salesLinesTable.Rows)
                    {
                        row["LineID"] = (lineID++).ToString();
                        row["AccountID"] = Helper.ConvertAccountToRomanianAccountType(row["GLAccount"].ToString());
                        // The sheet must already have a Description column, because this
                        // overwrites it rather than adding one.
                        row["Description"] = GetLineDescripton(row);
                        row["Net Amount"] = Math.Round(Convert.ToDouble(row["Net Amount"].ToString()), 2);
                        row["INVOICE_TAX"] = Math.Round(Convert.ToDouble(row["INVOICE_TAX"].ToString()), 2);

                        // The RON amounts are filled only for RON invoices, and a warning is raised
                        // for any other currency.
                        if (row["Invoice Currency"].ToString().ToLower() == "ron")
                        {
                            // Copies the values already rounded, so the RON amounts match the
                            // rounded net and tax.
                            row["RONamount"] = row["Net Amount"];
                            row["RONtaxAmount"] = row["INVOICE_TAX"];
                        }
                        else
                            headerInfo.AddStatusMessage($"SalesInvoiceLine: InvoiceLineAmount in RON is missing! Please check the conversion result file record with LineID: {row["LineID"]} and complete the RON amount! " +
                                $"You will need to adjust the TotalDebit and TotalCredit entries into the SalesInvoices file!", DataModel.ViewModels.ErrorType.Warning);

                        // Every sales line is credit, so FixData adds these lines to TotalCredit.
                        row["DebitCreditIndicator"] = "C";

                        row["Quantity"] = 1;

                        // Runs after the amounts for every row, whatever its currency.
                        ComputeTaxTypeAndTaxCode(row, headerInfo);
                    }
                    
                    DataSet dataset = new DataSet();
                    dataset.Tables.Add(salesLinesTable);
                    return dataset;
                }
            }
        }

        /// <summary>
        /// Changes the models in place: encodes AccountID, rounds each present amount to 2
        /// decimals, and adds the rounded line amount to TotalCredit or TotalDebit. Lines without
        /// an amount, or with another indicator, add nothing.
        /// </summary>
        public override List<FlatSalesInvoiceLineTIP> FixData(XMLHeaderVM headerInfo, List<FlatSalesInvoiceLineTIP> models)
        {
            foreach (FlatSalesInvoiceLineTIP row in models)
            {
                row.AccountID = Helper.EncodeAccountID(row.AccountID);

                if (row.UnitPrice.HasValue)
                    row.UnitPrice = Math.Round(row.UnitPrice.Value, 2);

                if (row.InvoiceLineAmount.HasValue)
                    row.InvoiceLineAmount = Math.Round(row.InvoiceLineAmount.Value, 2);

                if (row.InvoiceLineCurrencyAmount.HasValue)
                    row.InvoiceLineCurrencyAmount = Math.Round(row.InvoiceLineCurrencyAmount.Value, 2);

                if (row.TaxAmount.HasValue)
                    row.TaxAmount = Math.Round(row.TaxAmount.Value, 2);

                if (row.TaxCurrencyAmount.HasValue)
                    row.TaxCurrencyAmount = Math.Round(row.TaxCurrencyAmount.Value, 2);

                if (row.DebitCreditIndicator == "C")
                {
                    if (row.InvoiceLineAmount.HasValue)
                        TotalCredit += row.InvoiceLineAmount.Value;
                }
                else if (row.DebitCreditIndicator == "D")
                {
                    if (row.InvoiceLineAmount.HasValue)
                        TotalDebit += row.InvoiceLineAmount.Value;
                }
            }

            // Returns the same list it was given, now changed.
            return models;
        }
    }
}

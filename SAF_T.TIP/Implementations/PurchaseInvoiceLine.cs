/*
 * Turns each row of the PurchaseLines workbook into a purchase invoice line and adds up the line
 * amounts for the purchase invoice header. LoadData resets the static totals and exports the first
 * sheet twice, once with column types detected and once without. It uses the second copy only to
 * refill empty VAT numbers, matching rows by a LineID that both copies get in the same order. It
 * then fills account, amounts, tax code and invoice key on each row, and ComputeTaxTypeAndTaxCode
 * records each mapped code in TaxTable. FixData rounds the flat models and adds their amounts to
 * TotalDebit or TotalCredit, which PurchaseInvoices.FixData reads later, so it must run first.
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
    public class PurchaseInvoiceLine : BaseWriter<FlatPurchaseInvoiceLineTIP>, ITipWriter
    {
        /// <summary>
        /// Static running sum of the rounded InvoiceLineAmount of "D" lines, shared by all
        /// instances. LoadData sets it to zero, FixData adds to it, and PurchaseInvoices copies it
        /// onto its first header model.
        /// </summary>
        public static double TotalDebit = 0.0;
        /// <summary>
        /// Same as TotalDebit, but for lines marked "C".
        /// </summary>
        public static double TotalCredit = 0.0;

        /// <summary>
        /// Sets TaxType to "300" and replaces the TAXCODE label with a numeric code, matching the
        /// label without regard to case. A recognised label adds a TaxTable entry with the VAT
        /// prefix. An unrecognised or empty label clears TAXCODE, adds a warning and returns before
        /// TaxTable is touched.
        /// </summary>
        public static void ComputeTaxTypeAndTaxCode(DataRow row, XMLHeaderVM HeaderVM)
        {
            // Stays null when neither VAT column exists or has a value, and is then passed to
            // TaxTable as null.
            string countryCode = null;
            // The Contains check is needed because a missing column would make the row indexer
            // throw; "VAT registration number" is only a fallback.
            if (row.Table.Columns.Contains("VAT Number") && !string.IsNullOrEmpty(row["VAT Number"].ToString()))
            {
                // Takes the first two characters as the country prefix, or the whole of a shorter
                // value.
                countryCode = string.Concat(row["VAT Number"].ToString().ToUpper().Take(2));
            }
            else if (row.Table.Columns.Contains("VAT registration number") && !string.IsNullOrEmpty(row["VAT registration number"].ToString()))
            {
                // Same two-character prefix as above, taken from the fallback column.
                countryCode = string.Concat(row["VAT registration number"].ToString().ToUpper().Take(2));
            }

            // Set before the switch, so a row whose code cannot be mapped still keeps TaxType
            // "300".
            row["TaxType"] = "300";

            // A DBNull TAXCODE becomes "" here and falls to the default branch.
            switch (row["TAXCODE"].ToString().ToUpper())
            {
                // Several labels share a code: RO_RC_NEUG, RO_RC_NEUS and RO_RC_L all become
                // "300501".
                case "RO_RC_NEUG":
                    row["TAXCODE"] = "300501";
                    break;
                case "RO_RC_NEUS":
                    row["TAXCODE"] = "300501";
                    break;
                case "RO_RC_EUG":
                    row["TAXCODE"] = "300201";
                    break;
                case "RO_RC_EUS":
                    row["TAXCODE"] = "300701";
                    break;
                case "RO_RC_L":
                    row["TAXCODE"] = "300501";
                    break;
                case "RO_RED1":
                    row["TAXCODE"] = "301102";
                    break;
                case "RO_RED1_50":
                    row["TAXCODE"] = "346309";
                    break;
                case "RO_RED1_NO":
                    row["TAXCODE"] = "351102";
                    break;
                case "RO_RED2":
                    row["TAXCODE"] = "301103";
                    break;
                case "RO_RED2_50":
                    row["TAXCODE"] = "346310";
                    break;
                case "RO_RED2_NO":
                    row["TAXCODE"] = "351103";
                    break;
                case "RO_STD_50":
                    row["TAXCODE"] = "341101";
                    break;
                case "RO_STD_NO":
                    row["TAXCODE"] = "351101";
                    break;
                case "RO_EXEMPT":
                    row["TAXCODE"] = "308303";
                    break;
                case "RO_STD":
                    row["TAXCODE"] = "301101";
                    break;
                case "RO_OOS":
                    row["TAXCODE"] = "308302";
                    break;
                default:
                    row["TAXCODE"] = DBNull.Value;
                    HeaderVM.AddStatusMessage($"PurchaseInvoiceLine: Unable to convert TaxCode! Please check the conversion result file record with LineID: {row["LineID"]} and complete the taxcode! " +
                        $"Please update the TaxTable section with the added TaxCode! ", DataModel.ViewModels.ErrorType.Warning);
                    // Returning here keeps an unmapped row out of TaxTable.
                    return;
            }

            // Reached only for mapped labels, so the entry always holds a numeric code.
            TaxTable.AddTaxTableEntry(row["TaxType"].ToString(), row["TAXCODE"].ToString(), countryCode);
        }

        /// <summary>
        /// Totals are reset before the skip check, so even a skipped node leaves them at zero
        /// rather than holding sums from an earlier run.
        /// </summary>
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            TotalDebit = 0.0;
            TotalCredit = 0.0;
            if (Core.Helper.ShouldSkipNode(this.GetType().Name, headerInfo.HeaderComment, ""))
                return null;

            var message = Helper.CheckMandatoryFileExists(headerInfo.PathToTipClientDirectory, new List<string>() { "PurchaseLines" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(message))
            {
                headerInfo.AddStatusMessage(message, DataModel.ViewModels.ErrorType.Info);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Xlsx;

                // FileShare.ReadWrite lets the workbook be read while another process has it open
                // for writing.
                using (System.IO.FileStream fileStream = new System.IO.FileStream(Path.Combine(headerInfo.PathToTipClientDirectory, "PurchaseLines" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    //Open the workbook
                    IWorkbook workbook = application.Workbooks.Open(fileStream);

                    //Getting the first worksheet of the workbook
                    IWorksheet worksheet = workbook.Worksheets[0];

                    // Column types are detected here, so this typed table is the one that is
                    // filled and returned.
                    DataTable purchaseLinesTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                    // Same range exported without type detection. It is kept only as the source of
                    // raw VAT numbers for the refill loop below.
                    DataTable purchaseLinesValuesTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
                    workbook.Close();

                    // Derived columns that the loop below fills for each row.
                    purchaseLinesTable.Columns.Add("LineID", typeof(string));
                    purchaseLinesTable.Columns.Add("Quantity", typeof(double));
                    purchaseLinesTable.Columns.Add("TaxType", typeof(string));
                    purchaseLinesTable.Columns.Add("InvoiceID", typeof(string));
                    purchaseLinesTable.Columns.Add("VAT", typeof(double));
                    purchaseLinesTable.Columns.Add("TaxAmount", typeof(double));
                    purchaseLinesTable.Columns.Add("InvoiceLineAmount", typeof(double));
                    purchaseLinesTable.Columns.Add("DEBIT_CREDIT", typeof(string));
                    purchaseLinesTable.Columns.Add("AccountID", typeof(string));

                    purchaseLinesValuesTable.Columns.Add("LineID", typeof(string));

                    // Both tables are numbered in row order from "0", so the third data row has
                    // LineID "2" in each. That shared ID is how a typed row finds its raw copy.
                    // LineID also appears in the warnings.
                    int lineID = 0;
                    foreach (DataRow row in purchaseLinesTable.Rows)
                        row["LineID"] = (lineID++).ToString();

                    lineID = 0;
                    foreach (DataRow valuesRow in purchaseLinesValuesTable.Rows)
                        valuesRow["LineID"] = (lineID++).ToString();

                    // Refills VAT numbers that came out empty or null in the typed table with the
                    // raw value from the untyped table, whatever type the column was given.
                    foreach (DataRow row in purchaseLinesTable.Select("ISNULL(Convert([VAT Number], 'System.String'), '') = ''"))
                    {
                        // The LineID is the row counter, so a match is expected. FirstOrDefault
                        // still leaves the row unchanged if none is found.
                        DataRow valuesRow = purchaseLinesValuesTable.Select(string.Format("[LineID] = '{0}'", row["LineID"])).FirstOrDefault();

                        if (valuesRow is not null)
                            row["VAT Number"] = valuesRow["VAT Number"];
                    }

                    foreach (DataRow row in purchaseLinesTable.Rows)
                    {
                        // Account conversion runs on every row, whatever its currency.
                        row["AccountID"] = Helper.ConvertAccountToRomanianAccountType(row["tip_account"].ToString());
                        // Each line is written with quantity 1.
                        row["Quantity"] = 1;

                        // Amounts are copied only for RON lines. Other currencies keep
                        // InvoiceLineAmount, TaxAmount and VAT as DBNull, and the warning asks for
                        // manual completion.
                        if (row["trans_curr_code"].ToString().ToUpper() == "RON")
                        {
                            row["InvoiceLineAmount"] = row["BASEAMOUNT"];
                            row["TaxAmount"] = row["VAT amount"];
                            row["VAT"] = Convert.ToDouble(row["VAT amount"].ToString());
                        }
                        else
                            headerInfo.AddStatusMessage($"PurchaseInvoiceLine: InvoiceLineAmount in RON is missing! Please check the conversion result file record with LineID: {row["LineID"]} and complete the RON amount! " +
                                $"You will need to adjust the TotalDebit and TotalCredit entries into the PurchaseInvoices file!", DataModel.ViewModels.ErrorType.Warning);

                        // Runs for every row, including non-RON rows that only got a warning.
                        ComputeTaxTypeAndTaxCode(row, headerInfo);

                        // Vendor number followed by invoice number, for example "V12" and "7781"
                        // give "V127781". This is the same key that PurchaseInvoices builds as ID.
                        row["InvoiceID"] = row["ap_vendor_num"].ToString() + row["ap_invoice_number"].ToString();
                        // Every line is marked debit, so FixData adds these lines to TotalDebit.
                        row["DEBIT_CREDIT"] = "D";
                    }

                    DataSet dataset = new DataSet();
                    dataset.Tables.Add(purchaseLinesTable);
                    return dataset;
                }
            }
        }

        /// <summary>
        /// Changes the models in place: encodes AccountID, rounds each present amount to 2 decimals
        /// with Math.Round's default to-even rounding, then adds the rounded line amount to the
        /// matching static total.
        /// </summary>
        public override List<FlatPurchaseInvoiceLineTIP> FixData(XMLHeaderVM headerInfo, List<FlatPurchaseInvoiceLineTIP> models)
        {
            foreach (FlatPurchaseInvoiceLineTIP row in models)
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

                // Lines without an amount, or with an indicator other than "C" or "D", add
                // nothing. For example, D lines of 100.456 and 50.1 add 100.46 + 50.1 = 150.56 to
                // TotalDebit.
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

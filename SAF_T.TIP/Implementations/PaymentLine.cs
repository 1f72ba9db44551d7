/*
 * Builds the payment-line table from the general ledger export. LoadData first checks the GLE,
 * Customers and Suppliers inputs. It then keeps only ledger rows on account 010100001000 from a
 * fixed set of payment journals and adds typed date and amount columns plus identifiers. Each kept
 * row is matched to a customer or supplier, by VAT number or by customer or vendor number, or else
 * falls back to the reporting company itself; it then gets a tax type registered with TaxTable.
 * FixData re-encodes account IDs and sums amounts into the static TotalDebit and TotalCredit,
 * which LoadData resets, so LoadData must run first in each pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SAF_T.DataModel;
using SAF_T.FlatModels.FlatModels.TIP;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;
using Syncfusion.XlsIO;

namespace SAF_T.TIP.Implementations
{
    public class PaymentLine : BaseWriter<FlatPaymentLineTIP>, ITipWriter
    {
        /// <summary>
        /// Running totals shared by every instance. LoadData sets both to zero, and FixData adds
        /// each line's amount to one of them according to its debit/credit indicator.
        /// </summary>
        public static double TotalDebit = 0;
        public static double TotalCredit = 0;

        /// <summary>
        /// Collects the distinct Journal Sequence Nr values of rows in the given journal. It then
        /// copies every row with one of those sequence numbers, except rows on account
        /// 010100001000, into targetData as a credit with a minus sign prefixed to its amount text.
        /// Rows are changed in rawData itself before their values are copied. targetData must have
        /// rawData's column layout, because ItemArray is added by position.
        /// </summary>
        private void GetJournalData(DataTable rawData, DataTable targetData,
        string journalId)
        {
            List<string> JournalSequenceNr = new List<string>();

            // Quotes in journalId are doubled so the value stays a single string literal in the
            // DataTable filter; a null journalId gives an empty literal.
            var batchSelectedRows = rawData.Select(
                $"[Journal Id] IS NOT NULL AND [Created Date Time] IS NOT NULL  AND [Journal Id] = '{journalId?.Replace("'", "''")}'");

            foreach (var row in batchSelectedRows)
            {
                // List.Contains keeps the sequence numbers unique while preserving the order in
                // which they were first seen.
                if (JournalSequenceNr.Contains(row["Journal Sequence Nr"].ToString()) == false)
                    JournalSequenceNr.Add(row["Journal Sequence Nr"].ToString());
            }

            // With no sequence numbers, the trimming below would cut into "AND (" and leave a
            // malformed filter, so the whole step is skipped.
            if (JournalSequenceNr.Count > 0)
            {
                string rejectedByBusinessRulesBatchNumbers =
                    "[Journal Id] IS NOT NULL AND [Created Date Time] IS NOT NULL AND [GL Account] <> '010100001000' AND (";

                foreach (var sequenceNumber in JournalSequenceNr)
                {
                    rejectedByBusinessRulesBatchNumbers += $" [Journal Sequence Nr] = '{sequenceNumber.Replace("'", "''")}'  OR";
                }

                // Each clause ends with " OR", and dropping the last three characters removes the
                // final one. For example, sequences 5 and 7 give "( [Journal Sequence Nr] = '5'
                // OR [Journal Sequence Nr] = '7' )".
                rejectedByBusinessRulesBatchNumbers = rejectedByBusinessRulesBatchNumbers.Substring(0,
                    rejectedByBusinessRulesBatchNumbers.Length - 3);
                rejectedByBusinessRulesBatchNumbers += ")";

                var rejectedByBusinessRulesBatchNrRows =
                    rawData.Select(rejectedByBusinessRulesBatchNumbers).ToList();

                foreach (var row in rejectedByBusinessRulesBatchNrRows)
                {
                    row["Debit Credit"] = "Credit";
                    row[" Primary Amount "] = $"-{row[" Primary Amount "]}";

                    targetData.Rows.Add(row.ItemArray);
                }
            }
        }
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            // The totals are cleared before the skip and input checks, so a skipped run, or one
            // stopped by the input check, still leaves them at zero.
            TotalDebit = 0;
            TotalCredit = 0;
            if (Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, ""))
                return null;
            string ignoreMessage = Helper.CheckMandatoryFileExists(headerInfo.PathToTipClientDirectory,
                new List<string>
                {
                    "GLE",
                    "Customers",
                    "Suppliers"
                }, headerInfo.ExcelType, this);

            // A non-empty message from the mandatory-file check is reported as a warning, and the
            // node then yields no data at all.
            if (string.IsNullOrEmpty(ignoreMessage) == false)
            {
                headerInfo.AddStatusMessage(ignoreMessage, DataModel.ViewModels.ErrorType.Warning);
                return null;
            }
            // All workbook reads go through this engine, so every GetData call must stay inside
            // the using block that disposes it.
            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                var application = excelEngine.Excel;

                var baseData = GeneralLedgerEntries.GetData(headerInfo, application, "GLE",
                    false);

                // Clone copies only the schema, so filteredData starts empty with the ledger's
                // columns and receives just the rows that pass the filter below.
                DataTable filteredData = baseData.Clone();
                // Keeps rows that have a journal id and creation time and post to account
                // 010100001000, in one of the listed journals or in any journal whose id starts
                // with "ALL ". Ids are compared exactly, which is why both "BANKCHARGES" and "BANK
                // CHARGES" are listed.
                foreach (var row in baseData.Select(
                    $"[Journal Id] IS NOT NULL AND [Created Date Time] IS NOT NULL AND [GL Account] = '010100001000' AND " +
                    $"([Journal Id] = 'MANUAL_PAYMENTS' OR [Journal Id] = 'VAT PAYMENTS' OR [Journal Id] = 'BANKCHARGES' " +
                    $"OR [Journal Id] = 'BANK CHARGES' " +
                    $"OR [Journal Id] = 'CIB_PAYROLL' OR [Journal Id] = 'FUNDING' OR [Journal Id] = 'MSD_AP_PAYMENT' OR [Journal Id] = 'MTL' " +
                    $"OR [Journal Id] LIKE 'ALL %' )"
                    ))
                {
                    filteredData.ImportRow(row);
                }


                // The imported date stays as text under a new name, and a DateTime column takes
                // over the original name so later code reads a typed value; the loop below fills
                // it in.
                filteredData.Columns["Created Date Time"].ColumnName = "Created Date Time As String";
                filteredData.Columns.Add("Created Date Time", typeof(DateTime));

                var customers =
                    Helper.Filter(GeneralLedgerEntries.GetData(headerInfo, application, "Customers", true), Customers.IsLegitCustomerRow);

                // Columns are renamed by position, so the Customers data must hold the ID in its
                // second column and the VAT number in its fourth; the lookups below filter on
                // these names.
                customers.Columns[3].ColumnName = "VatNr";
                customers.Columns[1].ColumnName = "ID";

                var suppliers =
                    Helper.Filter(GeneralLedgerEntries.GetData(headerInfo, application, "Suppliers", true), Suppliers.IsLegitSupplierRow);

                // Suppliers follow the same positional layout as customers: ID in the second
                // column, VAT number in the fourth.
                suppliers.Columns[3].ColumnName = "VatNr";
                suppliers.Columns[1].ColumnName = "ID";

                // Fills blank first cells with the last non-blank value above, so grouped rows
                // inherit their account.
                var currentCustomerID = customers.Rows.Count > 0 ? customers.Rows[0][0].ToString() : string.Empty;
                foreach (DataRow rowData in customers.Rows)
                {
                    if (!string.IsNullOrEmpty(rowData[0].ToString()) && rowData[0].ToString() !=
                        currentCustomerID)
                    {
                        currentCustomerID = rowData[0].ToString();
                    }

                    rowData[0] = currentCustomerID;
                }

                var currentSupplierID = suppliers.Rows.Count > 0 ? suppliers.Rows[0][0].ToString() : string.Empty;
                foreach (DataRow rowData in suppliers.Rows)
                {
                    if (!string.IsNullOrEmpty(rowData[0].ToString()) && rowData[0].ToString() !=
                        currentSupplierID)
                    {
                        // Any supplier account beginning with 442 is carried down as the plain
                        // "442", so all such groups share a single account value.
                        if (rowData[0].ToString().StartsWith("442"))
                            currentSupplierID = "442";
                        else
                            currentSupplierID = rowData[0].ToString();
                    }

                    rowData[0] = currentSupplierID;
                }

                // These output columns are filled for each row below; AccountID stays null for any
                // row whose customer or supplier lookup finds nothing.
                filteredData.Columns.Add("AccountID", typeof(string));
                filteredData.Columns.Add("CustomerID", typeof(string));
                filteredData.Columns.Add("SupplierID", typeof(string));
                filteredData.Columns.Add("DebitCreditIndicator", typeof(string));
                filteredData.Columns.Add("TaxType", typeof(string));
                filteredData.Columns.Add("TaxCode", typeof(string));
                filteredData.Columns.Add("TaxAmount", typeof(double));
                filteredData.Columns.Add("TaxCurrencyAmount", typeof(double));
                filteredData.Columns.Add("PaymentID", typeof(string));
                filteredData.Columns.Add("LineID", typeof(string));
                filteredData.Columns.Add("Primary Amount Decimal", typeof(double));


                // LineID numbers the kept rows from 1 in their filtered order, and it is the value
                // quoted in the error messages.
                int index = 1;
                foreach (DataRow rowFiltered in filteredData.Rows)
                {
                    rowFiltered["LineID"] = index++;
                    rowFiltered["Created Date Time"] =
                        Convert.ToDateTime(rowFiltered["Created Date Time As String"].ToString());

                    rowFiltered["Primary Amount Decimal"] =
                        Convert.ToDouble(rowFiltered[" Primary Amount "].ToString());

                    // PaymentID hashes the transaction id derived from the creation time, the raw
                    // amount text and the line description, so rows alike in all three get the
                    // same PaymentID.
                    rowFiltered["PaymentID"] =
                        Helper.ComputeHash(
                            GeneralLedgerEntries.ComputeTransactionIdFromCreatedTime(rowFiltered) +
                            rowFiltered[" Primary Amount "].ToString() +
                            rowFiltered["Journal Line Description"].ToString(), 35);

                    // Payment lines carry no tax, so both tax amounts are set to zero for every
                    // row.
                    rowFiltered["TaxAmount"] = 0;
                    rowFiltered["TaxCurrencyAmount"] = 0;

                    // Any indicator starting with C, in either case, becomes "C"; everything else,
                    // including an empty cell, becomes "D". For example, "credit" gives C and
                    // "Debit" gives D.
                    rowFiltered["DebitCreditIndicator"] =
                        rowFiltered["Debit Credit"].ToString().ToUpper().StartsWith("C") ? "C" : "D";

                    // The counterparty is resolved in this order: VAT number, then customer
                    // number, then vendor number, and otherwise the reporting company itself with
                    // the row's ledger account.
                    if (string.IsNullOrWhiteSpace(rowFiltered["VAT registration number"].ToString()) == false)
                    {
                        // Takes the first two characters of the VAT number as the country, or the
                        // whole of a shorter one.
                        string country = string.Concat(rowFiltered["VAT registration number"].ToString().Take(2))
                            .ToUpper();

                        // With a VAT number present, a customer number takes precedence over a
                        // vendor number when both are set, and the other side's ID is set to "0".
                        if (string.IsNullOrEmpty(rowFiltered["customer number"].ToString()) == false)
                        {
                            rowFiltered["CustomerID"] =
                                Helper.EncodeCompanyID(rowFiltered["VAT registration number"].ToString(),
                                    country);
                            rowFiltered["SupplierID"] = "0";

                            // VatNr is converted to text so numeric cells still compare as
                            // strings, and only the first match is used. AccountID is built from
                            // the converted group account in column 0 followed by the ID in column
                            // 1.
                            var customerRow = customers.Select("Convert([VatNr], 'System.String') = '" +
                                                              $"{rowFiltered["VAT registration number"].ToString().Trim().Replace("'", "''")}'")
                                .FirstOrDefault();

                            if (customerRow != null)
                            {
                                rowFiltered["AccountID"] = Helper.EncodeAccountID(
                                    Helper.ConvertAccountToRomanianAccountType(
                                        customerRow[0].ToString()) + customerRow[1]);
                            }
                            else
                            {
                                // A missing match is reported as an error, the row keeps a null
                                // AccountID, and processing of that row carries on to the tax
                                // step.
                                headerInfo.AddStatusMessage(
                                    $"PaymentLine: unable to find mathcing Customer for LineID {rowFiltered["LineID"]}! Please complete the AccountId!",
                                    DataModel.ViewModels.ErrorType.Error);
                            }
                        }
                        else if (string.IsNullOrEmpty(rowFiltered["vendor number"].ToString()) == false)
                        {
                            rowFiltered["SupplierID"] =
                                Helper.EncodeCompanyID(rowFiltered["VAT registration number"].ToString(),
                                    country);
                            rowFiltered["CustomerID"] = "0";

                            // This is the supplier counterpart of the customer lookup by VAT
                            // number, with the same text conversion and first-match rule.
                            var supplierRow = suppliers.Select("Convert([VatNr], 'System.String') = '" +
                                                              $"{rowFiltered["VAT registration number"].ToString().Trim().Replace("'", "''")}'")
                                .FirstOrDefault();

                            if (supplierRow != null)
                            {
                                rowFiltered["AccountID"] = Helper.EncodeAccountID(
                                    Helper.ConvertAccountToRomanianAccountType(
                                        supplierRow[0].ToString()) + supplierRow[1]);
                            }
                            else
                            {
                                headerInfo.AddStatusMessage(
                                    $"PaymentLine: unable to find mathcing Supplier for LineID {rowFiltered["LineID"]}! Please complete the AccountId!",
                                    DataModel.ViewModels.ErrorType.Error);
                            }
                        }
                        else
                        {
                            // With a VAT number but no customer or vendor number, both IDs name
                            // the reporting company with country "RO", and the account comes from
                            // the row's own GL Account.
                            rowFiltered["CustomerID"] =
                                Helper.EncodeCompanyID(headerInfo.RegistrationNumberTip, "RO");
                            rowFiltered["SupplierID"] =
                                Helper.EncodeCompanyID(headerInfo.RegistrationNumberTip, "RO");
                            rowFiltered["AccountID"] =
                                Helper.EncodeAccountID(
                                    Helper.ConvertAccountToRomanianAccountType(rowFiltered["GL Account"]
                                        .ToString()));
                        }
                    }
                    else if (string.IsNullOrEmpty(rowFiltered["customer number"].ToString()) == false)
                    {
                        // Without a VAT number, the customer is found by ID. CustomerID then comes
                        // from that customer's VAT number, using its first two characters as the
                        // country without upper-casing them.
                        var customerRow = customers.Select("[ID] = '" +
                                                          $"{rowFiltered["customer number"].ToString().Trim().Replace("'", "''")}'")
                            .FirstOrDefault();

                        if (customerRow != null)
                        {
                            rowFiltered["AccountID"] = Helper.EncodeAccountID(
                                Helper.ConvertAccountToRomanianAccountType(
                                    customerRow[0].ToString()) + customerRow[1]);

                            rowFiltered["CustomerID"] =
                                Helper.EncodeCompanyID(customerRow[3].ToString(), string.Concat(customerRow[3].ToString().Take(2)));
                        }
                        else
                        {
                            headerInfo.AddStatusMessage(
                                $"PaymentLine: unable to find mathcing Customer for LineID {rowFiltered["LineID"]}! Please complete the AccountId and CustomerID!",
                                DataModel.ViewModels.ErrorType.Error);
                        }
                        // SupplierID is set to "0" whether or not the customer was found.
                        rowFiltered["SupplierID"] = "0";
                    }
                    else if (string.IsNullOrEmpty(rowFiltered["vendor number"].ToString()) == false)
                    {
                        // This mirrors the customer branch: the supplier is looked up by vendor
                        // number, and SupplierID is built from the supplier's own VAT number.
                        var supplierRow = suppliers.Select("[ID] = '" +
                                                          $"{rowFiltered["vendor number"].ToString().Trim().Replace("'", "''")}'")
                            .FirstOrDefault();

                        if (supplierRow != null)
                        {
                            rowFiltered["AccountID"] = Helper.EncodeAccountID(
                                Helper.ConvertAccountToRomanianAccountType(
                                    supplierRow[0].ToString()) + supplierRow[1]);

                            rowFiltered["SupplierID"] =
                                Helper.EncodeCompanyID(supplierRow[3].ToString(), string.Concat(supplierRow[3].ToString().Take(2)));
                        }
                        else
                        {
                            headerInfo.AddStatusMessage(
                                $"PaymentLine: unable to find mathcing Supplier for LineID {rowFiltered["LineID"]}! Please complete the AccountId and SupplierID!",
                                DataModel.ViewModels.ErrorType.Error);
                        }

                        rowFiltered["CustomerID"] = "0";
                    }
                    else
                    {
                        // Rows with no VAT number and no customer or vendor number are treated as
                        // the company's own movements on its GL account.
                        rowFiltered["CustomerID"] =
                            Helper.EncodeCompanyID(headerInfo.RegistrationNumberTip, "RO");
                        rowFiltered["SupplierID"] =
                            Helper.EncodeCompanyID(headerInfo.RegistrationNumberTip, "RO");
                        rowFiltered["AccountID"] =
                            Helper.EncodeAccountID(
                                Helper.ConvertAccountToRomanianAccountType(rowFiltered["GL Account"]
                                    .ToString()));
                    }

                    // This runs only after AccountID is final, because the tax type is chosen from
                    // it.
                    ComputeTaxCodeAndTaxType(rowFiltered);
                }

                var result = new DataSet();
                result.Tables.Add(filteredData);
                return result;
            }
        }
        /// <summary>
        /// Re-encodes each AccountID and adds each line's amount to TotalCredit for "C" or to
        /// TotalDebit for "D". Lines with any other indicator or a null amount add nothing. Totals
        /// are not reset here, so calling this twice after one LoadData counts every line twice.
        /// </summary>
        public override List<FlatPaymentLineTIP> FixData(XMLHeaderVM headerInfo, List<FlatPaymentLineTIP> models)
        {
            foreach (var line in models)
            {
                line.AccountID = Helper.EncodeAccountID(line.AccountID);

                if (line.DebitCreditIndicator == "C")
                {
                    if (line.PaymentLineAmount != null)
                    {
                        TotalCredit += Convert.ToDouble(line.PaymentLineAmount.Value);
                    }
                }

                if (line.DebitCreditIndicator == "D")
                {
                    if (line.PaymentLineAmount != null)
                    {
                        TotalDebit += Convert.ToDouble(line.PaymentLineAmount.Value);
                    }
                }
            }

            return models;
        }
        /// <summary>
        /// Always sets TaxCode to "000000" and picks TaxType by exact match on the AccountID text.
        /// A null AccountID (DBNull cast with "as" gives null) or any unlisted account gets "000".
        /// The only call here passes no country, so entries are registered for "RO".
        /// </summary>
        void ComputeTaxCodeAndTaxType(DataRow row, string country = "RO")
        {
            row["TaxCode"] = "000000";
            // Some accounts share a tax type: 457 and 446.4 both map to 604, and 4381 and 4311
            // both map to 410.
            switch (row["AccountID"] as string)
            {
                case "457":
                    row["TaxType"] = "604";
                    break;
                case "441":
                    row["TaxType"] = "103";
                    break;
                case "691":
                    row["TaxType"] = "100";
                    break;
                case "4423":
                    row["TaxType"] = "301";
                    break;
                case "4427":
                    row["TaxType"] = "300";
                    break;
                case "4424":
                    row["TaxType"] = "390";
                    break;
                case "4315":
                    row["TaxType"] = "412";
                    break;
                case "4316":
                    row["TaxType"] = "432";
                    break;
                case "436":
                    row["TaxType"] = "480";
                    break;
                case "444":
                    row["TaxType"] = "602";
                    break;
                case "446.4":
                    row["TaxType"] = "604";
                    break;
                case "446.ARENDA":
                    row["TaxType"] = "619";
                    break;
                case "447.0":
                    row["TaxType"] = "810";
                    break;
                case "4481.0":
                    row["TaxType"] = "910";
                    break;
                case "4481.1":
                    row["TaxType"] = "912";
                    break;
                case "4381":
                    row["TaxType"] = "410";
                    break;
                case "4311":
                    row["TaxType"] = "410";
                    break;
                default:
                    row["TaxType"] = "000";
                    break;
            }

            // Every processed row registers its type and code pair with TaxTable, including the
            // default "000"/"000000" pair.
            TaxTable.AddTaxTableEntry(row["TaxType"].ToString(), row["TaxCode"].ToString(), country);
        }
    }
}

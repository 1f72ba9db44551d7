/*
 * Builds the general-ledger account table from the AccountBalance workbook and the Customers data,
 * then tidies the balance columns of the mapped accounts. LoadData sums the balance workbook per
 * account, but leaves out accounts that Helper.IsCustomersGLAccount marks. In their place it adds
 * one row per customer under each such account. ProcessBalances places each signed balance in the
 * debit or credit columns according to the row's AccountType. FixData later renames single-letter
 * account types and nulls out zero sides of the balances before encoding AccountID.
 */
using System.Collections.Generic;
using SAF_T.FlatModels;
using SAF_T.DataModel;
using System.Data;

using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;
using System.Linq;
using System;
using Syncfusion.XlsIO;
using System.IO;
using SAF_T.DataModel.ViewModels;

namespace SAF_T.TIP.Implementations
{
    public class GeneralLedgerAccounts : BaseWriter<FlatGeneralLedgerAccount>, ITipWriter
    {
        /// <summary>
        /// Returns null when the section is skipped or a workbook is missing. In the missing-file
        /// case, the error first goes to headerInfo's status messages.
        /// </summary>
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            if(SAF_T.Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment))
            {
                return null;
            }

            // Both files must exist, because the result merges per-account sums from
            // AccountBalance with per-customer rows from Customers.
            var initialValidationError = Helper.CheckMandatoryFileExists(headerInfo.PathToTipClientDirectory, new() { "AccountBalance", "Customers" }, headerInfo.ExcelType, this);
            if(!string.IsNullOrEmpty(initialValidationError))
            {
                headerInfo.AddStatusMessage(initialValidationError, ErrorType.Error);
                return null;
            }

            using ExcelEngine engine = new();

            IApplication app = engine.Excel;
            app.DefaultVersion = ExcelVersion.Xlsx;
            DataTable generalLedgerAccountsTable;
            // FileShare.ReadWrite lets the file be read while another program still has it open
            // for writing.
            using (var fileStream = new FileStream(Path.Combine(headerInfo.PathToTipClientDirectory, "AccountBalance" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                IWorkbook workbook = app.Workbooks.Open(fileStream);
                IWorksheet sheet = workbook.Worksheets[0];
                // Exports from row 2, column 1 through sheet.Rows.Length rows and
                // sheet.Columns.Length columns. The first exported row supplies column names such
                // as Account and Account Description, and the cell types are detected.
                DataTable sourceTable = sheet.ExportDataTable(2, 1,
                    sheet.Rows.Length, sheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);

                // The workbook is closed before the Customers data is read through the same
                // IApplication.
                workbook.Close();
                // These are the same filtered customer rows that Customers.LoadData uses, read by
                // the same column positions.
                var table = Helper.Filter(GeneralLedgerEntries.GetData(headerInfo, app, "Customers", true), Customers.IsLegitCustomerRow);
                generalLedgerAccountsTable = new DataTable();
                generalLedgerAccountsTable.Columns.Add("AccountID", typeof(string));
                generalLedgerAccountsTable.Columns.Add("Account Description", typeof(string));
                generalLedgerAccountsTable.Columns.Add("AccountType", typeof(string));
                generalLedgerAccountsTable.Columns.Add("OpeningDebitBalance", typeof(double));
                generalLedgerAccountsTable.Columns.Add("OpeningCreditBalance", typeof(double));
                generalLedgerAccountsTable.Columns.Add("ClosingDebitBalance", typeof(double));
                generalLedgerAccountsTable.Columns.Add("ClosingCreditBalance", typeof(double));
                // Empty rows and rows of customer accounts are dropped, and the rest are grouped
                // by Account, so each account yields one row. CopyToDataTable throws if no group
                // remains, and TipImporter's per-section catch then records the error.
                var resultTable = sourceTable.AsEnumerable()
                    .Where(row => row.ItemArray.Any(val => val != DBNull.Value) && !IsPartnersAccountToBeDetailedInGLA(row["Account"]?.ToString()))
                    .GroupBy(row => row["Account"])
                    .Select(group =>
                    {
                        DataRow processedRow = generalLedgerAccountsTable.NewRow();
                        var tipAccount = group.Key.ToString();
                        var convertedAccount = Helper.ConvertAccountToRomanianAccountType(tipAccount);
                        // The ID pairs the converted account with the original one: a tip account
                        // X becomes the converted value, a dot, then X.
                        processedRow["AccountId"] = convertedAccount + "." + tipAccount;
                        processedRow["Account Description"] = group.First()["Account Description"];
                        processedRow["AccountType"] = Helper.GetAccountType(convertedAccount);

                        // Columns 9 and 10 hold signed opening and closing balances, and empty
                        // cells count as 0 in the sums.
                        decimal openingBalance = group.Sum(row => row[9] != DBNull.Value ? Convert.ToDecimal(row[9]) : 0);
                        decimal closingBalance = group.Sum(row => row[10] != DBNull.Value ? Convert.ToDecimal(row[10]) : 0);
                        ProcessBalances(openingBalance, closingBalance, processedRow);
                        return processedRow;
                    }).CopyToDataTable();

                // Rows with an empty column 0 inherit the last non-empty prefix, so all customers
                // listed under one GL account share it.
                var prefix = string.Empty;
                foreach (DataRow row in table.Rows)
                {
                    if (!string.IsNullOrEmpty(row[0]?.ToString()))
                    {
                        prefix = row[0].ToString();
                    }

                    // Only customer GL accounts are detailed here. They were kept out of the
                    // grouped rows above, so each customer's row stands in for part of that
                    // account's total.
                    if (IsPartnersAccountToBeDetailedInGLA(prefix))
                    {
                        DataRow detailRow = resultTable.NewRow();
                        detailRow["AccountId"] = $"{Helper.ConvertAccountToRomanianAccountType(prefix)}.{row[1]}";
                        detailRow["Account Description"] = "Clienti - " + row[2]?.ToString();
                        detailRow["AccountType"] = Helper.GetAccountType(Helper.ConvertAccountToRomanianAccountType(prefix));
                        var openingBalance = row[7].Equals(System.DBNull.Value) ? 0 : Convert.ToDecimal(row[7]);
                        // Values within ±0.001, e.g. 0.0004, become 0 before ProcessBalances
                        // chooses a side.
                        openingBalance = openingBalance < 0.001m && openingBalance > -0.001m ? 0 : openingBalance;
                        var closingBalance = row[8].Equals(System.DBNull.Value) ? 0 : Convert.ToDecimal(row[8]);
                        closingBalance = closingBalance < 0.001m && closingBalance > -0.001m ? 0 : closingBalance;
                        ProcessBalances(openingBalance, closingBalance, detailRow);
                        resultTable.Rows.Add(detailRow);
                    }
                }

                return new DataSet() { Tables = { resultTable } };
            }
        }

        /// <summary>
        /// Writes only the columns that match the account type and leaves the others DBNull. Pasiv
        /// negates into credit (an opening of -500 gives a credit of 500), Activ copies into debit,
        /// and Bifunctional splits by sign. Any other type gets no balances at all.
        /// </summary>
        private static void ProcessBalances(decimal openingBalance, decimal closingBalance, DataRow processedRow)
        {
            var accountType = processedRow["AccountType"].ToString();
            if (accountType == "Pasiv")
            {
                processedRow["OpeningCreditBalance"] = openingBalance * -1m;
                processedRow["ClosingCreditBalance"] = closingBalance * -1m;
            }
            else if (accountType == "Activ")
            {
                processedRow["OpeningDebitBalance"] = openingBalance;
                processedRow["ClosingDebitBalance"] = closingBalance;
            }
            else if (accountType == "Bifunctional")
            {
                if (decimal.TryParse(openingBalance.ToString(), out decimal currentOpeningBalance))
                {
                    // Only strictly positive values go to debit. Zero lands in credit as 0, and
                    // -200 becomes a credit of 200.
                    if (currentOpeningBalance > 0)
                    {
                        processedRow["OpeningDebitBalance"] = openingBalance;
                    }
                    else
                    {
                        processedRow["OpeningCreditBalance"] = openingBalance * -1m;
                    }
                }

                if (decimal.TryParse(closingBalance.ToString(), out decimal currentClosingBalance))
                {
                    if (currentClosingBalance > 0)
                    {
                        processedRow["ClosingDebitBalance"] = closingBalance;
                    }
                    else
                    {
                        processedRow["ClosingCreditBalance"] = closingBalance * -1m;
                    }
                }
            }
        }

        /// <summary>
        /// Expects the single-letter types A, P or B. Any other value keeps its type and balances
        /// and only gets its AccountID encoded. Comparisons with 0 treat a null balance as
        /// non-zero.
        /// </summary>
        public override List<FlatGeneralLedgerAccount> FixData(XMLHeaderVM headerInfo, List<FlatGeneralLedgerAccount> accounts)
        {
            List<FlatGeneralLedgerAccount> accountsToBeRemoved = new();
            foreach(var account in accounts)
            {
                switch (account.AccountType)
                {
                    // Activ keeps its debit balances. A zero credit side is set to null, so only
                    // the debit side remains, decided separately for the opening and the closing.
                    case "A":
                        account.AccountType = "Activ";
                        if (OpeningsAreZero(account) && ClosingsAreZero(account))
                        {
                            account.OpeningCreditBalance = null;
                            account.ClosingCreditBalance = null;
                        }
                        else
                        {
                            if (OpeningsAreZero(account))
                            {
                                account.OpeningCreditBalance = null;
                            }

                            if (ClosingsAreZero(account))
                            {
                                account.ClosingCreditBalance = null;
                            }
                        }
                        break;
                    // Mirror of Activ: zero debit sides are nulled, keeping the credit side.
                    case "P":
                        account.AccountType = "Pasiv";
                        if (OpeningsAreZero(account) && ClosingsAreZero(account))
                        {
                            account.OpeningDebitBalance = null;
                            account.ClosingDebitBalance = null;
                        }
                        else
                        {
                            if (OpeningsAreZero(account))
                            {
                                account.OpeningDebitBalance = null;
                            }

                            if (ClosingsAreZero(account))
                            {
                                account.ClosingDebitBalance = null;
                            }
                        }
                        break;
                    // When every balance is zero, the credit sides are dropped, as for Activ.
                    case "B":
                        account.AccountType = "Bifunctional";
                        if (OpeningsAreZero(account) && ClosingsAreZero(account))
                        {
                            account.OpeningCreditBalance = null;
                            account.ClosingCreditBalance = null;
                        }
                        else
                        {
                            // A zero opening takes the side of the closing balance. With a closing
                            // credit of 300, the opening debit is nulled; with a closing credit of
                            // 0, the opening credit is nulled.
                            if (OpeningsAreZero(account))
                            {
                                if (account.ClosingCreditBalance != 0)
                                {
                                    account.OpeningDebitBalance = null;
                                }
                                else
                                {
                                    account.OpeningCreditBalance = null;
                                }
                            }

                            // Likewise, a zero closing follows the opening's side. This branch is
                            // reached only when the openings are not both zero, since the all-zero
                            // case was handled above.
                            if (ClosingsAreZero(account))
                            {
                                if (account.OpeningCreditBalance != 0)
                                {
                                    account.ClosingDebitBalance = null;
                                }
                                else
                                {
                                    account.ClosingCreditBalance = null;
                                }
                            }
                        }
                        break;
                }

                // AccountID is encoded for every account, whatever its type.
                account.AccountID = Helper.EncodeAccountID(account.AccountID);
            }

            foreach(var account in accountsToBeRemoved)
            {
                accounts.Remove(account);
            }

            return accounts;
        }
        
        /// <summary>
        /// Customer GL accounts are reported per customer rather than as one summed account.
        /// </summary>
        private bool IsPartnersAccountToBeDetailedInGLA(string GLAccount)
        {
            return Helper.IsCustomersGLAccount(GLAccount);
        }

        private bool OpeningsAreZero(FlatGeneralLedgerAccount account) => account.OpeningCreditBalance == 0 && account.OpeningDebitBalance == 0;

        private bool ClosingsAreZero(FlatGeneralLedgerAccount account) => account.ClosingCreditBalance == 0 && account.ClosingDebitBalance == 0;
    }
}

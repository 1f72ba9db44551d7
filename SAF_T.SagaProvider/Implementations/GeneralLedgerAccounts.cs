/*
 * Reads the account balance workbook "BalantaConturi" into a DataSet, then prepares the resulting
 * flat ledger accounts for output. FixData removes supplier ("401.") and customer ("4111.")
 * accounts, which are handled by separate writers. It expands the one-letter account type to
 * Activ, Pasiv or Bifunctional and nulls the zero-valued balance side, so each balance is reported
 * on a single side. Finally it encodes every remaining account ID. Removals are collected during
 * the loop and applied afterwards.
 */
using SAF_T.Core;
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.Models;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace SAF_T.SagaProvider.Implementations
{
    public class GeneralLedgerAccounts : BaseWriter<FlatGeneralLedgerAccount>, IWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            // Returns null when this node is configured to be skipped or when the workbook is
            // missing.
            if (SAF_T.Core.Helper.ShouldSkipNode(this.GetType().Name, headerInfo.HeaderComment, ""))
            {
                return null;
            }


            string errorMessage = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string> { "BalantaConturi" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                headerInfo.AddStatusMessage(errorMessage);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Excel2016;

                //Open the workbook
                using (FileStream fileStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "BalantaConturi" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    IWorkbook workbook = application.Workbooks.Open(fileStream);
                    IWorksheet workSheet = workbook.Worksheets[0];
                    System.Data.DataTable glAccounts = workSheet.ExportDataTable(1, 1, workSheet.Rows.Length, workSheet.Columns.Length, ExcelExportDataTableOptions.DetectColumnDataType);

                    workbook.Close();

                    return new DataSet
                    {
                        Tables = { glAccounts }
                    };
                }
            }
        }

        /// <summary>
        /// Works on the given list in place and returns it; accounts with a type other than A, P or
        /// B keep their type and balances and only have their ID encoded.
        /// </summary>
        public override List<FlatGeneralLedgerAccount> FixData(XMLHeaderVM headerInfo, List<FlatGeneralLedgerAccount> accounts)
        {
            List<FlatGeneralLedgerAccount> accountsToRemove = new List<FlatGeneralLedgerAccount>();
            foreach (FlatGeneralLedgerAccount account in accounts)
            {
                // The trailing dot limits the match to analytic accounts under 401 and 4111, so an
                // ID such as "4011" is kept.
                if(account.AccountID.StartsWith("401.") || account.AccountID.StartsWith("4111.")) //suppliers and customers are imported separately
                {
                    accountsToRemove.Add(account);
                    continue;
                }
                switch(account.AccountType)
                {
                    case "A":
                        account.AccountType = "Activ";
                        // Active accounts keep the debit side: a zero opening or closing pair
                        // loses its credit value, for example opening 0/0 with closing credit 0
                        // and debit 150 leaves opening debit 0 and closing debit 150.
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
                    case "P":
                        account.AccountType = "Pasiv";
                        // Passive accounts mirror the active case and keep the credit side.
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
                    case "B":
                        account.AccountType = "Bifunctional";
                        // Bifunctional accounts with every balance zero keep the debit side, like
                        // active ones.
                        if (OpeningsAreZero(account) && ClosingsAreZero(account))
                        {
                            account.OpeningCreditBalance = null;
                            account.ClosingCreditBalance = null;
                        }
                        else
                        {
                            // A zero opening pair is reported on the same side as the closing
                            // balance; for example, closing credit 200 and debit 0 nulls the
                            // opening debit and keeps the opening credit 0.
                            if (OpeningsAreZero(account))
                            {
                                if(account.ClosingCreditBalance == 0)
                                {
                                    account.OpeningCreditBalance = null;
                                }
                                else
                                {
                                    account.OpeningDebitBalance = null;
                                }
                            }
                            // A zero closing pair follows the side of the opening balance; a zero
                            // opening credit means the closing credit is nulled.
                            if (ClosingsAreZero(account))
                            {
                                if(account.OpeningCreditBalance == 0)
                                {
                                    account.ClosingCreditBalance = null;
                                }
                                else
                                {
                                    account.ClosingDebitBalance = null;
                                }
                            }
                        }
                        break;
                }
                // Encoding happens after the type handling, and only for accounts that are kept.
                account.AccountID = Helper.EncodeAccountID(account.AccountID);
            }
            // Removal is deferred because removing from the list inside the foreach above would
            // throw InvalidOperationException.
            foreach(var account in accountsToRemove)
            {
                accounts.Remove(account);
            }
            return accounts;
        }

        /// <summary>
        /// Both opening balances must equal 0; a null balance compares unequal to 0, so it makes
        /// this false.
        /// </summary>
        private bool OpeningsAreZero(FlatGeneralLedgerAccount account)
        {
            return (account.OpeningCreditBalance == 0 && account.OpeningDebitBalance == 0);
        }
        /// <summary>
        /// Same rule as OpeningsAreZero, applied to the closing credit and debit balances.
        /// </summary>
        private bool ClosingsAreZero(FlatGeneralLedgerAccount account)
        {
            return (account.ClosingCreditBalance == 0 && account.ClosingDebitBalance == 0);
        }
    }
}

/*
 * Fills the audit file's general ledger accounts from a spreadsheet named after this class, or
 * with an empty array when the header comment marks the node to be skipped. ProcessAuditFile
 * builds the path and hands reading to ComplexTypeReader. Read exports worksheet rows through the
 * account mappings and passes each row to FixAccountChoices, which copies the separate debit and
 * credit balances into the single Item and Item1 fields. Exceptions are recorded on the header
 * rather than thrown.
 */
using SAF_T.Core;
using SAF_T.DataModel;
using SAF_T.Infrastructure.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SAF_T.Infrastructure.Implementations
{
    class GeneralLedgerAccounts : IProcessor
    {
        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                Core.Validations.InvalidEnumValues.CurrentFileProcessed = nameof(GeneralLedgerAccounts);
                if (Helper.ShouldSkipNode(this.GetType().Name, HeaderInfo.HeaderComment))
                {
                    File.MasterFiles.GeneralLedgerAccounts = new List<AuditFileMasterFilesAccount>().ToArray();
                }
                else
                {
                    // The file name is the class name with ExcelType appended directly, so ".xlsx"
                    // gives GeneralLedgerAccounts.xlsx inside the input folder.
                    var masterFiles = ComplexTypeReader.Read<AuditFileMasterFilesAccount>($"{ System.IO.Path.Combine(HeaderInfo.PathToInputFiles, nameof(GeneralLedgerAccounts)) }{ HeaderInfo.ExcelType }");

                    File.MasterFiles.GeneralLedgerAccounts = masterFiles.ToArray();
                }
            }
            catch (Exception ex)
            {
                HeaderInfo.AddErrorMessage(ex, this.GetType());
            }
        }

        public static IEnumerable<AuditFileMasterFilesAccount> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var masterFiles = new List<AuditFileMasterFilesAccount>();

            // With a last row index of 1 or less, no rows are exported and an empty list is
            // returned.
            if (lastRowIndex > 1)
            {
                masterFiles = worksheet.ExportData<AuditFileMasterFilesAccount>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, AuditFileMasterFilesAccount.Mappings);
                masterFiles.ForEach(acc =>
                {
                    FixAccountChoices(acc);
                });
            }

            return masterFiles;
        }

        static void FixAccountChoices(AuditFileMasterFilesAccount account)
        {
            // Debit is chosen when it has a value and credit is missing or zero. With debit 0 and
            // credit 50, credit is taken. When both are missing, Item stays unspecified.
            if (account.OpeningDebitBalance.HasValue && (!account.OpeningCreditBalance.HasValue || account.OpeningCreditBalance.Value == 0))
            {
                account.Item = account.OpeningDebitBalance.Value;
                account.ItemSpecified = true;
                account.ItemElementName = ItemChoiceType.OpeningDebitBalance;
            }
            else if (account.OpeningCreditBalance.HasValue)
            {
                account.Item = account.OpeningCreditBalance.Value;
                account.ItemSpecified = true;
                account.ItemElementName = ItemChoiceType.OpeningCreditBalance;
            }

            // Closing balances follow the same rule into Item1.
            if (account.ClosingDebitBalance.HasValue && (!account.ClosingCreditBalance.HasValue || account.ClosingCreditBalance.Value == 0))
            {
                account.Item1 = account.ClosingDebitBalance.Value;
                account.Item1Specified = true;
                account.Item1ElementName = Item1ChoiceType.ClosingDebitBalance;
            }
            else if (account.ClosingCreditBalance.HasValue)
            {
                account.Item1 = account.ClosingCreditBalance.Value;
                account.Item1Specified = true;
                account.Item1ElementName = Item1ChoiceType.ClosingCreditBalance;
            }
        }
    }
}

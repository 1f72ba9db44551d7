/*
 * Builds the supplier master-file section of an audit file from a spreadsheet, warning about child
 * rows that cannot be linked to a supplier. ProcessAuditFile resets four shared static flags,
 * reads the workbook named after this class and stores the suppliers, then turns any flag that was
 * raised into a warning. Read exports one supplier table and four child tables (addresses,
 * contacts, tax registrations, bank accounts) from the same rows. It left-joins each child table
 * to the suppliers on SupplierID plus AccountID, completes each supplier, and records whether
 * child rows with data were left unattached. The flags are static, so every instance and call
 * shares them.
 */
using SAF_T.Core;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAF_T.Infrastructure.Implementations
{
    using SAF_T.DataModel;
    using SAF_T.DataModel.ViewModels;
    using SAF_T.Infrastructure.Extensions;
    using SAF_T.Infrastructure.Interfaces;
    using System.IO;

    class Suppliers : IProcessor
    {
        private const byte primaryKeyColumnIndex = 33;
        /// <summary>
        /// Last column of every child-table export; each child range starts at its own column and
        /// ends here.
        /// </summary>
        private const byte AccountIdColumnIndex = 35;
        /// <summary>
        /// Merged into each child table's mappings so that every child row also gets a ParentID and
        /// an AccountID, which the join below uses to find its supplier.
        /// </summary>
        private static readonly Dictionary<string, string> primaryKeyMapping = new Dictionary<string, string>()
        {
            {nameof(AuditFileMasterFilesSupplier.SupplierID), nameof(AddressStructure.ParentID) },
            { nameof(AuditFileMasterFilesSupplier.AccountID), nameof(AddressStructure.AccountID) },
        };

        /// <summary>
        /// Set by Read and consumed by AddMissingLinksMessages; each stays false unless Read finds
        /// an unlinked row with data of its kind.
        /// </summary>
        private static bool _addressesWOSuppliers = false;
        private static bool _contactsWOSuppliers = false;
        private static bool _taxRegsWOSuppliers = false;
        private static bool _bankAccountsWOSuppliers = false;

        private static void ClearWarnings()
        {
            _addressesWOSuppliers = false;
            _contactsWOSuppliers = false;
            _taxRegsWOSuppliers = false;
            _bankAccountsWOSuppliers = false;
        }

        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                // Must run before reading, because the static flags keep their values from the
                // previous call otherwise.
                ClearWarnings();
                // Records the class name ("Suppliers") as the file currently being processed.
                Core.Validations.InvalidEnumValues.CurrentFileProcessed = this.GetType().Name;
                // When the node is skipped, suppliers become an empty array and nothing is read,
                // so the cleared flags produce no warnings.
                if (Helper.ShouldSkipNode(GetType().Name, HeaderInfo.HeaderComment))
                    File.MasterFiles.Suppliers = new List<AuditFileMasterFilesSupplier>().ToArray();
                else
                {
                    // The input path is the folder, the class name and the Excel extension, for
                    // example "Suppliers" plus ".xlsx" in PathToInputFiles.
                    var readResult = ComplexTypeReader.Read<AuditFileMasterFilesSupplier>(Path.Combine(HeaderInfo.PathToInputFiles, this.GetType().Name + HeaderInfo.ExcelType));
                    File.MasterFiles.Suppliers = readResult.ToArray();
                }
                // Runs after the read so that it sees the flags set during it.
                AddMissingLinksMessages(HeaderInfo);
            }
            catch (Exception ex)
            {
                // Failures are logged rather than rethrown, so Suppliers may be left unassigned
                // when the read fails.
                HeaderInfo.AddErrorMessage(ex, this.GetType());
            }
        }

        /// <summary>
        /// Returns an empty list when lastRowIndex is 1 or less; in that case no flag is touched.
        /// </summary>
        public static IEnumerable<AuditFileMasterFilesSupplier> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            List<AuditFileMasterFilesSupplier> result = new List<AuditFileMasterFilesSupplier>();

            if (lastRowIndex > 1)
            {
                // Suppliers come from the given range, while each child table uses fixed start
                // columns and the same rows.
                var suppliersParentTable = worksheet.ExportData<AuditFileMasterFilesSupplier>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, AuditFileMasterFilesSupplier.Mappings);
                var suppliersAddressesTable = worksheet.ExportData<AddressStructure>(firstRowIndex, 3, lastRowIndex, AccountIdColumnIndex, AddressStructure.Mappings.Concat(primaryKeyMapping).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
                var suppliersContactsTable = worksheet.ExportData<ContactInformationStructure>(firstRowIndex, 12, lastRowIndex, AccountIdColumnIndex, ContactInformationStructure.Mappings.Concat(primaryKeyMapping).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
                var suppliersTaxRegistrationsTable = worksheet.ExportData<TaxIDStructure>(firstRowIndex, 24, lastRowIndex, AccountIdColumnIndex, TaxIDStructure.Mappings.Concat(primaryKeyMapping).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
                var suppliersBankAccountsTable = worksheet.ExportData<BankAccountStructure>(firstRowIndex, 29, lastRowIndex, AccountIdColumnIndex, BankAccountStructure.Mappings.Concat(primaryKeyMapping).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
                // Deduplication happens before the join, so later duplicates never reach a result.
                suppliersParentTable.RemoveDuplicatesWithSecondaryKey();
                suppliersBankAccountsTable.ForEach(bankAccount => bankAccount.FixChoices());
                // Each group join with DefaultIfEmpty acts as a left outer join. A supplier with
                // no matching child group still appears, and it gets a null list for that kind.
                // The key is the string concatenation, so SupplierID "S1" with AccountID "401"
                // matches the group key "S1401".
                var aggregate = from supp in suppliersParentTable
                                join addrs in suppliersAddressesTable.GroupByParentIDAndAccountId()
                                    on supp.SupplierID + supp.AccountID equals addrs.Key into groupedAddresses
                                from gaddrs in groupedAddresses.DefaultIfEmpty()
                                join ctacts in suppliersContactsTable.GroupByParentIDAndAccountId()
                                    on supp.SupplierID + supp.AccountID equals ctacts.Key into groupedContacts
                                from gctacts in groupedContacts.DefaultIfEmpty()
                                join taxregs in suppliersTaxRegistrationsTable.GroupByParentIDAndAccountId()
                                    on supp.SupplierID + supp.AccountID equals taxregs.Key into groupedTaxRegs
                                from gtaxregs in groupedTaxRegs.DefaultIfEmpty()
                                join accs in suppliersBankAccountsTable.GroupByParentIDAndAccountId()
                                    on supp.SupplierID + supp.AccountID equals accs.Key into groupedAccounts
                                from gaccs in groupedAccounts.DefaultIfEmpty()
                                select CompleteSupplier(supp,
                                        gaddrs?.ToList(),
                                        gctacts?.ToList(),
                                        gtaxregs?.ToList(),
                                        gaccs?.ToList()
                                    );
                // The query is deferred. Each Except below enumerates aggregate again, which
                // reruns the joins and CompleteSupplier on the same supplier objects.
                result.AddRange(aggregate.ToList());
                // Address rows with data that are not found among the addresses attached to any
                // supplier raise the flag; rows without data are ignored. The three assignments
                // below follow the same pattern.
                _addressesWOSuppliers = suppliersAddressesTable
                    .Where(a => a.HasData())
                    .Except(aggregate
                        .Where(r => r.CompanyStructure?.Address != null)
                        .SelectMany(r => r.CompanyStructure.Address)
                    ).Any();
                _contactsWOSuppliers = suppliersContactsTable
                    .Where(c => c.HasData())
                    .Except(aggregate
                       .Where(r => r.CompanyStructure?.Contact != null)
                       .SelectMany(r => r.CompanyStructure.Contact)
                    ).Any();
                _taxRegsWOSuppliers = suppliersTaxRegistrationsTable
                    .Where(t => t.HasData())
                    .Except(aggregate
                        .Where(r => r.CompanyStructure?.TaxRegistration != null)
                        .SelectMany(r => r.CompanyStructure.TaxRegistration)
                    ).Any();
                _bankAccountsWOSuppliers = suppliersBankAccountsTable
                    .Where(b => b.HasData())
                    .Except(aggregate
                        .Where(r => r.CompanyStructure?.BankAccount != null)
                        .SelectMany(r => r.CompanyStructure.BankAccount)
                    ).Any();
            }

            return result;
        }

        /// <summary>
        /// Sets the balance choices on every supplier, but creates and fills CompanyStructure only
        /// when at least one child list has a row with data. Null or data-less lists alone leave
        /// CompanyStructure as it was.
        /// </summary>
        private static AuditFileMasterFilesSupplier CompleteSupplier(AuditFileMasterFilesSupplier supplier,
                                                                List<AddressStructure> addresses,
                                                                List<ContactInformationStructure> contacts,
                                                                List<TaxIDStructure> taxRegistrations,
                                                                List<BankAccountStructure> bankAccounts)
        {
            FixSupplierChoices(supplier);
            if ((addresses != null &&
                    addresses.Any(addr => addr.HasData())
                ) ||
                (contacts != null &&
                    contacts.Any(c => c.HasData())
                ) ||
                (taxRegistrations != null &&
                    taxRegistrations.Any(t => t.HasData())
                ) ||
                    (bankAccounts != null &&
                        bankAccounts.Any(b => b.HasData()
                    )
                )
            )
            {
                // An existing CompanyStructure is kept and completed, not replaced.
                supplier.CompanyStructure ??= new CompanyStructure();

                supplier.CompanyStructure.Complete(addresses, contacts, taxRegistrations, bankAccounts);
            }

            return supplier;
        }

        /// <summary>
        /// Fills the two XML choice slots from the separate opening and closing balance properties.
        /// If both values of a pair are null, that slot and its Specified flag are left unchanged.
        /// </summary>
        private static void FixSupplierChoices(AuditFileMasterFilesSupplier supplier)
        {
            // Debit wins only when the credit is null or exactly zero. Debit 100 with credit 0
            // gives Item 100 as OpeningDebitBalance, while debit 100 with credit 50 falls through
            // and picks credit 50.
            if (supplier.OpeningDebitBalance != null && (supplier.OpeningCreditBalance == null || supplier.OpeningCreditBalance.Value == 0M))
            {
                supplier.Item = supplier.OpeningDebitBalance.Value;
                supplier.ItemSpecified = true;
                supplier.ItemElementName = ItemChoiceType2.OpeningDebitBalance;
            }
            else if (supplier.OpeningCreditBalance != null)
            {
                supplier.Item = supplier.OpeningCreditBalance.Value;
                supplier.ItemSpecified = true;
                supplier.ItemElementName = ItemChoiceType2.OpeningCreditBalance;
            }

            // Closing balances follow the same rule as opening balances, but fill Item1.
            if (supplier.ClosingDebitBalance != null && (supplier.ClosingCreditBalance == null || supplier.ClosingCreditBalance.Value == 0M))
            {
                supplier.Item1 = supplier.ClosingDebitBalance.Value;
                supplier.Item1Specified = true;
                supplier.Item1ElementName = Item1ChoiceType2.ClosingDebitBalance;
            }
            else if (supplier.ClosingCreditBalance != null)
            {
                supplier.Item1 = supplier.ClosingCreditBalance.Value;
                supplier.Item1Specified = true;
                supplier.Item1ElementName = Item1ChoiceType2.ClosingCreditBalance;
            }

        }

        /// <summary>
        /// Adds one warning for each raised flag, up to four, so it must be called after Read has
        /// run in the same call.
        /// </summary>
        private void AddMissingLinksMessages(XMLHeaderVM HeaderInfo)
        {
            if (_addressesWOSuppliers)
                HeaderInfo.AddStatusMessage("Exista intrari de tip Address care nu sunt legate de un Supplier prin coloana de legatura SupplierID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, this.GetType());
            if (_contactsWOSuppliers)
                HeaderInfo.AddStatusMessage("Exista intrari de tip Contact care nu sunt legate de un Supplier prin coloana de legatura SupplierID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, this.GetType());
            if (_taxRegsWOSuppliers)
                HeaderInfo.AddStatusMessage("Exista intrari de tip TaxRegistration care nu sunt legate de un Supplier prin coloana de legatura SupplierID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, this.GetType());
            if (_bankAccountsWOSuppliers)
                HeaderInfo.AddStatusMessage("Exista intrari de tip BankAccount care nu sunt legate de un Supplier prin coloana de legatura SupplierID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, this.GetType());

        }
    }
}

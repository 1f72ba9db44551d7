/*
 * Loads the customer master-file records from a spreadsheet into the audit file and warns about
 * address, contact, tax-registration and bank-account rows that match no customer.
 * ProcessAuditFile resets four static warning flags, either sets an empty customer array when the
 * node is to be skipped or reads the Customers workbook, and then turns the flags into warnings.
 * The static Read method builds each customer from one worksheet by reading the same rows several
 * times with different column windows and left-joining the child rows onto the customers. Read is
 * the only shown code that sets the flags, and AddMissingLinksMessages only reads them, so the
 * warnings report whatever the last Read computed after ClearWarnings.
 */
using SAF_T.Core;
using SAF_T.Core.Validations;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.Infrastructure.Extensions;
using SAF_T.Infrastructure.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SAF_T.Infrastructure.Implementations
{
    internal class Customers : IProcessor
    {
        private const byte primaryKeyColumnIndex = 33;
        /// <summary>
        /// Last column of every child range read in Read; the ranges start at columns 3, 12, 24 and
        /// 29 and all run through this column so each child row also carries the CustomerID and
        /// AccountID key columns.
        /// </summary>
        private const byte AccountIdColumnIndex = 35;
        /// <summary>
        /// Static, so the flags are shared by every Customers instance; they stay false unless Read
        /// finds unmatched child rows.
        /// </summary>
        private static bool _addressesWOCustomers;
        private static bool _contactsWOCustomers;
        private static bool _taxRegsWOCustomers;
        private static bool _bankAccountsWOCustomers;
        /// <summary>
        /// Merged into each child type's own Mappings so the CustomerID column fills the child's
        /// ParentID and AccountID fills AccountID; if a child's Mappings already held either key,
        /// ToDictionary would throw on the duplicate.
        /// </summary>
        private static readonly Dictionary<string, string> primaryKeyMapping =
            new Dictionary<string, string>
            {
                {"CustomerID", "ParentID"},
                {"AccountID", "AccountID"}
            };
        /// <summary>
        /// Run first so warnings from an earlier file cannot carry over into this one.
        /// </summary>
        private void ClearWarnings()
        {
            _addressesWOCustomers = false;
            _contactsWOCustomers = false;
            _taxRegsWOCustomers = false;
            _bankAccountsWOCustomers = false;
        }

        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                ClearWarnings();
                InvalidEnumValues.CurrentFileProcessed = nameof(Customers);
                if (Helper.ShouldSkipNode(this.GetType().Name, HeaderInfo.HeaderComment))
                {
                    // A skipped node still gets an empty array rather than null.
                    File.MasterFiles.Customers = new List<AuditFileMasterFilesCustomer>().ToArray();
                    return;
                }

                // The input path is PathToInputFiles joined with "Customers" followed by the
                // ExcelType suffix.
                var customersFromXlsx = ComplexTypeReader.Read<AuditFileMasterFilesCustomer>(Path.Combine(HeaderInfo.PathToInputFiles, nameof(Customers) + HeaderInfo.ExcelType));
                File.MasterFiles.Customers = customersFromXlsx.ToArray();
                // Must run after the read, because the flags it checks are set while the worksheet
                // is read.
                AddMissingLinksMessages(HeaderInfo);
            }
            catch (Exception ex)
            {
                // Any failure becomes an error message instead of stopping the run; if it happens
                // before the assignment, Customers is left as it was.
                HeaderInfo.AddErrorMessage(ex, this.GetType());
            }
        }

        /// <summary>
        /// Returns one completed customer per joined row; an empty list comes back when
        /// lastRowIndex is 1 or less, meaning at most one row, and then the flags stay as they
        /// were.
        /// </summary>
        public static IEnumerable<AuditFileMasterFilesCustomer> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var result = new List<AuditFileMasterFilesCustomer>();
            if (lastRowIndex > 1)
            {
                var customersFromXlsx =
                    worksheet.ExportData<AuditFileMasterFilesCustomer>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex,
                        AuditFileMasterFilesCustomer.Mappings);

                // Addresses come from columns 3 through 35 of the same rows as the customers, so
                // one spreadsheet row can describe a customer and one of its children at once.
                var addressesFromXlsx =
                    worksheet.ExportData<AddressStructure>(firstRowIndex,
                                                           3,
                                                           lastRowIndex,
                                                           AccountIdColumnIndex,
                                                           AddressStructure.Mappings.Concat(primaryKeyMapping).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
                var contactsFromXlsx =
                    worksheet.ExportData<ContactInformationStructure>(firstRowIndex,
                                                                      12,
                                                                      lastRowIndex,
                                                                      AccountIdColumnIndex,
                                                                      ContactInformationStructure.Mappings.Concat(primaryKeyMapping).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
                var taxRegistrationsFromXlsx =
                    worksheet.ExportData<TaxIDStructure>(firstRowIndex,
                                                        24,
                                                        lastRowIndex,
                                                        AccountIdColumnIndex,
                                                        TaxIDStructure.Mappings.Concat(primaryKeyMapping).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
                var bankAccountsFromXlsx =
                    worksheet.ExportData<BankAccountStructure>(firstRowIndex,
                                                               29,
                                                               lastRowIndex,
                                                               AccountIdColumnIndex,
                                                               BankAccountStructure.Mappings.Concat(primaryKeyMapping).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));

                // Duplicates are dropped before the joins so a repeated customer row does not get
                // the same children attached twice.
                customersFromXlsx.RemoveDuplicatesWithSecondaryKey();

                bankAccountsFromXlsx
                .ForEach(bankAccount =>
                {
                    // Bank accounts have their choice fields settled before being attached to
                    // customers.
                    bankAccount.FixChoices();
                });

                // Four left joins in a row, each keyed by CustomerID and AccountID concatenated,
                // for example "C1" and "401" give "C1401", which is compared with the group key of
                // the child rows. DefaultIfEmpty keeps customers with no matching group and pairs
                // them with null. Each GroupJoin wraps the previous tuple, so the customer sits
                // one level deeper after every step, which is why the chains of a grow. If several
                // groups share a key, SelectMany yields the customer once per combination.
                var customersCollection = customersFromXlsx
                    .GroupJoin(addressesFromXlsx.GroupByParentIDAndAccountId(),
                               cust => cust.CustomerID + cust.AccountID,
                               addrs => addrs.Key,
                               (cust, groupedAddresses) => (cust, groupedAddresses))
                        .SelectMany(a => a.groupedAddresses.DefaultIfEmpty(), (a, gaddrs) => (a.cust, gaddrs))
                    .GroupJoin(contactsFromXlsx.GroupByParentIDAndAccountId(),
                               a => a.cust.CustomerID + a.cust.AccountID,
                               ctacts => ctacts.Key,
                               (a, groupedContacts) => (a, groupedContacts))
                        .SelectMany(a => a.groupedContacts.DefaultIfEmpty(), (a, gctacts) => (a, gctacts))
                    .GroupJoin(taxRegistrationsFromXlsx.GroupByParentIDAndAccountId(),
                               a => a.a.a.cust.CustomerID + a.a.a.cust.AccountID,
                               taxregs => taxregs.Key,
                               (a, groupedTaxRegs) => (a, groupedTaxRegs))
                        .SelectMany(a => a.groupedTaxRegs.DefaultIfEmpty(), (a, gtaxregs) => (a, gtaxregs))
                    .GroupJoin(bankAccountsFromXlsx.GroupByParentIDAndAccountId(),
                               a => a.a.a.a.a.cust.CustomerID + a.a.a.a.a.cust.AccountID,
                               accs => accs.Key,
                               (a, groupedAccounts) => (a, groupedAccounts))
                        .SelectMany(a => a.groupedAccounts.DefaultIfEmpty(), (a, gaccs) => (cust: a.a.a.a.a.a.cust,
                                                                                      a.a.a.a.a.a.gaddrs?.ToList(),
                                                                                      a.a.a.a.gctacts?.ToList(),
                                                                                      a.a.gtaxregs?.ToList(),
                                                                                      gaccs?.ToList()))
                        .Select(a => CompleteCustomer(a.cust, a.Item2, a.Item3, a.Item4, a.Item5));

                result.AddRange(customersCollection.ToList());

                // A child row with data that is not among the children now attached to any
                // customer, by the Except equality of its type, sets the flag; rows without data
                // never count.
                _addressesWOCustomers = addressesFromXlsx.Where(a => a.HasData())
                    .Except(customersCollection.Where(r => r.CompanyStructure?.Address != null).SelectMany(r => r.CompanyStructure.Address))
                    .Any();

                _contactsWOCustomers = contactsFromXlsx.Where(c => c.HasData())
                    .Except(customersCollection.Where(r => r.CompanyStructure?.Contact != null).SelectMany(r => r.CompanyStructure.Contact))
                    .Any();

                _taxRegsWOCustomers = taxRegistrationsFromXlsx.Where(t => t.HasData())
                    .Except(customersCollection.Where(r => r.CompanyStructure?.TaxRegistration != null).SelectMany(r => r.CompanyStructure.TaxRegistration))
                    .Any();

                _bankAccountsWOCustomers = bankAccountsFromXlsx.Where(b => b.HasData())
                    .Except(customersCollection.Where(r => r.CompanyStructure?.BankAccount != null).SelectMany(r => r.CompanyStructure.BankAccount))
                    .Any();
            }

            return result;
        }

        /// <summary>
        /// Fills the customer's balance choices and, when any child has data, its CompanyStructure;
        /// null lists mean the join found no group.
        /// </summary>
        private static AuditFileMasterFilesCustomer CompleteCustomer(AuditFileMasterFilesCustomer customer,
                                                                 List<AddressStructure> addresses,
                                                                 List<ContactInformationStructure> contacts,
                                                                 List<TaxIDStructure> taxRegistrations,
                                                                 List<BankAccountStructure> bankAccounts)
        {
            // Runs for every customer, including those with no children.
            FixCustomerChoices(customer);

            // A CompanyStructure is created only when at least one child row has data, so
            // customers whose matched rows are all empty keep it as it was.
            if ((addresses != null && addresses.Any(addr => addr.HasData())) ||
                contacts != null && contacts.Any(c => c.HasData()) ||
                taxRegistrations != null && taxRegistrations.Any(t => t.HasData()) ||
                bankAccounts != null && bankAccounts.Any(b => b.HasData()))
            {
                // An existing CompanyStructure is kept and completed rather than replaced.
                customer.CompanyStructure ??= new CompanyStructure();
                customer.CompanyStructure.Complete(addresses, contacts, taxRegistrations, bankAccounts);
            }

            return customer;
        }

        /// <summary>
        /// Only one of debit and credit can be written for each of the opening and closing
        /// balances; debit wins when credit is missing or zero, otherwise credit is used whenever
        /// it has a value. For example, debit 100 with credit 0 gives OpeningDebitBalance 100,
        /// while debit 100 with credit 50 gives OpeningCreditBalance 50.
        /// </summary>
        private static void FixCustomerChoices(AuditFileMasterFilesCustomer customer)
        {
            if (customer.OpeningDebitBalance.HasValue &&
                (!customer.OpeningCreditBalance.HasValue ||
                 customer.OpeningCreditBalance.Value == decimal.Zero))
            {
                customer.Item = customer.OpeningDebitBalance.Value;
                customer.ItemSpecified = true;
                customer.ItemElementName = ItemChoiceType1.OpeningDebitBalance;
            }
            else if (customer.OpeningCreditBalance.HasValue)
            {
                customer.Item = customer.OpeningCreditBalance.Value;
                customer.ItemSpecified = true;
                customer.ItemElementName = ItemChoiceType1.OpeningCreditBalance;
            }

            // Same rule as the opening balances, applied to Item1 for the closing balances.
            if (customer.ClosingDebitBalance.HasValue &&
                (!customer.ClosingCreditBalance.HasValue ||
                 customer.ClosingCreditBalance.Value == decimal.Zero))
            {
                customer.Item1 = customer.ClosingDebitBalance.Value;
                customer.Item1Specified = true;
                customer.Item1ElementName = Item1ChoiceType1.ClosingDebitBalance;
            }
            else if (customer.ClosingCreditBalance.HasValue)
            {
                customer.Item1 = customer.ClosingCreditBalance.Value;
                customer.Item1Specified = true;
                customer.Item1ElementName = Item1ChoiceType1.ClosingCreditBalance;
            }
        }

        /// <summary>
        /// Adds one Warning status per flag that is set, with at most four messages, and none when
        /// Read found every child row attached.
        /// </summary>
        private void AddMissingLinksMessages(XMLHeaderVM HeaderInfo)
        {
            if (_addressesWOCustomers)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip Address care nu sunt legate de un Customer prin coloana de legatura CustomerID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, this.GetType());
            }

            if (_contactsWOCustomers)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip Contact care nu sunt legate de un Customer prin coloana de legatura CustomerID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, this.GetType());
            }

            if (_taxRegsWOCustomers)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip TaxRegistration care nu sunt legate de un Customer prin coloana de legatura CustomerID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, this.GetType());
            }

            if (_bankAccountsWOCustomers)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip BankAccount care nu sunt legate de un Customer prin coloana de legatura CustomerID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, this.GetType());
            }
        }
    }
}

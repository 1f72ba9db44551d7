/*
 * Builds the audit file's owner list from an Owners spreadsheet, attaching to each owner the
 * addresses, contacts, tax registrations and bank accounts read from column ranges of the same
 * rows and linked through the OwnerID column. ProcessAuditFile clears four static flags, reads the
 * sheet, then turns any raised flags into warnings. Read sets those flags when a child row holding
 * data could not be attached to any owner. Because the flags are static and shared, ClearWarnings
 * must run before reading, or flags left from an earlier file would produce false warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Syncfusion.XlsIO;
using SAF_T.Core.Extensions;
using DictionaryExtensions = SAF_T.Core.Extensions.DictionaryExtensions;
using SAF_T.Infrastructure.Extensions;
using SAF_T.Core;
using SAF_T.Core.Validations;
using SAF_T.Infrastructure.Interfaces;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;

namespace SAF_T.Infrastructure.Implementations
{
    class Owners : IProcessor
    {
        #region Private Constants

        /// <summary>
        /// Maps the sheet's OwnerID column onto each child structure's ParentID, so child rows can
        /// be grouped and joined to their owner.
        /// </summary>
        private static readonly KeyValuePair<string, string> primaryKeyMapping = new KeyValuePair<string, string>("OwnerID", "ParentID");
        /// <summary>
        /// Last column of every child export in Read; each child range stretches to this column so
        /// the OwnerID link is included.
        /// </summary>
        private const byte primaryKeyColumnIndex = 33;

        #endregion

        #region Private Fields

        /// <summary>
        /// Set by Read and read by AddMissingLinksMessages; being static, they keep their values
        /// between calls until ClearWarnings runs.
        /// </summary>
        private static bool _addressesWOOwners = false;
        private static bool _contactsWOOwners = false;
        private static bool _taxRegsWOOwners = false;
        private static bool _bankAccountsWOOwners = false;
        #endregion

        #region Private Methods

        private static void ClearWarnings()
        {
            _addressesWOOwners = false;
            _contactsWOOwners = false;
            _taxRegsWOOwners = false;
            _bankAccountsWOOwners = false;

        }

        #endregion

        #region IProcessorMembers

        /// <summary>
        /// An exception is recorded on HeaderInfo as an error rather than thrown to the caller.
        /// </summary>
        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                ClearWarnings();
                InvalidEnumValues.CurrentFileProcessed = "Owners";

                // When the header comment marks this node as skipped, Owners becomes an empty
                // array, not null, and no reading or warnings happen.
                if (Helper.ShouldSkipNode(this.GetType().Name, HeaderInfo.HeaderComment, ""))
                {
                    File.MasterFiles.Owners = new List<AuditFileMasterFilesOwner>().ToArray();
                    return;
                }

                File.MasterFiles.Owners = ComplexTypeReader.Read<AuditFileMasterFilesOwner>(Path.Combine(HeaderInfo.PathToInputFiles, "Owners" + HeaderInfo.ExcelType), null).ToArray();

                // Must follow the read, because the warning flags are only set while the sheet is
                // read.
                AddMissingLinksMessages(HeaderInfo);
            }
            catch (Exception e)
            {
                HeaderInfo.AddErrorMessage(e, GetType());
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// If lastRowIndex is 1 or less, this returns an empty list and leaves the flags unchanged.
        /// </summary>
        public static IEnumerable<AuditFileMasterFilesOwner> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var result = new List<AuditFileMasterFilesOwner>();

            if (lastRowIndex > 1)
            {
                var owners = worksheet.ExportData<AuditFileMasterFilesOwner>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, AuditFileMasterFilesOwner.Mappings);
                // Child types start at columns 3, 12, 24 and 29 and all end at column 33, so each
                // row is exported once per child type.
                var addresses = worksheet.ExportData<AddressStructure>(firstRowIndex, 3, lastRowIndex, primaryKeyColumnIndex, AddressStructure.Mappings.Concat(primaryKeyMapping));
                var contacts = worksheet.ExportData<ContactInformationStructure>(firstRowIndex, 12, lastRowIndex, primaryKeyColumnIndex, ContactInformationStructure.Mappings.Concat(primaryKeyMapping));
                var taxRegs = worksheet.ExportData<TaxIDStructure>(firstRowIndex, 24, lastRowIndex, primaryKeyColumnIndex, TaxIDStructure.Mappings.Concat(primaryKeyMapping));
                var bankAccounts = worksheet.ExportData<BankAccountStructure>(firstRowIndex, 29, lastRowIndex, primaryKeyColumnIndex, BankAccountStructure.Mappings.Concat(primaryKeyMapping));
                owners.RemoveDuplicates();
                bankAccounts.ForEach(bankAccount => bankAccount.FixChoices());

                // Each group join followed by DefaultIfEmpty is a left outer join. An owner with
                // no matching group receives null for that child type, which CompleteOwner
                // accepts. A child row whose ParentID matches no OwnerID is attached to no owner.
                var completeOwners = (from own in owners
                                      join addrs in addresses.GroupByParentID() on own.OwnerID equals addrs.Key into groupedAddresses
                                      from gaddrs in groupedAddresses.DefaultIfEmpty()
                                      join ctacts in contacts.GroupByParentID() on own.OwnerID equals ctacts.Key into groupedContacts
                                      from gctacts in groupedContacts.DefaultIfEmpty()
                                      join taxregs in taxRegs.GroupByParentID() on own.OwnerID equals taxregs.Key into groupedTaxRegs
                                      from gtaxregs in groupedTaxRegs.DefaultIfEmpty()
                                      join accs in bankAccounts.GroupByParentID() on own.OwnerID equals accs.Key into groupedAccounts
                                      from gaccs in groupedAccounts.DefaultIfEmpty()
                                      select CompleteOwner(own, gaddrs?.ToList(), gctacts?.ToList(), gtaxregs?.ToList(), gaccs?.ToList()));

                // The query is deferred: ToList runs it here, and each flag line below enumerates
                // it again, calling CompleteOwner once more.
                result.AddRange(completeOwners.ToList());

                // A flag is true when any child row with data is missing from the children
                // attached to owners. Example: an address row with ParentID "X", where no owner
                // has OwnerID "X", sets the address flag.
                _addressesWOOwners = addresses.Where(a => a.HasData()).Except(completeOwners.Where(r => r.CompanyStructure?.Address != null).SelectMany(r => r.CompanyStructure.Address)).Any();
                _contactsWOOwners = contacts.Where(c => c.HasData()).Except(completeOwners.Where(r => r.CompanyStructure?.Contact != null).SelectMany(r => r.CompanyStructure.Contact)).Any();
                _taxRegsWOOwners = taxRegs.Where(t => t.HasData()).Except(completeOwners.Where(r => r.CompanyStructure?.TaxRegistration != null).SelectMany(r => r.CompanyStructure.TaxRegistration)).Any();
                _bankAccountsWOOwners = bankAccounts.Where(b => b.HasData()).Except(completeOwners.Where(r => r.CompanyStructure?.BankAccount != null).SelectMany(r => r.CompanyStructure.BankAccount)).Any();
                
            }

            return result;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so each list is null-checked on its own. Children are
        /// attached only when at least one list holds a row with data; otherwise CompanyStructure
        /// is left as it was, possibly null.
        /// </summary>
        private static AuditFileMasterFilesOwner CompleteOwner(AuditFileMasterFilesOwner owner, List<AddressStructure> addresses, List<ContactInformationStructure> contacts, List<TaxIDStructure> taxRegistrations, List<BankAccountStructure> bankAccounts)
        {
            if (addresses != null && addresses.Any(addr => addr.HasData()) || contacts != null && contacts.Any(c => c.HasData()) || taxRegistrations != null && taxRegistrations.Any(t => t.HasData()) || bankAccounts != null && bankAccounts.Any(b => b.HasData()))
            {
                // An existing CompanyStructure is reused, so the children are added to it rather
                // than replacing it.
                if (owner.CompanyStructure == null)
                {
                    owner.CompanyStructure = new CompanyStructure();
                }

                owner.CompanyStructure.Complete(addresses, contacts, taxRegistrations, bankAccounts);
            }

            return owner;
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Adds one Warning per raised flag. Each message says that rows of that type not linked to
        /// an owner through OwnerID will be left out of the generated XML.
        /// </summary>
        private void AddMissingLinksMessages(XMLHeaderVM HeaderInfo)
        {
            if (_addressesWOOwners == true)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip Address care nu sunt legate de un Owner prin coloana de legatura OwnerID! Aceste intrari nu vor fi prezente in XML-ul generat!",
                                           ErrorType.Warning, GetType());
            }

            if (_contactsWOOwners == true)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip Contact care nu sunt legate de un Owner prin coloana de legatura OwnerID! Aceste intrari nu vor fi prezente in XML-ul generat!",
                                           ErrorType.Warning, GetType());
            }

            if (_taxRegsWOOwners == true)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip TaxRegistration care nu sunt legate de un Owner prin coloana de legatura OwnerID! Aceste intrari nu vor fi prezente in XML-ul generat!",
                                           ErrorType.Warning, GetType());
            }

            if (_bankAccountsWOOwners == true)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip BankAccount care nu sunt legate de un Owner prin coloana de legatura OwnerID! Aceste intrari nu vor fi prezente in XML-ul generat!",
                                           ErrorType.Warning, GetType());
            }
        }

        #endregion
    }
}

/*
 * Reads the company header from a spreadsheet and stores it on the audit file's header.
 * ProcessAuditFile builds the input path from the header info and takes the first company read. It
 * records that company's registration number for logging, and it adds any exception to the
 * header's error messages instead of rethrowing it. Read exports company, address, contact, tax
 * and bank-account rows over the same row range. It links all of them under one shared ID and
 * attaches the child records to each company that remains.
 */
using SAF_T.Core.Mapping;
using System.IO;
using Syncfusion.XlsIO;
using SAF_T.Infrastructure.Interfaces;
using SAF_T.DataModel;
using System.Collections.Generic;
using SAF_T.Infrastructure.Extensions;
using System;
using System.Linq;
using SAF_T.Core;
using SAF_T.Core.Validations;

namespace SAF_T.Infrastructure.Implementations
{
    class CompanyHeaderStructure : IProcessor
    {
        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, Core.AuditFile File)
        {
            try
            {
                // This static value is set before the read starts, so InvalidEnumValues holds this
                // class name as the current file throughout the read.
                InvalidEnumValues.CurrentFileProcessed = nameof(CompanyHeaderStructure);

                // read company
                var companies = ComplexTypeReader.Read<Core.CompanyHeaderStructure>(Path.Combine(HeaderInfo.PathToInputFiles, nameof(CompanyHeaderStructure) + HeaderInfo.ExcelType), null);
                // Only the first company is kept, and Company stays null when nothing was read.
                File.Header.Company = companies.FirstOrDefault();
                try
                {
                    // The empty catch below swallows any failure of this logging assignment, so it
                    // never reaches the outer error handler.
                    if (File.Header.Company != null)
                        HeaderInfo.LogCompanyID = File.Header.Company.RegistrationNumber;
                }
                catch
                {

                }
            }
            catch (Exception ex)
            {
                // The error is recorded rather than thrown, so processing continues and Company
                // may be unset.
                HeaderInfo.AddErrorMessage(ex, GetType());
            }
        }

        public static IEnumerable<Core.CompanyHeaderStructure> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            List<Core.CompanyHeaderStructure> result = new();

            // если няма нито един клиент не четем.
            if (lastRowIndex <= 1)
            {
                // With lastRowIndex at 1 or below, the worksheet is treated as having no data
                // rows.
                return result;
            }

            // mapping 
            var companyMapping = Core.CompanyHeaderStructure.Mappings;
            var companies = worksheet.ExportData<Core.CompanyHeaderStructure>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, companyMapping);

            // Each child structure is read from a fixed starting column (3, 12, 24 or 29) of the
            // same rows, and its mapping selects its own fields.
            var addressMapping = Core.AddressStructure.Mappings;
            var addresses = worksheet.ExportData<AddressStructure>(firstRowIndex, 3, lastRowIndex, lastColumnIndex, addressMapping);

            var contactMapping = ContactInformationStructure.Mappings;
            var contactInfos = worksheet.ExportData<ContactInformationStructure>(firstRowIndex, 12, lastRowIndex, lastColumnIndex, contactMapping);

            var taxRegMapping = TaxIDStructure.Mappings;
            var taxRegistrations = worksheet.ExportData<TaxIDStructure>(firstRowIndex, 24, lastRowIndex, lastColumnIndex, taxRegMapping);

            var bankAccountsMapping = BankAccountStructure.Mappings;
            var bankAccounts = worksheet.ExportData<BankAccountStructure>(firstRowIndex, 29, lastRowIndex, lastColumnIndex, bankAccountsMapping);

            // Every company gets LineID "ID" and every child gets ParentID "ID", so each company
            // below matches every child row.
            SetSameIDToAllStructures(companies, addresses, contactInfos, taxRegistrations, bankAccounts);
            companies.RemoveDuplicates();
            bankAccounts.ForEach(bankAccount => bankAccount.FixChoices());
            foreach (var company in companies)
            {
                // Because of the shared ID, each company receives all address, contact, tax and
                // bank rows.
                result.Add(CompleteCompany(company,
                addresses.Where(a => a.ParentID == company.LineID).ToList(),
                contactInfos.Where(a => a.ParentID == company.LineID).ToList(),
                taxRegistrations.Where(a => a.ParentID == company.LineID).ToList(),
                bankAccounts.Where(a => a.ParentID == company.LineID).ToList()));
            }

            return result;
        }

        private static void SetSameIDToAllStructures(List<Core.CompanyHeaderStructure> companies, List<AddressStructure> addresses, List<ContactInformationStructure> contacts, List<TaxIDStructure> taxRegistrations, List<BankAccountStructure> bankAccounts)
        {
            companies.ForEach((c => c.LineID = "ID"));
            addresses.ForEach((a => a.ParentID = "ID"));
            contacts.ForEach((c => c.ParentID = "ID"));
            taxRegistrations.ForEach((t => t.ParentID = "ID"));
            bankAccounts.ForEach((b => b.ParentID = "ID"));
        }
        static Core.CompanyHeaderStructure CompleteCompany(Core.CompanyHeaderStructure company, List<AddressStructure> addresses, List<ContactInformationStructure> contacts, List<TaxIDStructure> taxRegistrations, List<BankAccountStructure> bankAccounts)
        {
            // Here && binds tighter than ||, so each null check covers only its own list;
            // taxRegistrations and bankAccounts are used without one.
            if (addresses != null && addresses.Any(addr => addr.HasData())
                              || contacts != null && contacts.Any(c => c.HasData())
                              || taxRegistrations.Any(t => t.HasData())
                              || bankAccounts.Any(b => b.HasData()))
                company.CompleteHeader(addresses, contacts, taxRegistrations, bankAccounts);
            
            // The company is returned unchanged unless at least one child record reports data.
            return company;
        }
    }
}

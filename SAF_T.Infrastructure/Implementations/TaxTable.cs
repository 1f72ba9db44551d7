/*
 * Builds the TaxTable master-file entries from an input workbook. The static Read exports entry
 * rows and detail rows from the same sheet range and deduplicates the entries. It then left-joins
 * the details whose ParentID matches an entry's LineID. Read records in a static flag whether any
 * detail carrying data matched no entry. ProcessAuditFile clears that flag before reading and
 * checks it afterwards to add a warning.
 */
using SAF_T.Core;
using SAF_T.Core.Extensions;
using SAF_T.Core.Mapping.Base;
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
    internal class TaxTable : IProcessor
    {
        /// <summary>
        /// Static, so it is shared across instances. It must be cleared before each read, or a
        /// result from an earlier file would raise a warning for the current one.
        /// </summary>
        private static bool _taxCodeDetailsWOTaxTable = false;
        /// <summary>
        /// This extra mapping is added to the detail mappings so that the value from the LineID
        /// column lands in ParentID, which the join matches against the entry's LineID.
        /// </summary>
        private static readonly KeyValuePair<string, string> primaryKeyMapping = new KeyValuePair<string, string>("LineID", "ParentID");
        private static void ClearWarnings()
        {
            _taxCodeDetailsWOTaxTable = false;
        }

        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                ClearWarnings();
                InvalidEnumValues.CurrentFileProcessed = "TaxTable";

                if (Helper.ShouldSkipNode(GetType().Name, HeaderInfo.HeaderComment, ""))
                {
                    // A skipped node still gets an empty array rather than null.
                    File.MasterFiles.TaxTable = new List<AuditFileMasterFilesTaxTableEntry>().ToArray();
                }
                else
                {
                    IEnumerable<AuditFileMasterFilesTaxTableEntry> result = ComplexTypeReader.Read<AuditFileMasterFilesTaxTableEntry>(
                        Path.Combine(HeaderInfo.PathToInputFiles, "TaxTable" + HeaderInfo.ExcelType));

                    File.MasterFiles.TaxTable = result.ToArray();

                    // This flag was set during the read above, so the check has to follow it.
                    if (_taxCodeDetailsWOTaxTable)
                    {
                        HeaderInfo.AddStatusMessage("Exista intrari de tip TaxCodeDetails care nu sunt legate de un TaxTableEntry prin coloana de legatura LineID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, GetType());
                    }
                }
            }
            catch (Exception exc)
            {
                HeaderInfo.AddErrorMessage(exc, GetType());
            }
        }
        public static IEnumerable<AuditFileMasterFilesTaxTableEntry> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            List<AuditFileMasterFilesTaxTableEntry> records = new List<AuditFileMasterFilesTaxTableEntry>();

            // With lastRowIndex of 1 or less nothing is exported and an empty list is returned.
            if (lastRowIndex > 1)
            {
                List<AuditFileMasterFilesTaxTableEntry> result = worksheet.ExportData<AuditFileMasterFilesTaxTableEntry>(
                    firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);

                // The detail export starts at column 3 whatever firstColumnIndex is.
                List<AuditFileMasterFilesTaxTableEntryTaxCodeDetails> taxCodeDetails = worksheet.ExportData<AuditFileMasterFilesTaxTableEntryTaxCodeDetails>(
                    firstRowIndex, 3, lastRowIndex, lastColumnIndex,
                    AuditFileMasterFilesTaxTableEntryTaxCodeDetails.Mappings.Concat(primaryKeyMapping));

                // Deduplicating before the join means removed entries never receive details.
                result.RemoveDuplicates();

                taxCodeDetails.ForEach(d =>
                {
                    d.Fix();
                });

                // A left join: an entry with no matching details gets a null group and keeps its
                // TaxCodeDetails unchanged. Entries sharing a LineID each receive the same
                // details.
                IEnumerable<AuditFileMasterFilesTaxTableEntry> taxTables = from taxTbl in result
                                                                           join taxTblDts in taxCodeDetails.GroupByParentID()
                                                                               on taxTbl.LineID equals taxTblDts.Key
                                                                               into groupedTaxTblDts
                                                                           from gtaxTblDts in groupedTaxTblDts.DefaultIfEmpty()
                                                                           select CompleteTaxTable(taxTbl, gtaxTblDts?.ToList());

                records.AddRange(taxTables.ToList());


                // CompleteTaxTable attaches the detail objects themselves, so Except finds the
                // unattached ones. Any detail left over that carries data sets the warning flag.
                _taxCodeDetailsWOTaxTable = taxCodeDetails.Where(td => td.HasData()).Except(taxTables.Where(r => r.TaxCodeDetails != null).SelectMany(r => r.TaxCodeDetails)).Any();
            }

            return records;
        }
        /// <summary>
        /// Only details with data are attached. If a group has none, TaxCodeDetails is not assigned
        /// at all.
        /// </summary>
        public static AuditFileMasterFilesTaxTableEntry CompleteTaxTable(AuditFileMasterFilesTaxTableEntry taxTable, List<AuditFileMasterFilesTaxTableEntryTaxCodeDetails> details)
        {
            if (details != null)
            {
                if (details.Any(d => d.HasData()))
                {
                    taxTable.TaxCodeDetails = details.Where(d => d.HasData()).ToArray();
                }
            }

            return taxTable;
        }
    }
}

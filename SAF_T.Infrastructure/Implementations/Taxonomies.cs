/*
 * Handles the Taxonomies master-file section. ProcessAuditFile sets that section to null and does
 * not read a file. The static Read exports taxonomies and their elements from the same worksheet
 * range. It deduplicates the taxonomies, then left-joins the element groups on matching ParentID.
 */
using SAF_T.Core;
using SAF_T.Core.Mapping.Base;
using SAF_T.Core.Validations;
using SAF_T.DataModel;
using SAF_T.Infrastructure.Extensions;
using SAF_T.Infrastructure.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAF_T.Infrastructure.Implementations
{
    internal class Taxonomies : IProcessor
    {
        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                InvalidEnumValues.CurrentFileProcessed = "Taxonomies";

                // Taxonomies is cleared here regardless of the header or input files.
                File.MasterFiles.Taxonomies = null;
            }
            catch (Exception exc)
            {
                HeaderInfo.AddErrorMessage(exc, GetType());
            }
        }
        public static IEnumerable<AuditFileMasterFilesTaxonomy> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            List<AuditFileMasterFilesTaxonomy> records = new List<AuditFileMasterFilesTaxonomy>();

            // With lastRowIndex of 1 or less, an empty list is returned.
            if (lastRowIndex > 1)
            {
                List<AuditFileMasterFilesTaxonomy> result = worksheet.ExportData<AuditFileMasterFilesTaxonomy>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);
                // Elements come from the same cell range as the taxonomies, so each row can yield
                // both a taxonomy and an element.
                List<AuditFileMasterFilesTaxonomyTaxonomyElement> taxRefs = worksheet.ExportData<AuditFileMasterFilesTaxonomyTaxonomyElement>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);

                result.RemoveDuplicates();

                // A taxonomy without a matching element group gets a null group, which
                // CompleteTaxonomy leaves as it is.
                IEnumerable<AuditFileMasterFilesTaxonomy> taxonomies = from tax in result
                                                            join taxRef in taxRefs.GroupByParentID()
                                                                on tax.ParentID equals taxRef.Key
                                                                into groupedTaxRef
                                                            from gtaxRef in groupedTaxRef.DefaultIfEmpty()
                                                            select CompleteTaxonomy(tax, gtaxRef?.ToList());

                records.AddRange(taxonomies.ToList());
            }

            return records;
        }
        /// <summary>
        /// Unlike CompleteTaxTable, this assigns the filtered array even when no element has data,
        /// giving an empty array rather than leaving the field untouched.
        /// </summary>
        private static AuditFileMasterFilesTaxonomy CompleteTaxonomy(AuditFileMasterFilesTaxonomy taxonomy, List<AuditFileMasterFilesTaxonomyTaxonomyElement> taxReferences)
        {
            if (taxReferences != null)
            {
                taxonomy.TaxonomyElement =
                    taxReferences.Where(t => t.HasData())
                    .ToArray();
            }

            return taxonomy;
        }
    }
}

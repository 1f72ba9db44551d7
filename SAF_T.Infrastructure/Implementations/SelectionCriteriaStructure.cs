using SAF_T.Core.Validations;
using SAF_T.DataModel;
using SAF_T.Infrastructure.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SAF_T.Infrastructure.Implementations
{
    /// <summary>
    /// Fills Header.SelectionCriteria from the first row of the SelectionCriteriaStructure sheet.
    /// Like CompanyHeaderStructure, it needs the header that AauditFileData creates.
    /// </summary>
    internal class SelectionCriteriaStructure : IProcessor
    {
        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, Core.AuditFile File)
        {
            try
            {
                InvalidEnumValues.CurrentFileProcessed = nameof(SelectionCriteriaStructure);

                var criteria = ComplexTypeReader.Read<Core.SelectionCriteriaStructure>(Path.Combine(HeaderInfo.PathToInputFiles, nameof(SelectionCriteriaStructure) + HeaderInfo.ExcelType));
                // Only the first row is used; null when the sheet has no data row.
                File.Header.SelectionCriteria = criteria.FirstOrDefault();
            }
            catch (Exception ex)
            {
                HeaderInfo.AddErrorMessage(ex, GetType());
            }
        }

        public static IEnumerable<Core.SelectionCriteriaStructure> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var result = new List<Core.SelectionCriteriaStructure>();

            if (lastRowIndex > 1)
            {
                var criteria = worksheet.ExportData<Core.SelectionCriteriaStructure>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, Core.SelectionCriteriaStructure.Mappings);
                criteria.ForEach(c =>
                {
                    // The dates or periods become the Items choice, and the OtherCriteria column
                    // read into its proxy becomes the element.
                    c.FixChoices();
                    if (!string.IsNullOrEmpty(c.OtherCriteriaProxy))
                        c.OtherCriteria = new[] { c.OtherCriteriaProxy };
                });
                result.AddRange(criteria);
            }

            return result;
        }
    }
}

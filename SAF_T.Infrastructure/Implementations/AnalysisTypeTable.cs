/*
 * Loads the analysis type entries into File.MasterFiles from the AnalysisTypeTable workbook,
 * unless Helper.ShouldSkipNode, given this class's name and HeaderComment, says to skip them. When
 * skipped, the table gets an empty array. Exceptions are passed to HeaderInfo.AddErrorMessage
 * instead of propagating. The static Read exports a worksheet range and drops rows whose HasData
 * is false.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SAF_T.Core;
using SAF_T.Core.Validations;
using SAF_T.DataModel;
using SAF_T.Infrastructure.Interfaces;
using Syncfusion.XlsIO;

#endregion

namespace SAF_T.Infrastructure.Implementations
{
    internal class AnalysisTypeTable : IProcessor
    {
        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File) {
            try {
                InvalidEnumValues.CurrentFileProcessed = "AnalysisTypeTable";
                if (!Helper.ShouldSkipNode(GetType().Name, HeaderInfo.HeaderComment)) {
                    var records =
                        ComplexTypeReader.Read<AuditFileMasterFilesAnalysisTypeTableEntry>(
                            Path.Combine(HeaderInfo.PathToInputFiles,
                                $"{nameof(AnalysisTypeTable)}{HeaderInfo.ExcelType}"));
                    // The array replaces whatever the table held before.
                    File.MasterFiles.AnalysisTypeTable = records.ToArray();
                }
                else
                    File.MasterFiles.AnalysisTypeTable = new List<AuditFileMasterFilesAnalysisTypeTableEntry>().ToArray();
            }
            catch (Exception ex) {
                HeaderInfo.AddErrorMessage(ex, GetType());
            }
        }

        public static IEnumerable<AuditFileMasterFilesAnalysisTypeTableEntry> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var items = new List<AuditFileMasterFilesAnalysisTypeTableEntry>();
            // A lastRowIndex of 1 or less gives an empty list without touching the worksheet.
            if (lastRowIndex > 1)
            {
                var values = worksheet.ExportData<AuditFileMasterFilesAnalysisTypeTableEntry>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);
                // Only rows for which HasData returns true are kept.
                items.AddRange(values.Where(m => m.HasData()));
            }
            return items;
        }
    }
}

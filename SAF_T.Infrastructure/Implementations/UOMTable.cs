/*
 * Fills the UOMTable master-file section. If the header marks the node as skipped, the section
 * becomes an empty array. Otherwise the rows read from the UOMTable input file are exported as
 * entries, without deduplication or child records. Any exception is reported through the header's
 * error messages.
 */
using SAF_T.Core;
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
    internal class UOMTable : IProcessor
    {
        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                InvalidEnumValues.CurrentFileProcessed = "UOMTable";

                if (Helper.ShouldSkipNode(GetType().Name, HeaderInfo.HeaderComment, ""))
                {
                    File.MasterFiles.UOMTable = new List<AuditFileMasterFilesUOMTableEntry>().ToArray();
                }
                else
                {
                    IEnumerable<AuditFileMasterFilesUOMTableEntry> result = ComplexTypeReader.Read<AuditFileMasterFilesUOMTableEntry>(
                        Path.Combine(HeaderInfo.PathToInputFiles, "UOMTable" + HeaderInfo.ExcelType));

                    File.MasterFiles.UOMTable = result.ToArray();
                }
            }
            catch (Exception exc)
            {
                HeaderInfo.AddErrorMessage(exc, GetType());
            }
        }

        public static IEnumerable<AuditFileMasterFilesUOMTableEntry> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            List<AuditFileMasterFilesUOMTableEntry> records = new List<AuditFileMasterFilesUOMTableEntry>();

            // With lastRowIndex of 1 or less, nothing is exported and an empty list is returned.
            if (lastRowIndex > 1)
            {
                List<AuditFileMasterFilesUOMTableEntry> result = worksheet.ExportData<AuditFileMasterFilesUOMTableEntry>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);
                records.AddRange(result.ToList());
            }

            return records;
        }
    }
}

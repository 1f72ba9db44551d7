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
    internal class MovementTypeTable : IProcessor
    {
        public MovementTypeTable()
        {
        }

        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                InvalidEnumValues.CurrentFileProcessed = "MovementTypeTable";

                if (Helper.ShouldSkipNode(this.GetType().Name, HeaderInfo.HeaderComment, ""))
                {
                    File.MasterFiles.MovementTypeTable = new List<AuditFileMasterFilesMovementTypeTableEntry>().ToArray();

                    return;
                }

                var fileName = Path.Combine(HeaderInfo.PathToInputFiles, "MovementTypeTable" + HeaderInfo.ExcelType);

                IEnumerable<AuditFileMasterFilesMovementTypeTableEntry> result =
                    ComplexTypeReader.Read<AuditFileMasterFilesMovementTypeTableEntry>(fileName, null);

                File.MasterFiles.MovementTypeTable = result.ToArray();
            }
            catch (Exception ex)
            {
                HeaderInfo.AddErrorMessage(ex, this.GetType());
            }
        }

        public static IEnumerable<AuditFileMasterFilesMovementTypeTableEntry> Read(IWorksheet worksheet,
            int firstRowIndex,
            int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var returnValue = new List<AuditFileMasterFilesMovementTypeTableEntry>();
            if (lastRowIndex > 1)
            {
                List<AuditFileMasterFilesMovementTypeTableEntry> all =
                    worksheet.ExportData<AuditFileMasterFilesMovementTypeTableEntry>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);

                returnValue.AddRange(all.Where(m => m.HasData()));
            }

            return returnValue;
        }
    }
}

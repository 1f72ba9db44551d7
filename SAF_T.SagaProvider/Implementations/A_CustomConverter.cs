/*
 * Fills blank fiscal codes in the Saga Clienti export before the other writers read it. LoadData
 * opens the workbook and writes "Online:" plus the client code into each empty COD_FISCAL cell. If
 * it changed anything, it saves the result to a temp file and keeps that path in the static field.
 * MapData then deletes the original export and moves the temp copy into its place, so later
 * readers see the filled codes. FixData returns an empty list, so this writer adds no rows of its
 * own.
 */
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using Syncfusion.XlsIO;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SAF_T.SagaProvider.Implementations
{
    class A_CustomConverter : BaseWriter<FlatModel>, IWriter
    {
        /// <summary>
        /// Static, so the temp path from LoadData is still there when MapData runs on the same
        /// instance. Each load starts it empty, so a copy from an earlier import is never used.
        /// </summary>
        private static string _tempFileName = string.Empty;
        public override System.Data.DataSet LoadData(XMLHeaderVM headerInfo)
        {
            _tempFileName = string.Empty;
            // A skipped node returns null before any file is touched, and _tempFileName has
            // already been reset, so MapData finds nothing to swap.
            if (Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, headerInfo.RegistrationNumber)) { return null; }
            var errorMsg = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new() { "Clienti" }, headerInfo.ExcelType, this);
            var result = new DataSet();
            // Every path that is not skipped returns this DataSet with one empty table, because
            // this writer's output is the rewritten file and not the data.
            result.Tables.Add();
            if (!string.IsNullOrEmpty(errorMsg)) { return result; }
            using (ExcelEngine excelEngine = new())
            {
                var application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Xlsx;
                using (var file = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, $"Clienti{headerInfo.ExcelType}"), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    var workbook = application.Workbooks.Open(file);
                    var sheet = workbook.Worksheets[0];
                    var codeCol = sheet.Columns.FirstOrDefault(a => a.DisplayText == "COD");
                    var codFiscalCol = sheet.Columns.FirstOrDefault(a => a.DisplayText == "COD_FISCAL");

                    // Without both header columns the export is left unchanged and no temp file is
                    // made.
                    if (codeCol is null || codFiscalCol is null) { return result; }
                    var codColumn = codeCol.Column;
                    var codFiscalColumn = codFiscalCol.Column;
                    var columnFiscalFilled = false;
                    for (int row = 1; row <= sheet.UsedRange.Rows.Count(); row++)
                    {
                        // Example: a row with COD 1045 and an empty COD_FISCAL gets "Online:1045",
                        // while rows that already hold a code are left alone.
                        if (sheet[row, codFiscalColumn].Value == null || sheet[row, codFiscalColumn].Value?.ToString() == string.Empty)
                        {
                            sheet[row, codFiscalColumn].Value = "Online:" + sheet[row, codColumn].Value;
                            columnFiscalFilled = true;
                        }
                    }
                    if (columnFiscalFilled)
                    {
                        // A new GUID in the name keeps each saved copy apart from earlier ones in
                        // the temp folder, and the extension stays ExcelType.
                        _tempFileName = Path.Combine(System.IO.Path.GetTempPath(), $"Clienti{System.Guid.NewGuid().ToString()}{headerInfo.ExcelType}");
                        using FileStream file2 = new FileStream(_tempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                        workbook.SaveAs(file2);
                        workbook.Close(true);
                    }
                    else
                    {
                        _tempFileName = string.Empty;
                    }
                    return result;
                }
            }
        }

        public override List<FlatModel> MapData(XMLHeaderVM headerInfo, DataSet data)
        {
            if (Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, headerInfo.RegistrationNumber)) { return base.MapData(headerInfo, data); }
            if(_tempFileName != string.Empty)
            {
                // The Clienti export is replaced with the filled copy, which leaves the temp folder.
                File.Delete(Path.Combine(headerInfo.PathToSagaClientDirectory, $"Clienti{headerInfo.ExcelType}"));
                // The delete must come first because File.Move throws when the target file already
                // exists.
                File.Move(_tempFileName, Path.Combine(headerInfo.PathToSagaClientDirectory, $"Clienti{headerInfo.ExcelType}"));
            }

            return base.MapData(headerInfo, data);
        }

        public override List<FlatModel> FixData(XMLHeaderVM headerInfo, List<FlatModel> models)
        {
            // An empty list leaves nothing for this writer to write out.
            return new();
        }
    }
}

/*
 * Reads the Actionari worksheet from the client directory into a DataTable, adds a combined name
 * column, and replaces each home country name with its abbreviation from an embedded nationality
 * DBF table. LoadData first runs the skip check and then the mandatory-file check; it returns null
 * when either one stops it, and the file check also records an error message. FixData then
 * rewrites the owner, registration and account identifiers on the mapped FlatOwners models through
 * the shared Helper encoders.
 */
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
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
    public class Owners : BaseWriter<FlatOwners>, IWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            bool skip = Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, "");

            if (skip)
                return null;

            // A non-empty result is the error text for a missing workbook. It is recorded on the
            // header, and loading stops with null.
            string result = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string> { "Actionari" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(result))
            {
                headerInfo.AddStatusMessage(result, ErrorType.Error);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication app = excelEngine.Excel;
                app.DefaultVersion = ExcelVersion.Xlsx;
                using FileStream actionariStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "Actionari" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                var workbook = app.Workbooks.Open(actionariStream);
                IWorksheet worksheet = workbook.Worksheets[0];
                // Exports the whole first worksheet from row 1, column 1. The first row becomes
                // the column names, and the library detects each column's type.
                DataTable ownersTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, Syncfusion.XlsIO.ExcelExportDataTableOptions.ColumnNames | Syncfusion.XlsIO.ExcelExportDataTableOptions.DetectColumnTypes);
                ownersTable.TableName = GetType().Name;
                workbook.Close();

                // The combined column takes the detected type of NUME, so it is text whenever NUME
                // was detected as text.
                ownersTable.Columns.Add("NUMESIPRENUME", ownersTable.Columns["NUME"].DataType);
                // The nationality list is an embedded resource read as Latin1. Its DENUMIRE column
                // is searched, and its ABREVIERE column supplies the replacement value.
                DBFReader reader = new DBFReader(this.GetType().Assembly.GetManifestResourceStream("SAF_T.SagaProvider.Templates.dbf.nationalitati.dbf"), System.Text.Encoding.Latin1);
                DataTable nationalitatiTable = reader.ReadToDataTable();
                foreach (DataRow row in ownersTable.Rows)
                {
                    // Matches by substring of DENUMIRE; the first hit wins, so a short country
                    // name can match a longer entry. Quotes are doubled to keep the filter
                    // expression valid. An empty country would match every entry, so it is left
                    // as it is.
                    var nationalitateRows = nationalitatiTable.Select($"DENUMIRE LIKE '%{row["TARA_DOM"].ToString().Replace("'", "''")}%'");
                    // The second test keeps an empty country unchanged, even though the LIKE '%%'
                    // filter matched rows.
                    if (nationalitateRows.Length > 0 && row["TARA_DOM"].ToString() != string.Empty)
                    {
                        row["TARA_DOM"] = nationalitateRows[0]["ABREVIERE"];
                    }
                    // A missing part becomes empty text. NUME "X" with PRENUME "Y" gives "X Y",
                    // and a missing PRENUME leaves "X " with a trailing space.
                    row["NUMESIPRENUME"] = row["NUME"]?.ToString() + " " + row["PRENUME"]?.ToString();
                }
                // Commits the edits so every row is Unchanged before the table leaves the method.
                ownersTable.AcceptChanges();
                var ds = new DataSet();
                ds.Tables.Add(ownersTable);
                ownersTable.TableName = GetType().Name;

                return ds;
            }
        }

        /// <summary>
        /// Edits the models in place and returns the same list. Country is passed to the company ID
        /// encoder along with both OwnerID and RegistrationNumber.
        /// </summary>
        public override List<FlatOwners> FixData(XMLHeaderVM headerInfo, List<FlatOwners> models)
        {
            foreach (var model in models)
            {
                model.OwnerID = Helper.EncodeCompanyID(model.OwnerID, model.Country);
                model.RegistrationNumber = Helper.EncodeCompanyID(model.RegistrationNumber, model.Country);
                model.AccountID = Helper.EncodeAccountID(model.AccountID);
            }

            return models;
        }
    }
}

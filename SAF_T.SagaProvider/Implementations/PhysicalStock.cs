/*
 * Reads the stock situation and article workbooks from the client directory and turns the stock
 * one into a single-table DataSet. Each stock row gets six added columns, the article's COD_FE
 * looked up by code, a mapped unit and conversion factor, rounded amounts, shortened names and a
 * running line number. Returns null when the node is skipped, or when a mandatory file is missing,
 * in which case an error status message is added first.
 */
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using SAF_T.Models.MapModels;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SAF_T.SagaProvider.Implementations
{
    /// <summary>
    /// Stock situation rows are joined to articles for COD_FE, units are mapped to SAF-T units,
    /// values are rounded and names are shortened.
    /// </summary>
    public class PhysicalStock : BaseWriter<FlatPhysicalStock>, IWriter
    {
        /// <summary>
        /// Case-insensitive match on the unit; an unmapped unit stays unchanged and its conversion
        /// factor stays DBNull.
        /// </summary>
        private void ComputeMappings(DataRow row, List<UnitOfMeasureMapper> mappings)
        {
            // FirstOrDefault means that when several mappings share an ERP unit, the first in the
            // list wins; for example, a cell "BUC" matches a mapping whose ERPunit is "buc".
            var mapping = mappings.Where(a => a.ERPunit.ToLower() == row["UM"].ToString().ToLower()).FirstOrDefault();
            if (mapping != null)
            {
                row["UM"] = mapping.SAFTunit;
                // The target column is added as double in LoadData before any row reaches this
                // method.
                row["UOMToUOMBaseConversionFactor"] = mapping.ConversionFactor;
            }
        }

        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            bool skip = Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, "");

            if (skip)
                return null;

            // Both files are checked before either stream is opened, because opening with
            // FileMode.Open throws for an absent file; a non-empty result is the message to
            // report.
            string result = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string> { "SituatieStocuri", "Articole" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(result))
            {
                headerInfo.AddStatusMessage(result, ErrorType.Error);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication app = excelEngine.Excel;
                app.DefaultVersion = ExcelVersion.Xlsx;

                using FileStream physicalStockStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "SituatieStocuri" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // The stream above uses FileShare.ReadWrite, so the workbook can be read while
                // another process holds it open.
                var workbook = app.Workbooks.Open(physicalStockStream);
                IWorksheet worksheet = workbook.Worksheets[0];
                // The first row becomes the column names, so later steps depend on headers such as
                // COD_ART, UM, PRET_MEDIU, DENUMIRE and DEN_GEST.
                DataTable fileTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, Syncfusion.XlsIO.ExcelExportDataTableOptions.ColumnNames | Syncfusion.XlsIO.ExcelExportDataTableOptions.DetectColumnTypes);
                workbook.Close();

                using FileStream articlesStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "Articole" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // The same application and variables are reused for the articles workbook.
                workbook = app.Workbooks.Open(articlesStream);
                worksheet = workbook.Worksheets[0];
                DataTable articlesTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, Syncfusion.XlsIO.ExcelExportDataTableOptions.ColumnNames | Syncfusion.XlsIO.ExcelExportDataTableOptions.DetectColumnTypes);
                workbook.Close();

                fileTable.Columns.Add("WarehouseID", typeof(string));
                // COD_FE takes the articles column's detected type, so the copied value keeps that
                // type.
                fileTable.Columns.Add("COD_FE", articlesTable.Columns["COD_FE"].DataType);
                fileTable.Columns.Add("OwnerID", typeof(string));
                fileTable.Columns.Add("UOMToUOMBaseConversionFactor", typeof(double));
                fileTable.Columns.Add("StockCharacteristicValue", typeof(string));
                fileTable.Columns.Add("LineID", typeof(string));

                // Mappings are loaded once and shared by every row.
                var mappings = GetUOMMappings();
                // Line numbers start at 1.
                int i = 1;
                foreach (DataRow row in fileTable.Rows)
                {
                    // An article that is not found leaves COD_FE as DBNull.
                    var articlesRow = articlesTable.Select($"COD = '{row["COD_ART"].ToString().Replace("'", "''")}'").FirstOrDefault();
                    // The filter above doubles apostrophes, so a code like O'K becomes 'O''K' and
                    // stays a valid expression; when several articles share a code, the first
                    // match is used.
                    if (articlesRow != null)
                    {
                        row["COD_FE"] = articlesRow["COD_FE"];
                    }
                    // Every row gets the same fixed warehouse and the company itself as owner.
                    row["WarehouseID"] = "Depozit";
                    // The same encoded company ID is recomputed for each row.
                    row["OwnerID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                    ComputeMappings(row, mappings);

                    //rotunjiri; an empty cell stays empty
                    row["PRET_MEDIU"] = row["PRET_MEDIU"] == DBNull.Value ? DBNull.Value : Math.Round(Convert.ToDouble(row["PRET_MEDIU"]), 2);
                    // Math.Round defaults to banker's rounding, so an exact midpoint goes to the
                    // even digit; for example, 12.3456 becomes 12.35.
                    row["CANT_INIT"] = row["CANT_INIT"] == DBNull.Value ? DBNull.Value : Math.Round(Convert.ToDouble(row["CANT_INIT"]), 2);
                    row["VAL_INIT"] = row["VAL_INIT"] == DBNull.Value ? DBNull.Value : Math.Round(Convert.ToDouble(row["VAL_INIT"]), 2);
                    row["CANT_FIN"] = row["CANT_FIN"] == DBNull.Value ? DBNull.Value : Math.Round(Convert.ToDouble(row["CANT_FIN"]), 2);
                    row["VALOARE"] = row["VALOARE"] == DBNull.Value ? DBNull.Value : Math.Round(Convert.ToDouble(row["VALOARE"]), 2);

                    // Names over 18 characters are cut to their first 18.
                    if (row["DENUMIRE"].ToString().Length > 18)
                    {
                        // A DBNull cell reads as an empty string of length 0, so it is left as is;
                        // a 25-character name keeps characters 0 to 17.
                        row["DENUMIRE"] = row["DENUMIRE"].ToString().Substring(0, 18);
                    }

                    if (row["DEN_GEST"].ToString().Length > 18)
                    {
                        row["DEN_GEST"] = row["DEN_GEST"].ToString().Substring(0, 18);
                    }
                    // Post-increment gives the first row "1", the second "2".
                    row["LineID"] = (i++).ToString();
                }
                // The returned table keeps every column of the stock workbook plus the six added
                // ones.
                return new DataSet { Tables = { fileTable } };
            }
        }
    }
}

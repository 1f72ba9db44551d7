/*
 * Builds the product list from three spreadsheets in the client directory: SituatieVanzari
 * (sales), SituatieAprovizionari (purchases) and Articole (item master). Every item code seen in
 * sales or purchases, plus every Articole item with positive stock, becomes one row keyed by
 * ProductCode, with description, commodity code and unit copied from its Articole row. Rows are
 * collected in that order: sales, then purchases, then stock, and a code already present is never
 * added twice. Unit-of-measure mappings are applied last, after all rows exist. A skipped node or
 * a missing mandatory file returns null, the latter with an error status message.
 */
using SAF_T.DataModel;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using SAF_T.Models.MapModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Syncfusion.XlsIO;
using SAF_T.Core;

namespace SAF_T.SagaProvider.Implementations
{
    public class Products : BaseWriter<FlatProduct>, IWriter
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted DataTable.Select literal,
        /// e.g. O'Neil becomes O''Neil. A null value gives null, which string.Format renders as an
        /// empty literal.
        /// </summary>
        private static string EscapeFilterValue(object value)
        {
            return value?.ToString().Replace("'", "''");
        }
        /// <summary>
        /// Matches the row's current UOMBase against ERPunit without regard to case, and the first
        /// match wins. With a match, all three unit columns are overwritten from the mapping.
        /// Without one, the row keeps the Articole unit in both columns and factor 1.
        /// </summary>
        private void ComputeMappings(DataRow row, List<UnitOfMeasureMapper> mappings)
        {
            var mapping = mappings.Where(a => a.ERPunit.ToLower() == row["UOMBase"].ToString().ToLower()).FirstOrDefault();

            if (mapping != null)
            {
                row["UOMBase"]                      = mapping.SAFTunit;
                row["UOMStandard"]                  = mapping.SIunit;
                row["UOMToUOMBaseConversionFactor"] = mapping.ConversionFactor;
            }
        }
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            // Returns before any file is opened, so a skipped node needs none of the spreadsheets.
            if (Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment))
                return null;

            // All three files are checked up front, and a non-empty result is the message to
            // report. The Excel reads below assume these files exist.
            string checkFilesResults = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string>() { "SituatieVanzari",
                                                                                                                                  "SituatieAprovizionari",
                                                                                                                                  "Articole"}, headerInfo.ExcelType, this);

            if(!string.IsNullOrEmpty(checkFilesResults))
            {
                headerInfo.AddStatusMessage(checkFilesResults, ErrorType.Error);
                return null;
            }

            // One Excel engine serves all three workbooks, and disposing it at the end releases
            // them all.
            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Xlsx;

                // FileShare.ReadWrite lets the file be read even while another process holds it
                // open for writing.
                using (FileStream fileStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "SituatieVanzari" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    IWorkbook workbook = application.Workbooks.Open(fileStream);
                    IWorksheet worksheet = workbook.Worksheets[0];

                    // Exports the used range of the first sheet from cell (1,1). The first row
                    // becomes column names and column types are detected. The workbook is closed
                    // right after the export, since only the DataTable is used afterwards.
                    var SituatieVanzariData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);

                    workbook.Close();

                    using (FileStream fileStream2 = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "SituatieAprovizionari" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        IWorkbook workbook2 = application.Workbooks.Open(fileStream2);
                        worksheet = workbook2.Worksheets[0];

                        var SituatieAprovizionariData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);

                        workbook2.Close();

                        using (FileStream fileStream3 = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "Articole" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            IWorkbook workbook3 = application.Workbooks.Open(fileStream3);
                            worksheet = workbook3.Worksheets[0];

                            var ArticoleData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);

                            workbook3.Close();

                            // Output schema. The factor column is double, so the literal 1 and
                            // mapping factors are stored as numbers.
                            DataTable dataTable = new DataTable();
                            dataTable.Columns.Add("ProductCode", typeof(string));
                            dataTable.Columns.Add("Description", typeof(string));
                            dataTable.Columns.Add("ProductCommodityCode", typeof(string));
                            dataTable.Columns.Add("UOMBase", typeof(string));
                            dataTable.Columns.Add("UOMStandard", typeof(string));
                            dataTable.Columns.Add("UOMToUOMBaseConversionFactor", typeof(double));

                            // Records whether any sales row lacked an item code, so one warning is
                            // raised after the loop rather than one per row.
                            bool hasEmptyProductCode = false;
                            foreach (DataRow row in SituatieVanzariData.Rows)
                            {
                                // Rows whose COD_ART is DBNull or only whitespace cannot be
                                // matched to an item, so they are skipped.
                                if (row["COD_ART"] == System.DBNull.Value || string.IsNullOrWhiteSpace(row["COD_ART"].ToString()))
                                {
                                    hasEmptyProductCode = true;
                                    continue;
                                }

                                // Deduplication: a code already in the output table is not added
                                // again. This is a linear Select for each input row.
                                var exists = dataTable.Select(string.Format("ProductCode = '{0}'", EscapeFilterValue(row["COD_ART"]))).FirstOrDefault();

                                if (exists == null)
                                {
                                    // Only codes that exist in Articole produce a row, taken from
                                    // the first matching Articole entry. A sold code missing from
                                    // Articole is dropped without a warning.
                                    var existingRow = ArticoleData.Select(string.Format("COD = '{0}'", EscapeFilterValue(row["COD_ART"]))).FirstOrDefault();

                                    if (existingRow != null)
                                    {
                                        DataRow newRow                              = dataTable.NewRow();
                                        newRow["ProductCode"]                       = existingRow["COD"];
                                        newRow["Description"]                       = existingRow["DENUMIRE"];
                                        newRow["ProductCommodityCode"]              = existingRow["COD_FE"];
                                        // Base and standard unit both start as UM with factor 1.
                                        // ComputeMappings replaces them later when a mapping
                                        // exists.
                                        newRow["UOMBase"]                           = existingRow["UM"];  
                                        newRow["UOMStandard"]                       = existingRow["UM"];
                                        newRow["UOMToUOMBaseConversionFactor"]      = 1;
                                        dataTable.Rows.Add(newRow);
                                    }
                                }
                            }

                            if (hasEmptyProductCode)
                                headerInfo.AddStatusMessage("Exista intrari in documentul SituatieVanzari care nu au setat codul articolului vandut. Aceste articole nu vor fi raportate in sectiunea Products!", ErrorType.Warning);


                            // Reset so the purchase warning reflects only SituatieAprovizionari
                            // rows.
                            hasEmptyProductCode = false;
                            // Same rules as the sales loop. Codes already added from sales are
                            // skipped here.
                            foreach (DataRow row in SituatieAprovizionariData.Rows)
                            {
                                if ( row["COD_ART"] == System.DBNull.Value || string.IsNullOrWhiteSpace(row["COD_ART"].ToString()) )
                                {
                                    hasEmptyProductCode = true;
                                    continue;
                                }

                                var exists = dataTable.Select(string.Format("ProductCode = '{0}'", EscapeFilterValue(row["COD_ART"]))).FirstOrDefault();

                                if (exists == null)
                                {
                                    var existingRow = ArticoleData.Select(string.Format("COD = '{0}'", EscapeFilterValue(row["COD_ART"]))).FirstOrDefault();

                                    if (existingRow != null)
                                    {
                                        DataRow newRow = dataTable.NewRow();
                                        newRow["ProductCode"] = existingRow["COD"];
                                        newRow["Description"] = existingRow["DENUMIRE"];
                                        newRow["ProductCommodityCode"] = existingRow["COD_FE"];
                                        newRow["UOMBase"] = existingRow["UM"];
                                        newRow["UOMStandard"] = existingRow["UM"];
                                        newRow["UOMToUOMBaseConversionFactor"] = 1;
                                        dataTable.Rows.Add(newRow);
                                    }
                                }
                            }

                            if (hasEmptyProductCode)
                                headerInfo.AddStatusMessage("Exista intrari in documentul SituatieAprovizionari care nu au setat codul articolului achizitionat. Aceste articole nu vor fi raportate in sectiunea Products!", ErrorType.Warning);

                            // Adds items held in stock (STOC > 0) even if they were neither sold
                            // nor bought. These rows come directly from Articole, keyed by COD.
                            var stockRows = ArticoleData.Select("STOC > 0");
                            foreach (DataRow row in stockRows)
                            {
                                var exists = dataTable.Select(string.Format("ProductCode = '{0}'", EscapeFilterValue(row["COD"]))).FirstOrDefault();

                                if (exists == null)
                                {
                                    DataRow newRow = dataTable.NewRow();
                                    newRow["ProductCode"] = row["COD"];
                                    newRow["Description"] = row["DENUMIRE"];
                                    newRow["ProductCommodityCode"] = row["COD_FE"];
                                    newRow["UOMBase"] = row["UM"];
                                    newRow["UOMStandard"] = row["UM"];
                                    newRow["UOMToUOMBaseConversionFactor"] = 1;
                                    dataTable.Rows.Add(newRow);
                                }

                            }

                            // Mappings are fetched once and applied to every collected row,
                            // whichever source added it.
                            var unitOfMeasureMappings = GetUOMMappings();

                            foreach (DataRow row in dataTable.Rows)
                            {
                                ComputeMappings(row, unitOfMeasureMappings);
                            }

                            // The result holds exactly one table, the product table built above.
                            return new DataSet
                            {
                                Tables = { dataTable }
                            };
                        }
                    }
                }
            }
        }
    }
}

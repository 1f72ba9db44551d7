/*
 * Builds the fixed-asset records from the opening and closing Saga fixed-asset registers. LoadData
 * walks every row of the closing register and looks up the same asset in the opening register by
 * NRINV. It fills the added columns: line ID, valuation type, opening book value, depreciation
 * rate and depreciation for the period, and sets the remaining movement columns to 0. MapData maps
 * that one table three times, into asset, supplier and valuation records. WriteDataToExcel puts
 * each list on its own template sheet in that order.
 */
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.SagaProvider;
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
    public class Assets : BaseWriter<FlatAssetEntries>, IWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            if (Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, "")) { return null; }
            // Both registers must exist; otherwise the error is recorded and null is returned,
            // which MapData turns into an empty list.
            var errorMsg = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new() { "RegistruImobilizariInceput", "RegistruImobilizariFinal" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(errorMsg))
            {
                headerInfo.AddStatusMessage(errorMsg, DataModel.ViewModels.ErrorType.ExportError);
                return null;
            }
            using (ExcelEngine excelEngine = new())
            {
                var application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Xlsx;
                using (var file = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, $"RegistruImobilizariInceput{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var workbook = application.Workbooks.Open(file);
                    var sheet = workbook.Worksheets[0];
                    var dataTableInceput = sheet.ExportDataTable(1, 1, sheet.Rows.Length, sheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                    workbook.Close();
                    using (var file2 = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, $"RegistruImobilizariFinal{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        var workbook2 = application.Workbooks.Open(file2);
                        sheet = workbook2.Worksheets[0];
                        var dataTableFinal = sheet.ExportDataTable(1, 1, sheet.Rows.Length, sheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                        workbook2.Close();
                        // These columns exist only in this table, and the loop below fills them
                        // for every row.
                        dataTableFinal.Columns.Add("LineID", typeof(string));
                        dataTableFinal.Columns.Add("AssetValuationType", typeof(string));
                        dataTableFinal.Columns.Add("InvestmentSupport", typeof(double));
                        dataTableFinal.Columns.Add("Transfers", typeof(double));
                        dataTableFinal.Columns.Add("AssetDisposal", typeof(double));
                        dataTableFinal.Columns.Add("BookValueBegin", typeof(double));
                        dataTableFinal.Columns.Add("DepreciationPercentage", typeof(double));
                        dataTableFinal.Columns.Add("DepreciationForPeriod", typeof(double));
                        dataTableFinal.Columns.Add("AppreciationForPeriod", typeof(double));
                        dataTableFinal.Columns.Add("ExtraordinaryDepreciationMethod", typeof(double));
                        dataTableFinal.Columns.Add("ExtraordinaryDepreciationAmountForPeriod", typeof(double));
                        var counter = 0;
                        foreach (DataRow row in dataTableFinal.Rows)
                        {
                            // The first opening-register row with the same inventory number is
                            // used. An asset absent from the opening register gets null, and its
                            // depreciation is then measured from its own value.
                            var startRegisterRow = dataTableInceput.Select($"NRINV = '{row["NRINV"]}'").FirstOrDefault();
                            // CONT_AM is overwritten in place with the encoded account ID.
                            row["CONT_AM"] = Helper.EncodeAccountID(row["CONT_AM"].ToString());
                            // LineID numbers the closing-register rows from 0 in file order.
                            row["LineID"] = (counter++).ToString();
                            row["AssetValuationType"] = "Contabil";
                            row["BookValueBegin"] = 0;
                            // VAL is saved here, before the acquisition branch can set it to zero.
                            var value = row["VAL"];
                            // An asset whose DATA falls in the report year was acquired during
                            // the year. Its value moves into Modernizari, VAL becomes 0 and the
                            // opening book value stays 0.
                            if (row["DATA"] is DateTime acquired && acquired.Year == headerInfo.EndDate.Year)
                            {
                                row["Modernizari"] = Convert.ToDecimal(row["Modernizari"]) + Convert.ToDecimal(row["VAL"]);
                                row["VAL"] = 0;
                            }
                            else if (startRegisterRow != null)
                            {
                                // An asset carried over from earlier years opens at the VALRAM
                                // recorded in the opening register.
                                row["BookValueBegin"] = startRegisterRow["VALRAM"];
                            }
                            row["InvestmentSupport"] = 0;
                            row["Transfers"] = 0;
                            row["AssetDisposal"] = 0;
                            row["DepreciationPercentage"] = 0;
                            row["DepreciationForPeriod"] = 0;
                            // DURATA_N is taken as the duration in months. When it is 0 or less,
                            // the rate and the depreciation for the period both stay 0.
                            var months = Convert.ToDecimal(row["DURATA_N"]);
                            if (months > 0)
                            {
                                // Example: a DURATA_N of 60 gives 100 / 60, about 1.67 percent;
                                // the decimal result is stored in the double column.
                                row["DepreciationPercentage"] = 100 / months;
                                if (startRegisterRow != null)
                                {
                                    // Example: an opening VALRAM of 12000 and a closing VALRAM of
                                    // 9600 give 2400 of depreciation for the period.
                                    row["DepreciationForPeriod"] = Convert.ToDecimal(startRegisterRow["VALRAM"]) - Convert.ToDecimal(row["VALRAM"]);
                                }
                                else
                                {
                                    // Without a start-register row, depreciation is measured from
                                    // the asset's value as read, before an acquisition this year
                                    // set VAL to 0.
                                    row["DepreciationForPeriod"] = Convert.ToDecimal(value) - Convert.ToDecimal(row["VALRAM"]);
                                }
                            }
                            row["AppreciationForPeriod"] = 0;
                            row["ExtraordinaryDepreciationMethod"] = 0;
                            row["ExtraordinaryDepreciationAmountForPeriod"] = 0;
                        }
                        // Every closing-register row is kept, with no filter by year.
                        return new DataSet { Tables = { dataTableFinal } };
                    }
                }
            }
        }

        protected override void CopyTemplateSheetsToDestinationWorkbook(IWorkbook sourceWorkbook, IWorkbook destWorkbook)
        {
            // Three sheets are copied, in the order WriteDataToExcel writes assets, suppliers and
            // valuations.
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[0]);
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[1]);
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[2]);
        }

        protected override void WriteDataToExcel(List<FlatAssetEntries> models, IWorkbook workbook)
        {
            // MapData returns at most one entry holding all three lists, so only the first is
            // read, and an empty list writes nothing.
            var entries = models.FirstOrDefault();

            if (entries is not null)
            {
                WriteDataToExcelSheet(entries.FlatAssetsAsset, workbook.Worksheets[0]);
                WriteDataToExcelSheet(entries.FlatAssetsAssetSupplier, workbook.Worksheets[1]);
                WriteDataToExcelSheet(entries.FlatAssetsAssetValuation, workbook.Worksheets[2]);
            }
        }

        public override List<FlatAssetEntries> MapData(XMLHeaderVM headerInfo, DataSet data)
        {
            // A null DataSet, from a skipped node or a missing register, maps to an empty list.
            if (data == null || data.Tables.Count == 0) { return new(); }
            // The same table feeds all three record kinds, and the second argument names the
            // mapping passed to the base MapData.
            var assets = MapData<FlatAssetsAsset>(data.Tables[0], "Assets");
            var assetSuppliers = MapData<FlatAssetsAssetSupplier>(data.Tables[0], "AssetSuppliers");
            var assetValuations = MapData<FlatAssetsAssetValuation>(data.Tables[0], "AssetValuations");
            return new() { new() { FlatAssetsAsset = assets, FlatAssetsAssetSupplier = assetSuppliers, FlatAssetsAssetValuation = assetValuations } };
        }
    }
}

/*
 * Turns seven spreadsheet exports into movement-of-goods data in three steps. LoadData reads the
 * first sheet of each workbook and flattens receipts, sales, consumption, production and transfers
 * into one movement table and one line table. It maps each unit of measure and raises one warning
 * for each source whose units did not all map. MapData reads those two tables back by position,
 * turns them into flat models and adds a single totals row. WriteDataToExcel then fills the three
 * template sheets that CopyTemplateSheetsToDestinationWorkbook copied, in the same order. A
 * skipped node or a missing file makes LoadData return null, which MapData turns into an empty
 * list.
 */
using Microsoft.VisualBasic.FileIO;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Syncfusion.XlsIO;
using DateTime = System.DateTime;
using SAF_T.SagaProvider.Implementations;
using SAF_T.Models.MapModels;

namespace SAF_T.SagaProvider.Implementations
{
    /// <summary>
    /// Its flat model bundles movements, lines and totals into one object; MapData returns at most
    /// one such object and WriteDataToExcel reads only the first.
    /// </summary>
    public class MovementOfGoods : BaseWriter<FlatMovementOfgoodsEntries>, IWriter
    {
        /// <summary>
        /// Returns two tables, movements first and lines second. It returns null when the node is
        /// skipped or a required file is absent, and MapData relies on that table order.
        /// </summary>
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            // The decision is made from the class name and the header comment; a skip returns
            // before any file is checked or opened.
            if (SAF_T.Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment))
            {
                return null;
            }
            // A null or empty result means all seven files exist with the configured extension.
            // Any other result is passed on as a status message and ends the load before anything
            // is read.
            string missingFilesMessage = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string>()
            {
                "SituatieAprovizionari", //Intrari
                "SituatieVanzari", //Iesiri
                "SituatieConsumuri", //Iesiri
                "SituatieProductie",
                "Transferuri",
                "TransferuriDetalii",
                "RegistruJurnal",
            }, headerInfo.ExcelType, this);

            if (!string.IsNullOrEmpty(missingFilesMessage))
            {
                headerInfo.AddStatusMessage(missingFilesMessage);
                return null;
            }
            using ExcelEngine excelEngine = new ExcelEngine();
            var excel = excelEngine.Excel;
            excel.DefaultVersion = ExcelVersion.Xlsx;

            using FileStream fileStreamIntrari = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "SituatieAprovizionari" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var workbookIntrari = excel.Workbooks.Open(fileStreamIntrari);
            IWorksheet worksheet = workbookIntrari.Worksheets[0];
            // Only the first sheet is read, from row 1 and column 1 across the used range. The
            // first row supplies the column names that the loops below index by name, such as
            // COD_ART, DATA and CANTITATE, and column types are detected from the data.
            DataTable dataTableIntrari = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
            workbookIntrari.Close();

            using FileStream fileStreamIesiri = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "SituatieVanzari" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var workbookIesiri = excel.Workbooks.Open(fileStreamIesiri);
            worksheet = workbookIesiri.Worksheets[0];
            DataTable dataTableIesiri = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
            workbookIesiri.Close();

            using FileStream fileStreamConsum = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "SituatieConsumuri" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var workbookConsumuri = excel.Workbooks.Open(fileStreamConsum);
            worksheet = workbookConsumuri.Worksheets[0];
            DataTable dataTableConsumuri = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
            workbookConsumuri.Close();

            using FileStream fileStreamProductie = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "SituatieProductie" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var workbookProductie = excel.Workbooks.Open(fileStreamProductie);
            worksheet = workbookProductie.Worksheets[0];
            DataTable dataTableProductie = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
            workbookProductie.Close();

            using FileStream fileStreamTransferuri = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "Transferuri" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var workbookTransferuri = excel.Workbooks.Open(fileStreamTransferuri);
            worksheet = workbookTransferuri.Worksheets[0];
            DataTable dataTableTransferuri = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
            workbookTransferuri.Close();

            using FileStream fileStreamTransferuriDetalii = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "TransferuriDetalii" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var workbookTransferuriDetalii = excel.Workbooks.Open(fileStreamTransferuriDetalii);
            worksheet = workbookTransferuriDetalii.Worksheets[0];
            DataTable dataTableTransferuriDetalii = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
            workbookTransferuriDetalii.Close();

            using FileStream fileStreamJurnal = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "RegistruJurnal" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var workbookJurnal= excel.Workbooks.Open(fileStreamJurnal);
            worksheet = workbookJurnal.Worksheets[0];
            // The journal stays in memory because production and transfer rows query it later; the
            // other tables are only iterated.
            DataTable dataTableJurnal = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
            workbookJurnal.Close();

            // Movement headers get one row per receipt, sale or consumption row, per matched
            // production journal entry, and per transfer.
            var movementOfGoodsStockMovement = new DataTable();
            movementOfGoodsStockMovement.Columns.Add("MovementReference", typeof(string));
            movementOfGoodsStockMovement.Columns.Add("MovementDate", typeof(DateTime));
            movementOfGoodsStockMovement.Columns.Add("MovementType", typeof(string));

            // Columns added without a type default to string, so IDs and line numbers are stored
            // as text; only the quantity and the conversion factor are numeric.
            var movementOfGoodsStockMovementLine = new DataTable();
            movementOfGoodsStockMovementLine.Columns.Add("MovementReference");
            movementOfGoodsStockMovementLine.Columns.Add("LineID");
            movementOfGoodsStockMovementLine.Columns.Add("LineNumber");
            movementOfGoodsStockMovementLine.Columns.Add("AccountID");
            movementOfGoodsStockMovementLine.Columns.Add("CustomerID");
            movementOfGoodsStockMovementLine.Columns.Add("SupplierID");
            movementOfGoodsStockMovementLine.Columns.Add("ProductCode");
            movementOfGoodsStockMovementLine.Columns.Add("Quantity", typeof(double));
            movementOfGoodsStockMovementLine.Columns.Add("UnitOfMeasure");
            movementOfGoodsStockMovementLine.Columns.Add("UOMToUOMPhysicalStockConversionFactor", typeof(double));
            movementOfGoodsStockMovementLine.Columns.Add("MovementSubType");

            // A flag is set when any row of that source has a unit missing from the mapping; each
            // flag yields at most one warning, after all loops have run.
            var warnUOMIntrari = false;
            var warnUOMVanzari = false;
            var warnUOMConsumuri = false;
            var warnUOMProductie = false;
            var warnUOMTransferuri = false;

            // The counter is shared across all sources and never reset, so LineID keeps rising
            // from receipts through transfers. For example, three receipts take 1 to 3, and the
            // first sale gets 4.
            var lineNumber = 1;
            // The mapping is read once and then searched for every line; each entry pairs an ERP
            // unit with a SAF-T unit and a conversion factor.
            var UOMMapping = GetUOMMappings();

            foreach (DataRow row in dataTableIntrari.Rows)
            {
                // Rows with an empty article code add nothing.
                if (row["COD_ART"] != DBNull.Value)
                {
                    DataRow movement = movementOfGoodsStockMovement.NewRow();
                    // The reference joins a source prefix, the article code and the date's default
                    // text form. Two receipts of the same article on the same date get the same
                    // reference, and the table keeps both because it has no key.
                    movement["MovementReference"] = $"A-{row["COD_ART"]}-{row["DATA"]}";
                    movement["MovementDate"] = row["DATA"];
                    movement["MovementType"] = "10";
                    movementOfGoodsStockMovement.Rows.Add(movement);

                    DataRow lines = movementOfGoodsStockMovementLine.NewRow();
                    lines["MovementReference"] = movement["MovementReference"];
                    lines["LineID"] = lineNumber++;
                    lines["LineNumber"] = "1";
                    lines["AccountID"] = Helper.EncodeAccountID(row["CONT"].ToString());
                    // Goods come in, so the company itself (its registration number with country
                    // RO) is the customer, and the row's fiscal code and country give the
                    // supplier.
                    lines["CustomerID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                    lines["SupplierID"] = Helper.EncodeCompanyID(row["COD_FISCAL"].ToString(), row["TARA"].ToString());
                    lines["ProductCode"] = row["COD_ART"];
                    lines["Quantity"] = row["CANTITATE"];
                    // The raw unit is kept unless the mapping below replaces it.
                    lines["UnitOfMeasure"] = row["UM"];
                    // Units are matched ignoring case here, so an export unit "KG" finds an entry
                    // stored as "kg".
                    UnitOfMeasureMapper uomMapper = UOMMapping.Where(a => a.ERPunit.ToLower() == row["UM"].ToString().ToLower()).FirstOrDefault();
                    // With no match, the conversion factor stays DBNull, the raw unit remains, and
                    // this source's warning flag is set.
                    if (uomMapper != null)
                    {
                        lines["UOMToUOMPhysicalStockConversionFactor"] = uomMapper.ConversionFactor;
                        lines["UnitOfMeasure"] = uomMapper.SAFTunit;
                    }
                    else
                    {
                        warnUOMIntrari = true;
                    }
                    lines["MovementSubType"] = "10"; //Receptii
                    movementOfGoodsStockMovementLine.Rows.Add(lines);
                }
            }

            foreach (DataRow row in dataTableIesiri.Rows)
            {
                if (row["COD_ART"] != DBNull.Value)
                {
                    DataRow movement = movementOfGoodsStockMovement.NewRow();
                    // Sales use prefix V and type 30, with the company as supplier and the row's
                    // partner as customer, the reverse of receipts.
                    movement["MovementReference"] = $"V-{row["COD_ART"]}-{row["DATA"]}";
                    movement["MovementDate"] = row["DATA"];
                    movement["MovementType"] = "30";
                    movementOfGoodsStockMovement.Rows.Add(movement);

                    DataRow lines = movementOfGoodsStockMovementLine.NewRow();
                    lines["MovementReference"] = movement["MovementReference"];
                    lines["LineID"] = lineNumber++;
                    lines["LineNumber"] = "1";
                    lines["AccountID"] = Helper.EncodeAccountID(row["CONT"].ToString());
                    lines["CustomerID"] = Helper.EncodeCompanyID(row["COD_FISCAL"].ToString(), row["TARA"].ToString());
                    lines["SupplierID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                    lines["ProductCode"] = row["COD_ART"];
                    lines["Quantity"] = row["CANTITATE"];
                    lines["UnitOfMeasure"] = row["UM"];
                    // This lookup and the consumption, production and transfer lookups compare
                    // units with exact case, so "KG" does not match an entry stored as "kg".
                    UnitOfMeasureMapper uomMapper = UOMMapping.Where(a => a.ERPunit == row["UM"].ToString()).FirstOrDefault();
                    if (uomMapper != null)
                    {
                        lines["UOMToUOMPhysicalStockConversionFactor"] = uomMapper.ConversionFactor;
                        lines["UnitOfMeasure"] = uomMapper.SAFTunit;
                    }
                    else
                    {
                        warnUOMVanzari = true;
                    }

                    lines["MovementSubType"] = "30"; //Livrari
                    movementOfGoodsStockMovementLine.Rows.Add(lines);
                }
            }

            foreach (DataRow row in dataTableConsumuri.Rows)
            {
                if (row["COD_ART"] != DBNull.Value)
                {
                    DataRow movement = movementOfGoodsStockMovement.NewRow();
                    // Consumption uses prefix C and type 70, with the company as both customer and
                    // supplier.
                    movement["MovementReference"] = $"C-{row["COD_ART"]}-{row["DATA"]}";
                    movement["MovementDate"] = row["DATA"];
                    movement["MovementType"] = "70";
                    movementOfGoodsStockMovement.Rows.Add(movement);

                    DataRow lines = movementOfGoodsStockMovementLine.NewRow();
                    lines["MovementReference"] = movement["MovementReference"];
                    lines["LineID"] = lineNumber++;
                    lines["LineNumber"] = "1";
                    lines["AccountID"] = Helper.EncodeAccountID(row["CONT"].ToString());
                    lines["CustomerID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                    lines["SupplierID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                    lines["ProductCode"] = row["COD_ART"];
                    lines["Quantity"] = row["CANTITATE"];
                    lines["UnitOfMeasure"] = row["UM"];
                    UnitOfMeasureMapper uomMapper = UOMMapping.Where(a => a.ERPunit == row["UM"].ToString()).FirstOrDefault();
                    if (uomMapper != null)
                    {
                        lines["UOMToUOMPhysicalStockConversionFactor"] = uomMapper.ConversionFactor;
                        lines["UnitOfMeasure"] = uomMapper.SAFTunit;
                    }
                    else
                    {
                        warnUOMConsumuri = true;
                    }
                    lines["MovementSubType"] = "70"; //Consumuri
                    movementOfGoodsStockMovementLine.Rows.Add(lines);
                }
            }

            foreach (DataRow row in dataTableProductie.Rows)
            {
                if (row["COD_ART"] != DBNull.Value)
                {
                    // Finds the journal entries with the same date whose NDP equals the production
                    // row's NR. The date is written in invariant form between # signs, the format
                    // DataTable expressions parse, and single quotes in NR are doubled so they
                    // stay inside the string literal.
                    var journalRows = dataTableJurnal.Select($"DATA = #{Convert.ToDateTime(row["DATA"]).ToString(System.Globalization.DateTimeFormatInfo.InvariantInfo)}# AND NDP = '{row["NR"].ToString().Replace("'", "''")}'");
                    // Each match adds its own movement and line, all with the same P- reference
                    // and the full production quantity; a production row with no matching entry
                    // adds nothing.
                    foreach (DataRow journalRow in journalRows)
                    {
                        // A debit account starting with 3 makes the entry a receipt into stock
                        // (20), booked on that debit account; any other entry counts as
                        // consumption (70), booked on the credit account. For example, CONT_D 345
                        // gives 20 on 345, while CONT_D 711 with CONT_C 301 gives 70 on 301.
                        var type = journalRow["CONT_D"].ToString().StartsWith("3") ? "20" : "70";
                        var acc = type == "20" ? journalRow["CONT_D"].ToString() : journalRow["CONT_C"].ToString();
                        DataRow movement = movementOfGoodsStockMovement.NewRow();
                        movement["MovementReference"] = $"P-{row["COD_ART"]}-{row["DATA"]}";
                        movement["MovementDate"] = row["DATA"];
                        movement["MovementType"] = type;
                        movementOfGoodsStockMovement.Rows.Add(movement);

                        DataRow lines = movementOfGoodsStockMovementLine.NewRow();
                        lines["MovementReference"] = movement["MovementReference"];
                        lines["LineID"] = lineNumber++;
                        lines["LineNumber"] = "1";
                        lines["AccountID"] = Helper.EncodeAccountID(acc);
                        lines["CustomerID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                        lines["SupplierID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                        lines["ProductCode"] = row["COD_ART"];
                        lines["Quantity"] = row["CANTITATE"];
                        lines["UnitOfMeasure"] = row["UM"];
                        UnitOfMeasureMapper uomMapper = UOMMapping.Where(a => a.ERPunit == row["UM"].ToString()).FirstOrDefault();
                        if (uomMapper != null)
                        {
                            lines["UOMToUOMPhysicalStockConversionFactor"] = uomMapper.ConversionFactor;
                            lines["UnitOfMeasure"] = uomMapper.SAFTunit;
                        }
                        else
                        {
                            warnUOMProductie = true;
                        }
                        lines["MovementSubType"] = type;
                        movementOfGoodsStockMovementLine.Rows.Add(lines);
                    }
                }
            }

            foreach (DataRow row in dataTableTransferuri.Rows)
            {
                // Transfers have no article-code check, so every row adds a movement, even a
                // transfer that has no detail rows.
                DataRow movement = movementOfGoodsStockMovement.NewRow();
                movement["MovementReference"] = $"T-{row["ID"]}-{row["DATA"]}";
                movement["MovementDate"] = row["DATA"];
                movement["MovementType"] = "80"; //Transfer
                movementOfGoodsStockMovement.Rows.Add(movement);
                // This counts lines within one transfer from 0, while their LineID stays the same.
                var counterIdNote = 0;
                var arrDetails = dataTableTransferuriDetalii.Select($"ID = {row["ID"]}");
                foreach (var detail in arrDetails)
                {
                    // The account comes from the first journal entry of the same note whose
                    // explanation contains the detail's code; single quotes in the code are
                    // doubled for the LIKE pattern. With no match, the account is encoded from an
                    // empty string.
                    var journalEntry = dataTableJurnal.Select($"ID_NOTA = {row["ID"]} AND EXPLICATIE LIKE '%{detail["COD"].ToString().Replace("'", "''")}%'").FirstOrDefault();
                    DataRow lines = movementOfGoodsStockMovementLine.NewRow();
                    lines["MovementReference"] = movement["MovementReference"];
                    // All lines of one transfer share the current LineID, which only advances
                    // after the transfer. For example, with lineNumber 7 and three details, the
                    // lines get LineID 7 and LineNumber 0, 1 and 2, and the next transfer starts
                    // at 8.
                    lines["LineID"] = lineNumber;
                    lines["LineNumber"] = (counterIdNote++).ToString();
                    lines["AccountID"] = Helper.EncodeAccountID(journalEntry != null ? journalEntry["CONT_C"].ToString() : "");
                    lines["CustomerID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                    lines["SupplierID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                    lines["ProductCode"] = detail["COD"];
                    lines["Quantity"] = detail["CANTITATE"];
                    lines["UnitOfMeasure"] = detail["UM"];
                    UnitOfMeasureMapper uomMapper = UOMMapping.Where(a => a.ERPunit == detail["UM"].ToString()).FirstOrDefault();
                    if (uomMapper != null)
                    {
                        lines["UOMToUOMPhysicalStockConversionFactor"] = uomMapper.ConversionFactor;
                        lines["UnitOfMeasure"] = uomMapper.SAFTunit;
                    }
                    else
                    {
                        warnUOMTransferuri = true;
                    }
                    // Movement type and subtype are both 80, which MapData counts as both received
                    // and issued.
                    lines["MovementSubType"] = "80";
                    movementOfGoodsStockMovementLine.Rows.Add(lines);
                }

                // The counter also advances for a transfer without details, so LineID values can
                // skip a number.
                lineNumber++;
            }

            // Warnings are added only after all sources are read, at most one per source, and they
            // do not stop the load.
            if (warnUOMIntrari)
            {
                headerInfo.AddStatusMessage("Exista intrari in documentul SituatieAprovizionari care nu au setata unitatea de masura!", ErrorType.Warning);
            }
            if (warnUOMVanzari)
            {
                headerInfo.AddStatusMessage("Exista intrari in documentul SituatieVanzari care nu au setata unitatea de masura!", ErrorType.Warning);
            }
            if (warnUOMConsumuri)
            {
                headerInfo.AddStatusMessage("Exista intrari in documentul SituatieConsumuri care nu au setata unitatea de masura!", ErrorType.Warning);
            }
            if (warnUOMProductie)
            {
                headerInfo.AddStatusMessage("Exista intrari in documentul SituatieProductie care nu au setata unitatea de masura!", ErrorType.Warning);
            }
            if (warnUOMTransferuri)
            {
                headerInfo.AddStatusMessage("Exista intrari in documentul Transferuri care nu au setata unitatea de masura!", ErrorType.Warning);
            }
            // The order of the tables matters: MapData reads index 0 as movements and index 1 as
            // lines.
            DataSet result = new DataSet();
            result.Tables.AddRange(new DataTable[] { movementOfGoodsStockMovement, movementOfGoodsStockMovementLine });
            return result;
        }
        /// <summary>
        /// AddCopy appends the first three template sheets in this order, which the sheet indexes
        /// used in WriteDataToExcel assume.
        /// </summary>
        protected override void CopyTemplateSheetsToDestinationWorkbook(IWorkbook sourceWorkbook, IWorkbook destWorkbook)
        {
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[0]);
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[1]);
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[2]);
        }

        /// <summary>
        /// Only the first model's three lists are written, to sheets 0, 1 and 2; an empty list
        /// writes nothing.
        /// </summary>
        protected override void WriteDataToExcel(List<FlatMovementOfgoodsEntries> models, IWorkbook workbook)
        {
            FlatMovementOfgoodsEntries data = models.FirstOrDefault();
            if (data != null)
            {
                WriteDataToExcelSheet(data.FlatMovementOfGoodsStockMovement, workbook.Worksheets[0]);
                WriteDataToExcelSheet(data.FlatMovementOfGoodsStockMovementLine, workbook.Worksheets[1]);
                WriteDataToExcelSheet(data.FlatMovementOfGoodsTotals, workbook.Worksheets[2]);
            }
        }
        /// <summary>
        /// Expects the DataSet from LoadData. A null set or one with no tables gives an empty list,
        /// and any non-empty set needs at least two tables.
        /// </summary>
        public override List<FlatMovementOfgoodsEntries> MapData(XMLHeaderVM headerInfo, DataSet data)
        {
            if (data == null || data.Tables.Count == 0)
            {
                return new List<FlatMovementOfgoodsEntries>();
            }
            // The generic base mapper is given each table together with a section name.
            var flatMovementOfGoodsStockMovement = MapData<FlatMovementOfGoodsStockMovement>(data.Tables[0], "MovementOfGoodsStockMovement");
            var flatMovementOfGoodsStockMovementLine = MapData<FlatMovementOfGoodsStockMovementLine>(data.Tables[1], "MovementOfGoodsStockMovementLine");
            // Received counts what enters the stock (10, 20, 110), issued what leaves it (30, 70,
            // 120). Subtype 80 is counted in both totals. Subtypes 110 and 120 are never produced
            // by LoadData, so they add zero.
            var totalQtyRec = flatMovementOfGoodsStockMovementLine.Where(a => a.MovementSubType == "10" || a.MovementSubType == "20" || a.MovementSubType == "80" || a.MovementSubType == "110").Sum(a => a.Quantity);
            var totalQtyIss = flatMovementOfGoodsStockMovementLine.Where(a => a.MovementSubType == "30" || a.MovementSubType == "70" || a.MovementSubType == "80" || a.MovementSubType == "120").Sum(a => a.Quantity);
            // Exactly one model with one totals row comes back. For example, lines with subtype 10
            // and quantity 5, subtype 30 and quantity 2, and subtype 80 and quantity 3 give 8
            // received, 5 issued and 3 movement lines.
            return new List<FlatMovementOfgoodsEntries>() { new FlatMovementOfgoodsEntries() { FlatMovementOfGoodsStockMovement = flatMovementOfGoodsStockMovement, FlatMovementOfGoodsStockMovementLine = flatMovementOfGoodsStockMovementLine, FlatMovementOfGoodsTotals = new List<FlatMovementOfGoodsTotals>() { new FlatMovementOfGoodsTotals() { NumberOfMovementLines = flatMovementOfGoodsStockMovementLine.Count, TotalQuantityIssued = totalQtyIss, TotalQuantityReceived = totalQtyRec } } } };
        }

    }
}

/*
 * Builds the MovementOfGoods section of an AuditFile from an Excel workbook with the sheets
 * StockMovements, StockMovementLines and Totals. Read loads each sheet, attaches ShipTo, ShipFrom
 * and TaxInformation rows to lines by LineID, then attaches line groups to movements by
 * MovementReference, and puts every movement under the totals object. While reading, the static
 * readers record in static fields whether any rows were left unlinked, and AddMissingLinksMessages
 * turns those flags into warnings. ProcessAuditFile resets the flags before loading and reports
 * them afterwards, so the flags are shared by all instances and describe only the latest read.
 */
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.Core;
using SAF_T.Core.Extensions;
using SAF_T.Core.Mapping.Base;
using SAF_T.Core.Validations;
using SAF_T.Infrastructure.Extensions;
using SAF_T.Infrastructure.Interfaces;
using static SAF_T.Core.Helper;

namespace SAF_T.Infrastructure.Implementations
{
    internal class MovementOfGoods : IProcessor
    {
        #region Fields

        /// <summary>
        /// Set when some line's ParentID matches no movement; such lines end up in no movement's
        /// line array.
        /// </summary>
        private static bool _movementLinesWithoutMovements;
        private static bool _shipTosWithNoMovementLines;
        private static bool _shipFromsWithNoMovementLines;
        private static bool _taxInfosWithNoMovementLines;
        /// <summary>
        /// A deferred query, not a list: each enumeration reruns the movement join and the Except,
        /// so AddMissingLinksMessages evaluates it again after Read has returned.
        /// </summary>
        private static IEnumerable<AuditFileSourceDocumentsMovementOfGoodsStockMovement> _movementsWithoutLines;
        #endregion

        #region Clear Warnings

        /// <summary>
        /// Must run before each read, because the fields are static and would otherwise carry
        /// warnings from an earlier file into this one's messages.
        /// </summary>
        static void ClearWarnings()
        {
            _movementLinesWithoutMovements = false;
            _shipTosWithNoMovementLines = false;
            _shipFromsWithNoMovementLines = false;
            _taxInfosWithNoMovementLines = false;
            _movementsWithoutLines = null;
        }
        #endregion

        #region Methods
        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                ClearWarnings();

                InvalidEnumValues.CurrentFileProcessed = "MovementOfGoods";
                // When the header comment marks this node to be skipped, an empty MovementOfGoods
                // is set so SourceDocuments still has the section.
                if (Helper.ShouldSkipNode(GetType().Name, HeaderInfo.HeaderComment, ""))
                {
                    File.SourceDocuments.MovementOfGoods = new AuditFileSourceDocumentsMovementOfGoods();
                }
                else
                {
                    var filePath = Path.Combine(HeaderInfo.PathToInputFiles, "MovementOfGoods" + HeaderInfo.ExcelType);
                    // The file name is fixed to MovementOfGoods plus the configured extension;
                    // only the first result is used, and an empty object replaces a missing one so
                    // later code never sees null.
                    File.SourceDocuments.MovementOfGoods = ComplexTypeReader.Read<AuditFileSourceDocumentsMovementOfGoods>(filePath, null).FirstOrDefault() ?? new AuditFileSourceDocumentsMovementOfGoods();

                }
            }
            catch (Exception ex)
            {
                // A failure while reading is recorded on the header instead of being thrown,
                // leaving MovementOfGoods as it was before the failing call.
                HeaderInfo.AddErrorMessage(ex, GetType());
            }

            // Runs even after an exception, reporting whatever flags were set before the failure.
            AddMissingLinksMessages(HeaderInfo);
        }

        public static IEnumerable<AuditFileSourceDocumentsMovementOfGoods> Read(IWorkbook workbook, string filePath)
        {
            var returned = new List<AuditFileSourceDocumentsMovementOfGoods>();

            var movements = ReadMovements(workbook, filePath);
            var movementLines = ReadMovementLines(workbook, filePath);
            var movementsBase = ReadTotals(workbook, filePath);

            // Inner join: a movement appears here only if some line group's key equals its
            // MovementReference, and CompleteMovement hands back the same object with that group's
            // lines attached. The query is lazy and first runs when ToList enumerates it below.
            var movementsWithLines = movements.Join(movementLines.GroupByParentID(), mvmnt => mvmnt.MovementReference, mvmntLine => mvmntLine.Key, (mvmnt, mvmntLine) => CompleteMovement(mvmnt, mvmntLine.ToArray()));

            // Works because CompleteMovement returns the original instances, so matched movements
            // compare equal to themselves; for example, three movements of which two have lines
            // leave one here.
            _movementsWithoutLines = movements.Except(movementsWithLines);

            var allMovements = movementsWithLines.ToList();
            // Movements without lines are appended after the linked ones, so they lose their sheet
            // position and come last.
            allMovements.AddRange(_movementsWithoutLines);

            movementsBase.StockMovement = allMovements.ToArray();

            returned.Add(movementsBase);

            // A line counts as orphaned when it is in no attached line array; movements without
            // lines are filtered out by the null check before flattening.
            _movementLinesWithoutMovements = movementLines.Except(allMovements.Where(m => m.StockMovementLine != null).SelectMany(m => m.StockMovementLine)).Any();

            return returned;
        }

        static List<AuditFileSourceDocumentsMovementOfGoodsStockMovement> ReadMovements(IWorkbook workbook, string filePath)
        {
            var worksheet = workbook.Worksheets["StockMovements"];

            string location = filePath + ", sheet-ul StockMovements";
            var lastRow = ComplexTypeReader.GetLastRowIndex(worksheet, location);

            var returned = new List<AuditFileSourceDocumentsMovementOfGoodsStockMovement>();
            // ExportData treats row 1 as the header row, so a lastRow of 1 or less means there are
            // no data rows and an empty list is returned.
            if (lastRow > 1)
            {
                var movements = worksheet.ExportData<AuditFileSourceDocumentsMovementOfGoodsStockMovement>(1, 1, lastRow, ComplexTypeReader.GetLastColumnIndex(worksheet, location), AuditFileSourceDocumentsMovementOfGoodsStockMovement.Mappings);
                returned.AddRange(movements);
            }

            return returned;
        }

        static List<AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine> ReadMovementLines(IWorkbook workbook, string filePath)
        {
            // Added to the ShipTo, ShipFrom and TaxInformation mappings so each of those rows gets
            // a ParentID filled from the LineID column, which the joins below match against
            // line.LineID.
            var primaryKeyMapping = new KeyValuePair<string, string>("LineID", "ParentID");
            var worksheet = workbook.Worksheets["StockMovementLines"];

            string location = filePath + ", sheet-ul StockMovementLines";
            var lastRow = ComplexTypeReader.GetLastRowIndex(worksheet, location);

            var lines = new List<AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine>();

            if (lastRow > 1)
            {
                var lastColumn = ComplexTypeReader.GetLastColumnIndex(worksheet, location);
                var movementLines = worksheet.ExportData<AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine>(1, 1, lastRow, lastColumn, AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.Mappings);
                // The same sheet is read four times into different types; ShipTo and ShipFrom rows
                // start at column 2 and end at fixed columns instead of the sheet's last column.
                var shipTos = worksheet.ExportData<ShippingPointStructure>(1, 2, lastRow, 21, InvoiceStructure.ShipToMappings.Concat(primaryKeyMapping));
                var shipFroms = worksheet.ExportData<ShippingPointStructure>(1, 2, lastRow, 35, InvoiceStructure.ShipFromMappings.Concat(primaryKeyMapping));
                var taxInfos = worksheet.ExportData<TaxInformationStructure>(1, 1, lastRow, lastColumn, TaxInformationStructure.Mappings.Concat(primaryKeyMapping));

                // Duplicates are removed from lines and shipping points, but not from tax infos,
                // so repeated tax rows on one line are kept as separate TaxInformation entries.
                // Shipping points without data go first, so a line keeps the one filled on any of
                // its rows.
                movementLines.RemoveDuplicates();
                shipTos.RemoveAll(st => !st.HasData());
                shipFroms.RemoveAll(sf => !sf.HasData());
                shipTos.RemoveDuplicates();
                shipFroms.RemoveDuplicates();

                // Each line is joined to its TaxInformation group and to at most one ShipTo and one
                // ShipFrom row, the lists holding one entry per LineID; unmatched lines still pass
                // through because of DefaultIfEmpty. CompleteMovementLine mutates and returns the
                // same line object.
                var linesWithShipTosFromsAndTaxInfo = movementLines.GroupJoin(taxInfos.GroupByParentID(), line => line.LineID, taxinfo => taxinfo.Key, (line, groupedTaxInfo) => new { line, groupedTaxInfo }).
                                        SelectMany(a => a.groupedTaxInfo.DefaultIfEmpty(), (a, gtaxInfo) => new { a, gtaxInfo }).
                                        GroupJoin(shipTos, g => g.a.line.LineID, shipTo => shipTo.ParentID, (a, groupedShipTo) => new { a, groupedShipTo }).
                                        SelectMany(a => a.groupedShipTo.DefaultIfEmpty(), (a, gshipTo) => new { a, gshipTo }).
                                        GroupJoin(shipFroms, a => a.a.a.a.line.LineID, shipFrom => shipFrom.ParentID, (a, groupedShipFrom) => new { a, groupedShipFrom }).
                                        SelectMany(a => a.groupedShipFrom.DefaultIfEmpty(), (a, gshipFrom) => CompleteMovementLine(a.a.a.a.a.line, a.a.gshipTo, gshipFrom, a.a.a.a.gtaxInfo?.ToList()));

                // Enumerating here runs the whole join, so ShipTo, ShipFrom and TaxInformation are
                // set on the line objects before the checks below inspect them.
                lines.AddRange(linesWithShipTosFromsAndTaxInfo);

                // Any ShipTo with data that no line ended up holding counts as unlinked; the same
                // test is applied to ShipFrom and, item by item, to TaxInformation.
                _shipTosWithNoMovementLines = shipTos.Where(st => st.HasData()).Except(movementLines.Where(l => l.ShipTo != null).Select(l => l.ShipTo)).Any();
                _shipFromsWithNoMovementLines = shipFroms.Where(sf => sf.HasData()).Except(movementLines.Where(l => l.ShipFrom != null).Select(l => l.ShipFrom)).Any();
                _taxInfosWithNoMovementLines = taxInfos.Where(t => t.HasData()).Except(movementLines.Where(l => l.TaxInformation != null).SelectMany(l => l.TaxInformation)).Any();
            }

            return lines;
        }

        static AuditFileSourceDocumentsMovementOfGoods ReadTotals(IWorkbook workbook, string filePath)
        {
            var worksheet = workbook.Worksheets["Totals"];

            string location = filePath + ", sheet-ul Totals";
            var lastRow = ComplexTypeReader.GetLastRowIndex(worksheet, location);

            if (lastRow > 1)
            {
                // Only the first data row of columns 1 to 3 is read; further rows on Totals are
                // ignored.
                return worksheet.ExportData<AuditFileSourceDocumentsMovementOfGoods>(1, 1, 2, 3, AuditFileSourceDocumentsMovementOfGoods.Mappings).First();
            }
            else
            {
                // An empty totals object still receives the movements in Read.
                return new AuditFileSourceDocumentsMovementOfGoods();
            }
        }

        static AuditFileSourceDocumentsMovementOfGoodsStockMovement CompleteMovement(AuditFileSourceDocumentsMovementOfGoodsStockMovement movement, AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine[] movementLines)
        {
            // Returns the same instance rather than a copy, which the Except in Read relies on.
            movement.StockMovementLine = movementLines;
            return movement;
        }

        static AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine CompleteMovementLine(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine movementLine, ShippingPointStructure shipTo, ShippingPointStructure shipFrom, List<TaxInformationStructure> taxInfos)
        {
            // Null means the line had no TaxInformation group, so any value already read is kept;
            // a group made only of empty rows yields an empty array.
            if (taxInfos != null)
            {
                movementLine.TaxInformation = taxInfos.Where(t => t.HasData()).ToArray();
            }

            // Empty or missing shipping points leave the line's current ShipFrom and ShipTo as
            // they were.
            if (shipFrom?.HasData() == true)
            {
                movementLine.ShipFrom = shipFrom;
            }

            if (shipTo?.HasData() == true)
            {
                movementLine.ShipTo = shipTo;
            }

            return movementLine;
        }

        private void AddMissingLinksMessages(XMLHeaderVM HeaderInfo)
        {
            // Any() evaluates the deferred query from Read here, rerunning its join against the
            // movements.
            if (_movementsWithoutLines != null && _movementsWithoutLines.Any() == true)
            {
                // This warning differs from the others: unlinked movements are still written, only
                // without lines, while the items behind the later warnings are left out entirely.
                HeaderInfo.AddStatusMessage("Exista intrari de tip StockMovement pe sheet-ul StockMovements care nu sunt legate de nici un StockMovementLine de pe sheet-ul StockMovementLines prin coloana de legatura MovementReference!", ErrorType.Warning, GetType());
            }

            if (_movementLinesWithoutMovements)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip StockMovementLine pe sheet-ul StockMovementLines care nu sunt legate de un StockMovement de pe sheet-ul StockMovements prin coloana de legatura MovementReference! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, GetType());
            }

            if (_shipTosWithNoMovementLines)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip ShipTo care nu sunt legate de un StockMovementLine prin coloana de legatura LineID pe sheet-ul StockMovementLines! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, GetType());
            }

            if (_shipFromsWithNoMovementLines)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip ShipFrom care nu sunt legate de un StockMovementLine prin coloana de legatura LineID pe sheet-ul StockMovementLines! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, GetType());
            }

            if (_taxInfosWithNoMovementLines)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip TaxInformation care nu sunt legate de un StockMovementLine prin coloana de legatura LineID pe sheet-ul StockMovementLines! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, GetType());
            }
        }
        #endregion
    }


}

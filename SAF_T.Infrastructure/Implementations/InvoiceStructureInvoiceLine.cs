/*
 * Reads invoice lines from a spreadsheet range and attaches each line's analysis, order reference,
 * tax information, ship-to and ship-from entries, which are read from the same rows and link back
 * through the LineID column. ReadInvoiceLines resets the shared warning flags, reads the file
 * named through HeaderInfo, and then reports whichever flags are set as error messages. Read
 * exports the range once per part, joins each part to the lines by LineID, and sets a flag for
 * each part that has filled entries left unattached. The flags and invoiceLineType are static, so
 * their values carry from one call to the next until they are reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SAF_T.Core;
using SAF_T.Core.Extensions;
using SAF_T.Core.Mapping.Base;
using SAF_T.Core.Validations;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.Infrastructure.Extensions;
using Syncfusion.XlsIO;

namespace SAF_T.Infrastructure.Implementations
{
    internal class InvoiceStructureInvoiceLine
    {
        /// <summary>
        /// Added to each child mapping so the LineID column is read into ParentID, which the joins
        /// in Read then match against a line's LineID.
        /// </summary>
        private static readonly KeyValuePair<string, string> primaryKeyMapping = new KeyValuePair<string, string>("LineID", "ParentID");
        /// <summary>
        /// Set by ReadInvoiceLines to "Purchase" only for the file named PurchaseInvoiceLine and to
        /// "Sales" for every other name; the missing-link messages use it.
        /// </summary>
        private static string invoiceLineType = string.Empty;

        /// <summary>
        /// Each flag is set by Read when filled entries of that part match no line, and
        /// AddMissingLinksMessages reports it.
        /// </summary>
        private static bool _analysisWithNoInvoiceLines;
        private static bool _refsWithNoInvoiceLines;
        private static bool _shipTosWithNoInvoiceLines;
        private static bool _shipFromsWithNoInvoiceLines;
        private static bool _taxInfosWithNoInvoiceLines;

        private static void ClearWarnings()
        {
            _analysisWithNoInvoiceLines = false;
            _refsWithNoInvoiceLines = false;
            _shipTosWithNoInvoiceLines = false;
            _shipFromsWithNoInvoiceLines = false;
            _taxInfosWithNoInvoiceLines = false;
        }

        /// <summary>
        /// Returns an empty list when the node is skipped and null when anything throws, so callers
        /// can tell the two cases apart. ClearWarnings runs first so flags left by an earlier file
        /// are not reported again.
        /// </summary>
        public static List<SAF_T.Core.InvoiceStructureInvoiceLine> ReadInvoiceLines(XMLHeaderVM HeaderInfo, string InvoiceLineFileName)
        {
            try
            {
                ClearWarnings();
                InvalidEnumValues.CurrentFileProcessed = InvoiceLineFileName;
                if (Helper.ShouldSkipNode(InvoiceLineFileName, HeaderInfo.HeaderComment))
                {
                    return new List<SAF_T.Core.InvoiceStructureInvoiceLine>();
                }

                var result = ComplexTypeReader.Read<SAF_T.Core.InvoiceStructureInvoiceLine>(
                        System.IO.Path.Combine(HeaderInfo.PathToInputFiles, InvoiceLineFileName + HeaderInfo.ExcelType));
                
                // Set before AddMissingLinksMessages, which builds its texts and source name from
                // it. For example, PurchaseInvoiceLine gives the source PurchaseInvoiceLine, and
                // any other file name gives SalesInvoiceLine.
                invoiceLineType = InvoiceLineFileName == "PurchaseInvoiceLine" ? "Purchase" : "Sales";
                
                AddMissingLinksMessages(HeaderInfo);
                
                return result.ToList();
            }
            catch (Exception ex)
            {
                // A failure in the skip check, the read or the reporting is recorded on HeaderInfo
                // against this class.
                HeaderInfo.AddErrorMessage(ex, typeof(InvoiceStructureInvoiceLine));
                return null;
            }
        }

        /// <summary>
        /// Every part is exported from the same block of rows with its own column mappings, so one
        /// row can carry a line and its child entries at once.
        /// </summary>
        public static IEnumerable<SAF_T.Core.InvoiceStructureInvoiceLine> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var invoiceLines = new List<SAF_T.Core.InvoiceStructureInvoiceLine>();

            // When lastRowIndex is 1 or less, nothing is exported, the flags keep their current
            // values and an empty list is returned.
            if (lastRowIndex > 1)
            {
                var invoiceLinesList = worksheet.ExportData<SAF_T.Core.InvoiceStructureInvoiceLine>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, SAF_T.Core.InvoiceStructureInvoiceLine.Mappings);
                // The three child lists get the extra LineID to ParentID mapping and are grouped
                // by ParentID for the joins below.
                var analysisList = worksheet.ExportData<AnalysisStructure>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, AnalysisStructure.Mappings.Concat(primaryKeyMapping));
                var referencesList = worksheet.ExportData<InvoiceStructureInvoiceLineOrderReferences>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, InvoiceStructureInvoiceLineOrderReferences.Mappings.Concat(primaryKeyMapping));
                var taxInfoList = worksheet.ExportData<TaxInformationStructure>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, TaxInformationStructure.InvoiceLineMappings.Concat(primaryKeyMapping));
                // ShipTo and ShipFrom are read from the fixed start columns 11 and 25 instead of
                // firstColumnIndex. They match lines directly on ParentID, without grouping.
                var shipToList = worksheet.ExportData<ShippingPointStructure>(firstRowIndex, 11, lastRowIndex, lastColumnIndex, InvoiceStructure.ShipToMappings.Concat(primaryKeyMapping));
                var shipFromList = worksheet.ExportData<ShippingPointStructure>(firstRowIndex, 25, lastRowIndex, lastColumnIndex, InvoiceStructure.ShipFromMappings.Concat(primaryKeyMapping));

                // Duplicates are removed before the joins. Repeated identical rows would otherwise
                // multiply the joined results for the same LineID. Shipping points without data
                // go first, so a line keeps the one filled on any of its rows.
                invoiceLinesList.RemoveDuplicates();
                shipToList.RemoveAll(st => !st.HasData());
                shipFromList.RemoveAll(sf => !sf.HasData());
                shipToList.RemoveDuplicates();
                shipFromList.RemoveDuplicates();

                // Each group join is followed by SelectMany over DefaultIfEmpty, so a line with no
                // matching entries still appears once, with null for that part. The ShipTo and
                // ShipFrom lists hold at most one entry per LineID, so each line yields one
                // result. Each nested "a" level adds one pair of anonymous wrappers, which is why
                // the key selectors go deeper at each step.
                var lines = invoiceLinesList.GroupJoin(analysisList.GroupByParentID(),
                        line => line.LineID,
                        analys => analys.Key,
                        (line, groupedAnalysis) => new { line, groupedAnalysis })
                    .SelectMany(a => a.groupedAnalysis.DefaultIfEmpty(), (a, ganalysis) => new { a, ganalysis })
                    .GroupJoin(referencesList.GroupByParentID(),
                        a => a.a.line.LineID,
                        reff => reff.Key,
                        (a, groupedReff) => new { a, groupedReff })
                    .SelectMany(a => a.groupedReff.DefaultIfEmpty(), (a, greff) => new { a, greff })
                    .GroupJoin(taxInfoList.GroupByParentID(),
                        a => a.a.a.a.line.LineID,
                        tax => tax.Key,
                        (a, groupedTax) => new { a, groupedTax })
                    .SelectMany(a => a.groupedTax.DefaultIfEmpty(), (a, gtax) => new { a, gtax })
                    .GroupJoin(shipToList,
                        a => a.a.a.a.a.a.line.LineID,
                        shipTo => shipTo.ParentID,
                        (a, groupedShipTo) => new { a, groupedShipTo })
                    .SelectMany(a => a.groupedShipTo.DefaultIfEmpty(), (a, gshipTo) => new { a, gshipTo })
                    .GroupJoin(shipFromList,
                        a => a.a.a.a.a.a.a.a.line.LineID,
                        shipFrom => shipFrom.ParentID,
                        (a, groupedShipFrom) => new { a, groupedShipFrom })
                    .SelectMany(a => a.groupedShipFrom.DefaultIfEmpty(), (a, gshipFrom) => new { a, gshipFrom }).Select(
                        n => CompleteInvoiceLine(n.a.a.a.a.a.a.a.a.a.line, n.a.a.a.a.a.a.a.a.ganalysis?.ToList() 
                            , n.a.a.a.a.a.a.greff?.ToList(), n.a.a.a.a.gtax?.ToList(), n.a.a.gshipTo, n.gshipFrom));

                // ToList runs the query. Because CompleteInvoiceLine changes the line objects held
                // in invoiceLinesList, the checks below must come after this point to see the
                // attached parts.
                invoiceLines.AddRange(lines.ToList());

                // A filled analysis entry counts as unattached when no completed line holds it,
                // with Except comparing by the element type's equality. The same test is repeated
                // for each of the other parts.
                _analysisWithNoInvoiceLines = analysisList.Where(a => a.HasData()).Except(invoiceLinesList.Where(l => l.Analysis != null).SelectMany(l => l.Analysis)).Any();
                _refsWithNoInvoiceLines = referencesList.Where(r => r.HasData()).Except(invoiceLinesList.Where(l => l.OrderReferences != null).SelectMany(l => l.OrderReferences)).Any();
                _shipTosWithNoInvoiceLines = shipToList.Where(st => st.HasData()).Except(invoiceLinesList.Where(l => l.ShipTo != null).Select(l => l.ShipTo)).Any();
                _shipFromsWithNoInvoiceLines = shipFromList.Where(sf => sf.HasData()).Except(invoiceLinesList.Where(l => l.ShipFrom != null).Select(l => l.ShipFrom)).Any();
                _taxInfosWithNoInvoiceLines = taxInfoList.Where(t => t.HasData()).Except(invoiceLinesList.Where(l => l.TaxInformation != null).SelectMany(l => l.TaxInformation)).Any();
            }

            return invoiceLines;
        }

        /// <summary>
        /// Attaches the joined parts to the line in place and returns the same object. A null list,
        /// which means no match, leaves that property untouched, while a matched list with no
        /// filled entries gives an empty array.
        /// </summary>
        private static SAF_T.Core.InvoiceStructureInvoiceLine CompleteInvoiceLine(SAF_T.Core.InvoiceStructureInvoiceLine line
            , List<AnalysisStructure> analysis
            , List<InvoiceStructureInvoiceLineOrderReferences> references
            , List<TaxInformationStructure> taxInfo
            , ShippingPointStructure shipTo
            , ShippingPointStructure shipFrom)
        {
            line.FixChoices();

            if (analysis != null)
            {
                // Rows that carry only a line leave empty child objects behind, so only entries
                // with data are kept.
                line.Analysis = analysis.Where(a => a.HasData()).ToArray();
            }

            if (references != null)
            {
                line.OrderReferences = references.Where(a => a.HasData()).ToArray();
            }

            if (taxInfo != null)
            {
                line.TaxInformation = taxInfo.Where(a => a.HasData()).ToArray();
            }

            // Ship points are assigned only when they hold data, so an empty one never replaces a
            // value the line already has.
            if (shipFrom?.HasData() == true)
            {
                line.ShipFrom = shipFrom;
            }

            if (shipTo?.HasData() == true)
            {
                line.ShipTo = shipTo;
            }

            return line;
        }

        /// <summary>
        /// Adds one Error-level status message for each set flag, up to five. Each message says
        /// that entries of that part are not linked to an invoice line through LineID and will be
        /// missing from the generated XML.
        /// </summary>
        private static void AddMissingLinksMessages(XMLHeaderVM HeaderInfo)
        {
            if (_analysisWithNoInvoiceLines)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip Analysis care nu sunt legate de un " + invoiceLineType + 
                                            " InvoiceLine prin coloana de legatura LineID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Error,
                    invoiceLineType + "InvoiceLine");
            }
            if (_refsWithNoInvoiceLines)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip OrderReferences care nu sunt legate de un " + invoiceLineType + 
                                            " InvoiceLine prin coloana de legatura LineID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Error,
                    invoiceLineType + "InvoiceLine");
            }
            if (_shipTosWithNoInvoiceLines)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip ShipTo care nu sunt legate de un " + invoiceLineType + 
                                            " InvoiceLine prin coloana de legatura LineID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Error,
                    invoiceLineType + "InvoiceLine");
            }
            if (_shipFromsWithNoInvoiceLines)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip ShipFrom care nu sunt legate de un " + invoiceLineType + 
                                            " InvoiceLine prin coloana de legatura LineID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Error,
                    invoiceLineType + "InvoiceLine");
            }
            // The order of these checks only sets the order in which the messages are added.
            if (_taxInfosWithNoInvoiceLines)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip TaxInformation care nu sunt legate de un " + invoiceLineType + 
                                            " InvoiceLine prin coloana de legatura LineID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Error,
                    invoiceLineType + "InvoiceLine");
            }
        }
    }
}

using SAF_T.Core;
using SAF_T.Core.Extensions;
using SAF_T.Core.Mapping.Base;
using SAF_T.DataModel;
using SAF_T.Infrastructure.Extensions;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SAF_T.Infrastructure.Implementations
{
    /// <summary>
    /// What SalesInvoices and PurchaseInvoices share: the invoice rows of their sheet, with the
    /// ShipTo, ShipFrom, settlement and tax columns of the same rows, and the lines of the
    /// invoice-line file.
    /// </summary>
    internal static class InvoiceReader
    {
        /// <summary>
        /// The ShipTo and ShipFrom blocks are read from their own first columns, as on the
        /// invoice-line sheet; the customer or supplier block starts at column 5, after InvoiceNo.
        /// </summary>
        private const int partyInfoColumnIndex = 5;
        private const int shipToColumnIndex = 22;
        private const int shipFromColumnIndex = 36;

        /// <summary>
        /// The ID column links every block of a row, and the lines' InvoiceID, to its invoice.
        /// </summary>
        private static readonly KeyValuePair<string, string> primaryKeyMapping = new KeyValuePair<string, string>("ID", "ParentID");

        /// <summary>
        /// Reads the section file (totals and invoices) and gives the invoices the lines of
        /// lineFileName. A skipped section, or a file with no data row, gives an empty section.
        /// </summary>
        public static T ReadSection<T>(XMLHeaderVM HeaderInfo, string sectionName, string lineFileName, Func<T, InvoiceStructure[]> invoices) where T : new()
        {
            if (Helper.ShouldSkipNode(sectionName, HeaderInfo.HeaderComment))
                return new T();

            var section = ComplexTypeReader.Read<T>(Path.Combine(HeaderInfo.PathToInputFiles, sectionName + HeaderInfo.ExcelType)).FirstOrDefault() ?? new T();
            AddInvoiceLines(invoices(section), InvoiceStructureInvoiceLine.ReadInvoiceLines(HeaderInfo, lineFileName));
            return section;
        }

        /// <summary>
        /// An invoice with several tax entries takes several rows with the same ID: the first of
        /// them gives the invoice, with its customer or supplier, and every row gives one
        /// TaxInformationTotals entry.
        /// </summary>
        public static InvoiceStructure[] ReadInvoices<TPartyInfo>(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex,
            Dictionary<string, string> partyInfoMappings, Func<InvoiceStructure, TPartyInfo, InvoiceStructure> addPartyInfo) where TPartyInfo : BaseStructure, IBaseElement<TPartyInfo>, new()
        {
            var invoices = worksheet.ExportData<InvoiceStructure>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, InvoiceStructure.Mappings);
            var partyInfos = worksheet.ExportData<TPartyInfo>(firstRowIndex, partyInfoColumnIndex, lastRowIndex, lastColumnIndex, partyInfoMappings.Concat(primaryKeyMapping));
            var shipTos = worksheet.ExportData<ShippingPointStructure>(firstRowIndex, shipToColumnIndex, lastRowIndex, lastColumnIndex, InvoiceStructure.ShipToMappings.Concat(primaryKeyMapping));
            var shipFroms = worksheet.ExportData<ShippingPointStructure>(firstRowIndex, shipFromColumnIndex, lastRowIndex, lastColumnIndex, InvoiceStructure.ShipFromMappings.Concat(primaryKeyMapping));
            var settlements = worksheet.ExportData<InvoiceStructureInvoiceSettlement>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, InvoiceStructureInvoiceSettlement.Mappings.Concat(primaryKeyMapping));
            var taxInfos = worksheet.ExportData<TaxInformationStructure>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, TaxInformationStructure.InvoiceLineMappings.Concat(primaryKeyMapping));

            invoices.RemoveDuplicates();
            partyInfos.RemoveDuplicates();
            shipTos.RemoveDuplicates();
            shipFroms.RemoveDuplicates();
            settlements.RemoveDuplicates();

            return (from invoice in invoices
                    join partyInfo in partyInfos on invoice.ID equals partyInfo.ParentID into groupedPartyInfo
                    join shipTo in shipTos on invoice.ID equals shipTo.ParentID into groupedShipTo
                    join shipFrom in shipFroms on invoice.ID equals shipFrom.ParentID into groupedShipFrom
                    join settlement in settlements on invoice.ID equals settlement.ParentID into groupedSettlement
                    join taxes in taxInfos.GroupByParentID() on invoice.ID equals taxes.Key into groupedTaxes
                    select addPartyInfo(invoice.CompleteInvoiceStructure(invoice,
                        groupedShipTo.FirstOrDefault(),
                        groupedShipFrom.FirstOrDefault(),
                        groupedSettlement.FirstOrDefault(),
                        groupedTaxes.FirstOrDefault()?.ToList()),
                        groupedPartyInfo.FirstOrDefault()))
                   .ToArray();
        }

        /// <summary>
        /// Gives each invoice the lines whose InvoiceID is its ID. A null list, when the line file
        /// could not be read, leaves the invoices without lines.
        /// </summary>
        private static void AddInvoiceLines(InvoiceStructure[] invoices, List<SAF_T.Core.InvoiceStructureInvoiceLine> invoiceLines)
        {
            if (invoices == null || invoiceLines == null)
                return;

            var linesByInvoice = invoiceLines.Where(line => line.ParentID != null).GroupByParentID().ToDictionary(g => g.Key, g => g.ToArray());
            foreach (var invoice in invoices.Where(i => i.ID != null && linesByInvoice.ContainsKey(i.ID)))
                invoice.InvoiceLine = linesByInvoice[invoice.ID];
        }
    }
}

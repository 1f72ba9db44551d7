/*
 * Builds SourceDocuments.PurchaseInvoices by passing InvoiceReader.ReadSection the sheet names and
 * a selector for the Invoice array. Read returns at most one section object per worksheet. Any
 * failure is recorded on HeaderInfo instead of being thrown.
 */
using SAF_T.Core;
using SAF_T.Core.Validations;
using SAF_T.DataModel;
using SAF_T.Infrastructure.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAF_T.Infrastructure.Implementations
{
    /// <summary>
    /// Fills SourceDocuments.PurchaseInvoices from the PurchaseInvoices sheet (totals and invoices)
    /// and the PurchaseInvoiceLine sheet (their lines).
    /// </summary>
    internal class PurchaseInvoices : IProcessor
    {
        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                InvalidEnumValues.CurrentFileProcessed = nameof(PurchaseInvoices);
                File.SourceDocuments.PurchaseInvoices = InvoiceReader.ReadSection<AuditFileSourceDocumentsPurchaseInvoices>(HeaderInfo, nameof(PurchaseInvoices), "PurchaseInvoiceLine", s => s.Invoice);
            }
            catch (Exception ex)
            {
                // Any exception from the reader is logged here instead, and
                // File.SourceDocuments.PurchaseInvoices then keeps its earlier value.
                HeaderInfo.AddErrorMessage(ex, GetType());
            }
        }

        /// <summary>
        /// Totals come from the first data row; every row gives an invoice, with the supplier
        /// columns as its SupplierInfo.
        /// </summary>
        public static IEnumerable<AuditFileSourceDocumentsPurchaseInvoices> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var result = new List<AuditFileSourceDocumentsPurchaseInvoices>();

            // A last row of 1 means the sheet holds at most a header row, so the result stays
            // empty.
            if (lastRowIndex > 1)
            {
                // Rows 1 to 2 are fixed here, whatever firstRowIndex is; First throws if that
                // range yields nothing.
                var purchaseInvoices = worksheet.ExportData<AuditFileSourceDocumentsPurchaseInvoices>(1, 1, 2, lastColumnIndex, AuditFileSourceDocumentsPurchaseInvoices.Mappings).First();
                // The callback passes the invoice as both target and first argument of
                // AddSupplierInfo.
                purchaseInvoices.Invoice = InvoiceReader.ReadInvoices<InvoiceStructureSupplierInfo>(worksheet, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex,
                    InvoiceStructureSupplierInfo.Mappings, (invoice, supplierInfo) => invoice.AddSupplierInfo(invoice, supplierInfo));
                result.Add(purchaseInvoices);
            }

            // An empty list, not null, when there are no data rows.
            return result;
        }
    }
}

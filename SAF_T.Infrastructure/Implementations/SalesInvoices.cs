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
    /// Fills SourceDocuments.SalesInvoices from the SalesInvoices sheet (totals and invoices) and
    /// the SalesInvoiceLine sheet (their lines).
    /// </summary>
    internal class SalesInvoices : IProcessor
    {
        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                InvalidEnumValues.CurrentFileProcessed = nameof(SalesInvoices);
                File.SourceDocuments.SalesInvoices = InvoiceReader.ReadSection<AuditFileSourceDocumentsSalesInvoices>(HeaderInfo, nameof(SalesInvoices), "SalesInvoiceLine", s => s.Invoice);
            }
            catch (Exception ex)
            {
                HeaderInfo.AddErrorMessage(ex, GetType());
            }
        }

        /// <summary>
        /// Totals come from the first data row; every row gives an invoice, with the customer
        /// columns as its CustomerInfo.
        /// </summary>
        public static IEnumerable<AuditFileSourceDocumentsSalesInvoices> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var result = new List<AuditFileSourceDocumentsSalesInvoices>();

            if (lastRowIndex > 1)
            {
                var salesInvoices = worksheet.ExportData<AuditFileSourceDocumentsSalesInvoices>(1, 1, 2, lastColumnIndex, AuditFileSourceDocumentsSalesInvoices.Mappings).First();
                salesInvoices.Invoice = InvoiceReader.ReadInvoices<InvoiceStructureCustomerInfo>(worksheet, firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex,
                    InvoiceStructureCustomerInfo.Mappings, (invoice, customerInfo) => invoice.AddCustomerInfo(invoice, customerInfo));
                result.Add(salesInvoices);
            }

            return result;
        }
    }
}

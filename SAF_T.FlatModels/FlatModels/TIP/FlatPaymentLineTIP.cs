/*
 * Holds one payment line as a flat object with no behaviour of its own, so any property that was
 * never set stays null. PaymentLineAmount, PaymentLineCurrencyAmount, TaxAmount and
 * TaxCurrencyAmount are double?, while the analysis figures, exchange rates and tax percentage are
 * strings and need parsing before any arithmetic.
 */
namespace SAF_T.FlatModels.FlatModels.TIP
{
    using System;

    public class FlatPaymentLineTIP : FlatModel
    {
        public string LineNumber { get; set; }

        public string SourceDocumentID { get; set; }

        public string AccountID { get; set; }

        public string AnalysisType { get; set; }

        public string AnalysisID { get; set; }

        public string AnalysisAmount { get; set; }

        public string AnalysisCurrencyCode { get; set; }

        public string AnalysisCurrencyAmount { get; set; }

        public string AnalysisExchangeRate { get; set; }

        public string CustomerID { get; set; }

        public string SupplierID { get; set; }

        public DateTime? TaxPointDate { get; set; }

        public string Description { get; set; }

        public string DebitCreditIndicator { get; set; }

        /// <summary>
        /// Null rather than 0 when unset, so a total built from several lines has to decide how to
        /// treat a line with no amount.
        /// </summary>
        public double? PaymentLineAmount { get; set; }

        public string PaymentLineCurrencyCode { get; set; }

        public double? PaymentLineCurrencyAmount { get; set; }

        public string PaymentLineExchangeRate { get; set; }

        public string TaxType { get; set; }

        public string TaxCode { get; set; }

        public string TaxPercentage { get; set; }

        public string TaxBase { get; set; }

        public string TaxBaseDescription { get; set; }

        /// <summary>
        /// A double? here but a string on FlatPaymentTIP.TaxAmount, so comparing a line's tax with
        /// its payment's tax needs a conversion first.
        /// </summary>
        public double? TaxAmount { get; set; }

        public string TaxCurrencyCode { get; set; }

        public double? TaxCurrencyAmount { get; set; }

        public string TaxExchangeRate { get; set; }

        public string TaxExemptionReason { get; set; }

        public string TaxDeclarationPeriod { get; set; }

        /// <summary>
        /// Text, matching the text ID on FlatPaymentTIP; unlike FlatSalesInvoice and
        /// FlatPurchaseInvoice, both keys here are strings.
        /// </summary>
        public string PaymentID { get; set; }

        /// <summary>
        /// Kept apart from LineNumber. Both are strings, so sorting by either compares text: "10"
        /// sorts before "9".
        /// </summary>
        public string LineID { get; set; }
    }
}

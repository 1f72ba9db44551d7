/*
 * Holds one payment as a flat object, with its lines held in separate FlatPaymentLineTIP objects.
 * Dates are DateTime? and null when absent. TotalDebit and TotalCredit are double?, while every
 * other figure is a string, including the settlement amounts, the tax amounts, NetTotal and
 * GrossTotal.
 */
namespace SAF_T.FlatModels.FlatModels.TIP
{
    using System;

    public class FlatPaymentTIP : FlatModel
    {
        public string NumberOfEntries { get; set; }

        /// <summary>
        /// TotalDebit and TotalCredit sit on each payment object next to the per-payment fields;
        /// either is null when not set.
        /// </summary>
        public double? TotalDebit { get; set; }

        public double? TotalCredit { get; set; }

        public string PaymentRefNo { get; set; }

        public string Period { get; set; }

        public string PeriodYear { get; set; }

        public string TransactionID { get; set; }

        public DateTime? TransactionDate { get; set; }

        public string PaymentMethod { get; set; }

        public string Description { get; set; }

        public string BatchID { get; set; }

        public string SystemID { get; set; }

        public string SourceID { get; set; }

        /// <summary>
        /// Each settlement and tax field occurs once, so a payment holds at most one settlement
        /// entry and one tax entry.
        /// </summary>
        public string SettlementDiscount { get; set; }

        public string SettlementAmount { get; set; }

        public string SettlementCurrencyCode { get; set; }

        public string SettlementCurrencyAmount { get; set; }

        public string SettlementExchangeRate { get; set; }

        public DateTime? SettlementDate { get; set; }

        public string PaymentMechanism { get; set; }

        public string TaxType { get; set; }

        public string TaxCode { get; set; }

        public string TaxPercentage { get; set; }

        public string TaxBase { get; set; }

        public string TaxBaseDescription { get; set; }

        public string TaxAmount { get; set; }

        public string TaxCurrencyCode { get; set; }

        public string TaxCurrencyAmount { get; set; }

        public string TaxExchangeRate { get; set; }

        public string TaxExemptionReason { get; set; }

        public string TaxDeclarationPeriod { get; set; }

        /// <summary>
        /// NetTotal and GrossTotal are strings. Checking them against the double? line amounts
        /// means parsing first, for example "100.00" to 100.0.
        /// </summary>
        public string NetTotal { get; set; }

        public string GrossTotal { get; set; }

        /// <summary>
        /// Text, whereas FlatSalesInvoice and FlatPurchaseInvoice use a numeric ID;
        /// FlatPaymentLineTIP.PaymentID refers back to it.
        /// </summary>
        public string ID { get; set; }
    }
}

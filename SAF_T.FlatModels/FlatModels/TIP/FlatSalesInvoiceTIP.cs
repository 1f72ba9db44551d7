/*
 * Holds one sales invoice header as a flat row of public auto-properties on FlatModel. Its
 * properties mirror the purchase invoice header, with CustomerID in place of SupplierID, so the
 * two can be filled by parallel code. It has no constructor and no logic: every property starts
 * null and keeps whatever is assigned. Its lines live in the separate sales line class.
 */
using System;

namespace SAF_T.FlatModels.FlatModels.TIP
{
    public class FlatSalesInvoiceTIP : FlatModel
    {
        /// <summary>
        /// NumberOfEntries is text, while TotalDebit and TotalCredit are double?, so the count
        /// needs parsing and a null total means unset rather than zero.
        /// </summary>
        public string NumberOfEntries { get; set; }
        public double? TotalDebit { get; set; }
        public double? TotalCredit { get; set; }
        public string InvoiceNo { get; set; }
        public string CustomerID { get; set; }
        public string Name { get; set; }
        public string StreetName { get; set; }
        public string Number { get; set; }
        public string AdditionalAddressDetail { get; set; }
        public string Building { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Region { get; set; }
        public string Country { get; set; }
        public string AddressType { get; set; }
        public string AccountID { get; set; }
        public string BranchStoreNumber { get; set; }
        public string Period { get; set; }
        public string PeriodYear { get; set; }
        /// <summary>
        /// InvoiceDate and GLPostingDate are independent nullable dates, and nothing here requires
        /// them to match or follow a particular order.
        /// </summary>
        public DateTime? InvoiceDate { get; set; }
        public string InvoiceType { get; set; }
        public string ShipToDeliveryID { get; set; }
        public DateTime? ShipToDeliveryDate { get; set; }
        public string ShipToWarehouseID { get; set; }
        public string ShipToLocationID { get; set; }
        public string ShipToUCR { get; set; }
        public string ShipToStreetName { get; set; }
        public string ShipToNumber { get; set; }
        public string ShipToAdditionalAddressDetail { get; set; }
        public string ShipToBuilding { get; set; }
        public string ShipToCity { get; set; }
        public string ShipToPostalCode { get; set; }
        public string ShipToRegion { get; set; }
        public string ShipToCountry { get; set; }
        public string ShipToAddressType { get; set; }
        public string ShipFromDeliveryID { get; set; }
        public DateTime? ShipFromDeliveryDate { get; set; }
        public string ShipFromWarehouseID { get; set; }
        public string ShipFromLocationID { get; set; }
        public string ShipFromUCR { get; set; }
        public string ShipFromStreetName { get; set; }
        public string ShipFromNumber { get; set; }
        public string ShipFromAdditionalAddressDetail { get; set; }
        public string ShipFromBuilding { get; set; }
        public string ShipFromCity { get; set; }
        public string ShipFromPostalCode { get; set; }
        public string ShipFromRegion { get; set; }
        public string ShipFromCountry { get; set; }
        public string ShipFromAddressType { get; set; }
        public string PaymentTerms { get; set; }
        public string SelfBillingIndicator { get; set; }
        public string SourceID { get; set; }
        public DateTime? GLPostingDate { get; set; }
        public string BatchID { get; set; }
        public string SystemID { get; set; }
        public string TransactionID { get; set; }
        public string ReceiptNumbers { get; set; }
        /// <summary>
        /// The settlement discount, amounts, currency code and exchange rate are all strings, and
        /// only SettlementDate is typed, so any arithmetic on settlement values needs explicit
        /// parsing.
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
        /// <summary>
        /// TaxAmount and TaxCurrencyAmount are strings here but double? on the sales line class, so
        /// values summed from lines must be formatted as text before they are stored.
        /// </summary>
        public string TaxAmount { get; set; }
        public string TaxCurrencyCode { get; set; }
        public string TaxCurrencyAmount { get; set; }
        public string TaxExchangeRate { get; set; }
        public string TaxExemptionReason { get; set; }
        public string TaxDeclarationPeriod { get; set; }
        public string ShippingCostsAmountTotal { get; set; }
        /// <summary>
        /// GrossTotal is a free string, with no relation to NetTotal or ShippingCostsAmountTotal
        /// enforced here.
        /// </summary>
        public string NetTotal { get; set; }
        public string GrossTotal { get; set; }
        /// <summary>
        /// ID is a plain string, and the class does nothing to keep it unique or non-empty.
        /// </summary>
        public string ID { get; set; }
    }
}

/*
 * Holds one sales invoice flattened into a single object. The customer's name and address, the
 * ship-to and ship-from delivery blocks, the settlement details, the tax details and the totals
 * each appear once as plain properties. Lines live in separate FlatSalesInvoiceLine objects, whose
 * InvoiceID has the same double? type as ID here. Dates are DateTime? and null when absent;
 * amounts other than TotalDebit and TotalCredit are strings.
 */
namespace SAF_T.FlatModels
{
    using System;

    public class FlatSalesInvoice : FlatModel
    {
        public string NumberOfEntries { get; set; }

        /// <summary>
        /// TotalDebit and TotalCredit are stored on every invoice object next to the per-invoice
        /// fields, and each is null when unset.
        /// </summary>
        public double? TotalDebit { get; set; }

        public double? TotalCredit { get; set; }

        public string InvoiceNo { get; set; }

        /// <summary>
        /// A string, held as given; nothing here checks it.
        /// </summary>
        public string CustomerID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The invoice holds one unprefixed address; a second one for the customer has no field
        /// here.
        /// </summary>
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

        public DateTime? InvoiceDate { get; set; }

        public string InvoiceType { get; set; }

        /// <summary>
        /// The ShipTo group repeats the address fields under a prefix and is filled independently
        /// of the address above.
        /// </summary>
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

        /// <summary>
        /// ShipFrom mirrors ShipTo field for field, so each invoice can record at most one delivery
        /// in each direction.
        /// </summary>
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

        /// <summary>
        /// A single string rather than a list.
        /// </summary>
        public string ReceiptNumbers { get; set; }

        public string SettlementDiscount { get; set; }

        public string SettlementAmount { get; set; }

        public string SettlementCurrencyCode { get; set; }

        public string SettlementCurrencyAmount { get; set; }

        public string SettlementExchangeRate { get; set; }

        public DateTime? SettlementDate { get; set; }

        public string PaymentMechanism { get; set; }

        /// <summary>
        /// There is room for only one tax entry per invoice. TaxPercentage is a string here but a
        /// double? in FlatTaxTable, so matching a rate against the tax table requires a conversion.
        /// </summary>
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
        /// This and the totals below are strings, while the lines' InvoiceLineAmount is double?, so
        /// reconciling them requires parsing, for example "250.00" to 250.0.
        /// </summary>
        public string ShippingCostsAmountTotal { get; set; }

        public string NetTotal { get; set; }

        public string GrossTotal { get; set; }

        /// <summary>
        /// A nullable double. Integers up to 2^53 are exact, so == against
        /// FlatSalesInvoiceLine.InvoiceID works for whole-number keys.
        /// </summary>
        public double? ID { get; set; }
    }
}

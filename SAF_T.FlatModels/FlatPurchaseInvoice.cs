/*
 * Holds one purchase invoice flattened into a single object. The supplier's name and address, the
 * ship-to and ship-from delivery blocks, the settlement details, the tax details and the totals
 * each appear once as plain properties. Lines live in separate FlatPurchaseInvoiceLine objects,
 * whose InvoiceID has the same double? type as ID here. Dates are DateTime? and null when absent;
 * amounts other than TotalDebit and TotalCredit are strings.
 */
namespace SAF_T.FlatModels
{
    using System;

    public class FlatPurchaseInvoice : FlatModel
    {
        public string NumberOfEntries { get; set; }

        /// <summary>
        /// TotalDebit and TotalCredit are stored on every invoice object alongside the per-invoice
        /// fields, and each is null when unset.
        /// </summary>
        public double? TotalDebit { get; set; }

        public double? TotalCredit { get; set; }

        public string InvoiceNo { get; set; }

        /// <summary>
        /// A string, the same type as FlatSupplier.SupplierID, so the two can be compared directly.
        /// </summary>
        public string SupplierID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The invoice holds one unprefixed address; it has no field for a second one.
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
        /// The ShipTo group repeats the address fields under a prefix and is set independently of
        /// the address above, so the same street may have to be filled in twice.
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
        /// The ShipFrom group mirrors ShipTo field for field. Each invoice can carry at most one
        /// delivery in each direction.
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
        /// Held as a single string, not a list.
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
        /// The invoice has room for only one tax entry. TaxPercentage here is a string but a
        /// double? in FlatTaxTable, so looking up a rate in the tax table requires a conversion.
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
        /// This and the totals below are strings, unlike the double? InvoiceLineAmount on the
        /// lines, so any check of the totals against the lines has to parse them.
        /// </summary>
        public string ShippingCostsAmountTotal { get; set; }

        public string NetTotal { get; set; }

        public string GrossTotal { get; set; }

        /// <summary>
        /// A nullable double. Whole numbers up to 2^53 are held exactly, so integer keys compare
        /// reliably with == against FlatPurchaseInvoiceLine.InvoiceID.
        /// </summary>
        public double? ID { get; set; }
    }
}

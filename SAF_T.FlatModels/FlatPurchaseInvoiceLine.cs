/*
 * Holds one purchase invoice line, flattened so that the analysis details, order reference,
 * ship-to and ship-from delivery, product, quantity and price, line amount, shipping costs and tax
 * each appear once as plain properties. InvoiceID has the same double? type as
 * FlatPurchaseInvoice.ID, while LineNumber and LineID are strings. Quantity, UnitPrice, the line
 * amounts and the tax amounts are double?; the exchange rates, conversion factor, percentages and
 * shipping costs stay strings.
 */
namespace SAF_T.FlatModels
{
    using System;

    public class FlatPurchaseInvoiceLine : FlatModel
    {
        public string LineNumber { get; set; }

        public string AccountID { get; set; }

        /// <summary>
        /// The line has one set of analysis fields, so it can carry only one analysis entry.
        /// </summary>
        public string AnalysisType { get; set; }

        public string AnalysisID { get; set; }

        public string AnalysisAmount { get; set; }

        public string AnalysisCurrencyCode { get; set; }

        public string AnalysisCurrencyAmount { get; set; }

        public string AnalysisExchangeRate { get; set; }

        public string OriginatingON { get; set; }

        /// <summary>
        /// Null when the line has no order date.
        /// </summary>
        public DateTime? OrderDate { get; set; }

        /// <summary>
        /// The line's own ShipTo and ShipFrom groups are separate from the invoice's groups;
        /// nothing here fills one from the other.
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

        public string GoodsServicesID { get; set; }

        public string ProductCode { get; set; }

        public string ProductDescription { get; set; }

        public string MovementReference { get; set; }

        public DateTime? DeliveryDate { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Quantity and UnitPrice are independent values. Nothing in this class derives
        /// InvoiceLineAmount from them, so 2 × 5.50 = 11.00 holds only if whoever fills the object
        /// sets it that way.
        /// </summary>
        public double? Quantity { get; set; }

        public string InvoiceUOM { get; set; }

        /// <summary>
        /// A string, so applying the factor to Quantity needs parsing.
        /// </summary>
        public string UOMToUOMBaseConversionFactor { get; set; }

        public double? UnitPrice { get; set; }

        public DateTime? TaxPointDate { get; set; }

        public string Reference { get; set; }

        public string Reason { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// A double?, whereas the invoice-level NetTotal and GrossTotal are strings.
        /// </summary>
        public double? InvoiceLineAmount { get; set; }

        public string InvoiceLineCurrencyCode { get; set; }

        public double? InvoiceLineCurrencyAmount { get; set; }

        public string InvoiceLineExchangeRate { get; set; }

        /// <summary>
        /// The direction is held as text, separately from the amounts; nothing in this class
        /// applies it to InvoiceLineAmount.
        /// </summary>
        public string DebitCreditIndicator { get; set; }

        /// <summary>
        /// The shipping cost fields are strings, unlike InvoiceLineAmount.
        /// </summary>
        public string ShippingCostsAmount { get; set; }

        public string ShippingCostsCurrencyCode { get; set; }

        public string ShippingCostsCurrencyAmount { get; set; }

        public string ShippingCostsExchangeRate { get; set; }

        public string TaxType { get; set; }

        public string TaxCode { get; set; }

        public string TaxPercentage { get; set; }

        public string TaxBase { get; set; }

        public string TaxBaseDescription { get; set; }

        /// <summary>
        /// A double? here but a string on FlatPurchaseInvoice.TaxAmount.
        /// </summary>
        public double? TaxAmount { get; set; }

        public string TaxCurrencyCode { get; set; }

        public double? TaxCurrencyAmount { get; set; }

        public string TaxExchangeRate { get; set; }

        public string TaxExemptionReason { get; set; }

        public string TaxDeclarationPeriod { get; set; }

        public double? InvoiceID { get; set; }

        /// <summary>
        /// A string, unlike the double? InvoiceID above, so the line's own key and its invoice key
        /// are compared differently.
        /// </summary>
        public string LineID { get; set; }
    }
}

/*
 * Holds one purchase invoice line as a single flat row of public, settable auto-properties on top
 * of FlatModel, with no logic of its own. Nested groups such as analysis, ship-to and ship-from
 * addresses, shipping costs and tax are spread out into prefixed properties, so one object carries
 * what would otherwise be several nested records. Every property starts out null, and nothing here
 * validates or converts what callers assign.
 */
using System;

namespace SAF_T.FlatModels.FlatModels.TIP
{
    public class FlatPurchaseInvoiceLineTIP : FlatModel
    {
        /// <summary>
        /// LineNumber is a string, so sorting lines by it compares text: "10" comes before "9"
        /// unless the caller parses it first.
        /// </summary>
        public string LineNumber { get; set; }
        public string AccountID { get; set; }
        public string AnalysisType { get; set; }
        public string AnalysisID { get; set; }
        /// <summary>
        /// The analysis amount, currency amount and exchange rate are strings, unlike the double?
        /// line amounts further down. No parsing or rounding happens on assignment, and any
        /// arithmetic on them needs an explicit conversion.
        /// </summary>
        public string AnalysisAmount { get; set; }
        public string AnalysisCurrencyCode { get; set; }
        public string AnalysisCurrencyAmount { get; set; }
        public string AnalysisExchangeRate { get; set; }
        public string OriginatingON { get; set; }
        public DateTime? OrderDate { get; set; }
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
        /// Quantity and UnitPrice are double?, which is binary floating point: 3 times 0.1 gives
        /// 0.30000000000000004, not exactly 0.3. An amount derived from them may therefore differ
        /// from InvoiceLineAmount in its last digits.
        /// </summary>
        public double? Quantity { get; set; }
        public string InvoiceUOM { get; set; }
        public string UOMToUOMBaseConversionFactor { get; set; }
        public double? UnitPrice { get; set; }
        public DateTime? TaxPointDate { get; set; }
        public string Reference { get; set; }
        public string Reason { get; set; }
        public string Description { get; set; }
        public double? InvoiceLineAmount { get; set; }
        public string InvoiceLineCurrencyCode { get; set; }
        public double? InvoiceLineCurrencyAmount { get; set; }
        public string InvoiceLineExchangeRate { get; set; }
        public string DebitCreditIndicator { get; set; }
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
        /// TaxAmount and TaxCurrencyAmount are double? here, but the purchase invoice header
        /// declares its tax amounts as strings, so copying values between the two needs a
        /// conversion.
        /// </summary>
        public double? TaxAmount { get; set; }
        public string TaxCurrencyCode { get; set; }
        public double? TaxCurrencyAmount { get; set; }
        public string TaxExchangeRate { get; set; }
        public string TaxExemptionReason { get; set; }
        public string TaxDeclarationPeriod { get; set; }
        /// <summary>
        /// Any link from a line to its invoice is held only as these string values. No object
        /// reference to a header is kept.
        /// </summary>
        public string InvoiceID { get; set; }
        public string LineID { get; set; }
    }
}

/*
 * Models one invoice line for XML output, together with non-serialized helper properties that
 * Mappings fills from flat source values. The string proxies parse dates with the ro-RO culture
 * and enum text by name. Text that cannot be parsed is appended, with
 * InvalidEnumValues.CurrentFileProcessed, to the shared InvalidDates or
 * InvalidInvoiceDebitCreditIndicatorValues queues instead of throwing. The decimal proxies store a
 * value and raise its Specified flag, so the serializer omits fields that never arrived. Because
 * the delivery helpers are XmlIgnore, FixChoices must run after loading to copy them into
 * Delivery. HasSameKey and KeySelector identify a line by LineID.
 */
namespace SAF_T.Core
{
    using System.Xml.Serialization;
    using SAF_T.Core.Mapping.Base;
    using SAF_T.Core.Validations;
    using static SAF_T.Core.Validations.InvalidEnumValues;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.Linq;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class InvoiceStructureInvoiceLine: BaseStructure, IBaseElement<InvoiceStructureInvoiceLine>
    {
        
        private string lineNumberField;
        
        private string accountIDField;

        /// <summary>
        /// Serialized through the Analysis property as repeated sibling elements.
        /// </summary>
        private AnalysisStructure[] analysisField;

        private InvoiceStructureInvoiceLineOrderReferences[] orderReferencesField;
        
        private ShippingPointStructure shipToField;
        
        private ShippingPointStructure shipFromField;
        
        private string goodsServicesIDField;
        
        private string productCodeField;
        
        private string productDescriptionField;
        
        private InvoiceStructureInvoiceLineDelivery deliveryField;
        
        private decimal quantityField;
        
        private string invoiceUOMField;
        
        private decimal uOMToUOMBaseConversionFactorField;
        
        private bool uOMToUOMBaseConversionFactorFieldSpecified;
        
        private decimal unitPriceField;
        
        private System.DateTime taxPointDateField;
        
        private InvoiceStructureInvoiceLineReferences referencesField;
        
        private string descriptionField;
        
        private AmountStructure invoiceLineAmountField;
        
        private InvoiceStructureInvoiceLineDebitCreditIndicator debitCreditIndicatorField;
        
        private AmountStructure shippingCostsAmountField;
        
        private TaxInformationStructure[] taxInformationField;
        
        public string LineNumber {
            get {
                return this.lineNumberField;
            }
            set {
                this.lineNumberField = value;
            }
        }
        
        public string AccountID {
            get {
                return this.accountIDField;
            }
            set {
                this.accountIDField = value;
            }
        }

        /// <summary>
        /// XmlElement on an array writes each item as its own Analysis element with no wrapping
        /// container; a null array writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Analysis")]
        public AnalysisStructure[] Analysis
        {
            get
            {
                return this.analysisField;
            }
            set
            {
                this.analysisField = value;
            }
        }

        /// <summary>
        /// Same flat layout as Analysis, with one OrderReferences element per item.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("OrderReferences")]
        public InvoiceStructureInvoiceLineOrderReferences[] OrderReferences
        {
            get
            {
                return this.orderReferencesField;
            }
            set
            {
                this.orderReferencesField = value;
            }
        }
        
        public ShippingPointStructure ShipTo {
            get {
                return this.shipToField;
            }
            set {
                this.shipToField = value;
            }
        }
        
        public ShippingPointStructure ShipFrom {
            get {
                return this.shipFromField;
            }
            set {
                this.shipFromField = value;
            }
        }
        
        public string GoodsServicesID {
            get {
                return this.goodsServicesIDField;
            }
            set {
                this.goodsServicesIDField = value;
            }
        }
        
        public string ProductCode {
            get {
                return this.productCodeField;
            }
            set {
                this.productCodeField = value;
            }
        }
        
        public string ProductDescription {
            get {
                return this.productDescriptionField;
            }
            set {
                this.productDescriptionField = value;
            }
        }
        
        /// <summary>
        /// Stays null until FixChoices assigns it, so no Delivery element is written for lines
        /// without delivery data.
        /// </summary>
        public InvoiceStructureInvoiceLineDelivery Delivery {
            get {
                return this.deliveryField;
            }
            set {
                this.deliveryField = value;
            }
        }
        
        /// <summary>
        /// Written unconditionally unless QuantitySpecified is false; QuantityProxy is what raises
        /// that flag.
        /// </summary>
        public decimal Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        public string InvoiceUOM {
            get {
                return this.invoiceUOMField;
            }
            set {
                this.invoiceUOMField = value;
            }
        }
        
        public decimal UOMToUOMBaseConversionFactor {
            get {
                return this.uOMToUOMBaseConversionFactorField;
            }
            set {
                this.uOMToUOMBaseConversionFactorField = value;
            }
        }
        
        /// <summary>
        /// XmlSerializer writes UOMToUOMBaseConversionFactor only while this is true;
        /// UOMToUOMBaseConversionFactorProxy sets it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UOMToUOMBaseConversionFactorSpecified {
            get {
                return this.uOMToUOMBaseConversionFactorFieldSpecified;
            }
            set {
                this.uOMToUOMBaseConversionFactorFieldSpecified = value;
            }
        }
        
        public decimal UnitPrice {
            get {
                return this.unitPriceField;
            }
            set {
                this.unitPriceField = value;
            }
        }
        
        /// <summary>
        /// DataType "date" writes only the date part of the value; emission is governed by
        /// TaxPointDateSpecified.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime TaxPointDate {
            get {
                return this.taxPointDateField;
            }
            set {
                this.taxPointDateField = value;
            }
        }
        
        public InvoiceStructureInvoiceLineReferences References {
            get {
                return this.referencesField;
            }
            set {
                this.referencesField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        public AmountStructure InvoiceLineAmount {
            get {
                return this.invoiceLineAmountField;
            }
            set {
                this.invoiceLineAmountField = value;
            }
        }
        
        /// <summary>
        /// Written only when DebitCreditIndicatorSpecified is true, which happens only after
        /// DebitCreditIndicatorProxy accepts a defined member.
        /// </summary>
        public InvoiceStructureInvoiceLineDebitCreditIndicator DebitCreditIndicator {
            get {
                return this.debitCreditIndicatorField;
            }
            set {
                this.debitCreditIndicatorField = value;
            }
        }

        public AmountStructure ShippingCostsAmount {
            get {
                return this.shippingCostsAmountField;
            }
            set {
                this.shippingCostsAmountField = value;
            }
        }
        
        /// <summary>
        /// Each item becomes a separate TaxInformation element directly under the line.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TaxInformation")]
        public TaxInformationStructure[] TaxInformation {
            get {
                return this.taxInformationField;
            }
            set {
                this.taxInformationField = value;
            }
        }

        /// <summary>
        /// Rebuilt on each read. It maps source names to property paths, mostly through proxies,
        /// e.g. "Quantity" goes to QuantityProxy and "InvoiceLineCurrencyCode" goes to
        /// InvoiceLineAmount.CurrencyCode. The credit-note keys "Reference" and "Reason" descend
        /// through References.CreditNote. "InvoiceID" is the one key sent to ParentID rather than
        /// to a same-named property.
        /// </summary>
        public static Dictionary<string, string> Mappings =>
            new Dictionary<string, string>()
            {
                { nameof(LineNumber), nameof(LineNumber) },
                { nameof(AccountID), nameof(AccountID) },
                { nameof(GoodsServicesID), nameof(GoodsServicesID) },
                { nameof(ProductCode), nameof(ProductCode) },
                { nameof(ProductDescription), nameof(ProductDescription) },
                { nameof(MovementReference), nameof(MovementReference) },
                { nameof(DeliveryDate), nameof(DeliveryDateProxy) },
                { nameof(FromDate), nameof(FromDateProxy) },
                { nameof(ToDate), nameof(ToDateProxy) },
                { nameof(Quantity), nameof(QuantityProxy) },
                { nameof(InvoiceUOM), nameof(InvoiceUOM) },
                { nameof(UOMToUOMBaseConversionFactor), nameof(UOMToUOMBaseConversionFactorProxy) },
                { nameof(UnitPrice), nameof(UnitPriceProxy) },
                { nameof(TaxPointDate), nameof(TaxPointDateProxy) },
                { nameof(InvoiceStructureInvoiceLineReferencesCreditNote.Reference), $"{nameof(References)}.{nameof(InvoiceStructureInvoiceLineReferences.CreditNote)}.{nameof(InvoiceStructureInvoiceLineReferencesCreditNote.Reference)}" },
                { nameof(InvoiceStructureInvoiceLineReferencesCreditNote.Reason), $"{nameof(References)}.{nameof(InvoiceStructureInvoiceLineReferences.CreditNote)}.{nameof(InvoiceStructureInvoiceLineReferencesCreditNote.Reason)}" },
                { nameof(Description), nameof(Description) },
                { nameof(InvoiceLineAmount), $"{nameof(InvoiceLineAmount)}.{nameof(AmountStructure.AmountProxy)}" },
                { $"InvoiceLine{nameof(AmountStructure.CurrencyCode)}", $"{nameof(InvoiceLineAmount)}.{nameof(AmountStructure.CurrencyCode)}" },
                { $"InvoiceLine{nameof(AmountStructure.CurrencyAmount)}", $"{nameof(InvoiceLineAmount)}.{nameof(AmountStructure.CurrencyAmountProxy)}" },
                { $"InvoiceLine{nameof(AmountStructure.ExchangeRate)}", $"{nameof(InvoiceLineAmount)}.{nameof(AmountStructure.ExchangeRateProxy)}" },
                { nameof(DebitCreditIndicator), $"{nameof(DebitCreditIndicatorProxy)}" },
                { nameof(ShippingCostsAmount), $"{nameof(ShippingCostsAmount)}.{nameof(AmountStructure.AmountProxy)}" },
                { $"ShippingCosts{nameof(AmountStructure.CurrencyCode)}", $"{nameof(ShippingCostsAmount)}.{nameof(AmountStructure.CurrencyCode)}" },
                { $"ShippingCosts{nameof(AmountStructure.CurrencyAmount)}", $"{nameof(ShippingCostsAmount)}.{nameof(AmountStructure.CurrencyAmountProxy)}" },
                { $"ShippingCosts{nameof(AmountStructure.ExchangeRate)}", $"{nameof(ShippingCostsAmount)}.{nameof(AmountStructure.ExchangeRateProxy)}" },
                { "InvoiceID", "ParentID" },
                { nameof(LineID), nameof(LineID) }
            };

        /// <summary>
        /// Identity used by HasSameKey and KeySelector; not serialized.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string LineID { get; set; }

        /// <summary>
        /// Nullable so FixChoices can tell "never set" from a parsed value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime? DeliveryDate { get; set; }

        /// <summary>
        /// Write-only. Text is parsed with ro-RO culture rules, so day-first forms are read as the
        /// Romanian locale orders them.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string DeliveryDateProxy
        {
            set
            {
                DateTime deliveryDate;
                // On failure DeliveryDate keeps its previous value; null, empty and
                // whitespace-only input is silently ignored.
                if (DateTime.TryParse(
                    value,
                    CultureInfo.GetCultureInfo("ro-RO"),
                    DateTimeStyles.None,
                    out deliveryDate))
                {
                    this.DeliveryDate = deliveryDate;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    // Only non-blank text that fails to parse is recorded, tagged with the file
                    // currently being processed.
                    InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Valoarea {value}");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime? FromDate { get; set; }
        /// <summary>
        /// Parses like DeliveryDateProxy. There is no Specified flag; the nullable FromDate itself
        /// records presence.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string FromDateProxy
        {
            set
            {
                DateTime fromDate;
                if (DateTime.TryParse(
                    value,
                    CultureInfo.GetCultureInfo("ro-RO"),
                    DateTimeStyles.None, 
                    out fromDate))
                {
                    this.FromDate = fromDate;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Valoarea {value}");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// Same parsing and error queueing as FromDateProxy, writing into ToDate.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string ToDateProxy
        {
            set
            {
                DateTime toDate;
                if (DateTime.TryParse(
                    value,
                    CultureInfo.GetCultureInfo("ro-RO"),
                    DateTimeStyles.None, 
                    out toDate))
                {
                    this.ToDate = toDate;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Valoarea {value}");
                }
            }
        }

        /// <summary>
        /// Not serialized directly; FixChoices gives it priority over every date helper.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string MovementReference { get; set; }

        /// <summary>
        /// Its getter returns the factor itself, while the setter also marks it present for
        /// serialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal UOMToUOMBaseConversionFactorProxy
        {
            get => this.UOMToUOMBaseConversionFactor;
            set
            {
                UOMToUOMBaseConversionFactor = value;
                UOMToUOMBaseConversionFactorSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DebitCreditIndicatorSpecified { get; set; }

        /// <summary>
        /// Accepts member names, and numeric strings that Enum.TryParse converts.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string DebitCreditIndicatorProxy
        {
            set
            {
                // Enum.TryParse also succeeds for numbers with no member, so IsDefined rejects
                // them; e.g. "99" parses, fails IsDefined and is queued. Without ignoreCase the
                // name match is case-sensitive.
                if (Enum.TryParse(value, out InvoiceStructureInvoiceLineDebitCreditIndicator indicator) &&
                    Enum.IsDefined(typeof(InvoiceStructureInvoiceLineDebitCreditIndicator), indicator))
                {
                    DebitCreditIndicator = indicator;
                    DebitCreditIndicatorSpecified = true;
                }
                else if (!string.IsNullOrEmpty(value))
                {
                    InvalidInvoiceDebitCreditIndicatorValues.Enqueue(
                        $"{InvalidEnumValues.CurrentFileProcessed} - {nameof(DebitCreditIndicator)} - Valoarea {value}");
                }
            }
        }

        /// <summary>
        /// XmlSerializer omits Quantity while this is false.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QuantitySpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal QuantityProxy
        {
            set
            {
                Quantity = value;
                QuantitySpecified = true;
            }
        }

        /// <summary>
        /// XmlSerializer omits UnitPrice while this is false; UnitPriceProxy sets it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnitPriceSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal UnitPriceProxy
        {
            set
            {
                UnitPrice = value;
                UnitPriceSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxPointDateSpecified { get; set; }

        /// <summary>
        /// Parses like DeliveryDateProxy. On success it also raises TaxPointDateSpecified;
        /// otherwise the flag keeps its prior state.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string TaxPointDateProxy
        {
            set
            {
                DateTime date;
                if (DateTime.TryParse(
                    value,
                    CultureInfo.GetCultureInfo("ro-RO"),
                    DateTimeStyles.None, 
                    out date))
                {
                    this.TaxPointDate = date;
                    this.TaxPointDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Valoarea {value}");
                }
            }
        }

        /// <summary>
        /// Must run after all mapped values are set, because Delivery is built only from the
        /// XmlIgnore helpers. Exactly one branch applies, in priority order: MovementReference,
        /// then DeliveryDate, then FromDate/ToDate. When none is set, Delivery is left untouched.
        /// </summary>
        public void FixChoices()
        {
            if (!string.IsNullOrEmpty(MovementReference))
            {
                this.Delivery = new InvoiceStructureInvoiceLineDelivery();
                // A string item maps to the MovementReference element through the XmlElement
                // attributes on Delivery.Items.
                this.Delivery.Items = new object[] { MovementReference };
                this.Delivery.ItemsSpecified = true;
            }
            else if (DeliveryDate.HasValue)
            {
                this.Delivery = new InvoiceStructureInvoiceLineDelivery();
                // Boxing the nullable stores its DateTime value, which the Items attributes map to
                // the DeliveryDate element.
                this.Delivery.Items = new object[] { DeliveryDate };
                this.Delivery.ItemsSpecified = true;
            }
            else if (FromDate.HasValue || ToDate.HasValue)
            {
                this.Delivery = new InvoiceStructureInvoiceLineDelivery();
                // The length matches the number of dates present, e.g. only ToDate gives length 1
                // with ToDate at index 0.
                this.Delivery.Items = new object[FromDate.HasValue && ToDate.HasValue? 2: 1];
                this.Delivery.ItemsSpecified = true;
                // The running index keeps FromDate ahead of ToDate when both exist.
                var index = 0;
                if (FromDate.HasValue)
                {
                    this.Delivery.Items[index++] = FromDate;
                }

                if (ToDate.HasValue)
                {
                    this.Delivery.Items[index++] = ToDate;
                }
            }
        }

        /// <summary>
        /// Lines match only on equal, non-null LineIDs, so two lines that both lack an ID never
        /// match. The argument must not be null.
        /// </summary>
        public bool HasSameKey(InvoiceStructureInvoiceLine element)
        {
            return element.LineID == this.LineID && this.LineID != null;
        }

        /// <summary>
        /// Every read returns a new delegate. It can yield a null key for lines without a LineID.
        /// </summary>
        public Func<InvoiceStructureInvoiceLine, string> KeySelector => element => element.LineID;
    }
}

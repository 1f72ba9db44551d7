namespace SAF_T.Core
{
    using System.Xml.Serialization;
    using SAF_T.Core.Mapping.Base;
    using SAF_T.Core.Validations;
    using System.Linq;
    using System.Collections.Generic;
    using System;
    using System.Globalization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class InvoiceStructure : IBaseElement<InvoiceStructure>
    {
        private string invoiceNoField;

        private object itemField;

        private string accountIDField;

        private string branchStoreNumberField;

        private string periodField;

        private string periodYearField;

        private System.DateTime invoiceDateField;

        private string invoiceTypeField;

        private ShippingPointStructure shipToField;

        private ShippingPointStructure shipFromField;

        private string paymentTermsField;

        private string selfBillingIndicatorField;

        private string sourceIDField;

        private System.DateTime gLPostingDateField;

        private bool gLPostingDateFieldSpecified;

        private string batchIDField;

        private string systemIDField;

        private string transactionIDField;

        private string receiptNumbersField;

        private InvoiceStructureInvoiceLine[] invoiceLineField;

        private InvoiceStructureInvoiceSettlement invoiceSettlementField;

        private InvoiceStructureInvoiceDocumentTotals invoiceDocumentTotalsField;

        /// <remarks/>
        public string InvoiceNo
        {
            get
            {
                return this.invoiceNoField;
            }
            set
            {
                this.invoiceNoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CustomerInfo", typeof(InvoiceStructureCustomerInfo))]
        [System.Xml.Serialization.XmlElementAttribute("SupplierInfo", typeof(InvoiceStructureSupplierInfo))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        /// <remarks/>
        public string AccountID
        {
            get
            {
                return this.accountIDField;
            }
            set
            {
                this.accountIDField = value;
            }
        }

        /// <remarks/>
        public string BranchStoreNumber
        {
            get
            {
                return this.branchStoreNumberField;
            }
            set
            {
                this.branchStoreNumberField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "nonNegativeInteger")]
        public string Period
        {
            get
            {
                return this.periodField;
            }
            set
            {
                this.periodField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "nonNegativeInteger")]
        public string PeriodYear
        {
            get
            {
                return this.periodYearField;
            }
            set
            {
                this.periodYearField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime InvoiceDate
        {
            get
            {
                return this.invoiceDateField;
            }
            set
            {
                this.invoiceDateField = value;
            }
        }

        /// <remarks/>
        public string InvoiceType
        {
            get
            {
                return this.invoiceTypeField;
            }
            set
            {
                this.invoiceTypeField = value;
            }
        }

        /// <remarks/>
        public ShippingPointStructure ShipTo
        {
            get
            {
                return this.shipToField;
            }
            set
            {
                this.shipToField = value;
            }
        }

        /// <remarks/>
        public ShippingPointStructure ShipFrom
        {
            get
            {
                return this.shipFromField;
            }
            set
            {
                this.shipFromField = value;
            }
        }

        /// <remarks/>
        public string PaymentTerms
        {
            get
            {
                return this.paymentTermsField;
            }
            set
            {
                this.paymentTermsField = value;
            }
        }

        /// <remarks/>
        public string SelfBillingIndicator
        {
            get
            {
                return this.selfBillingIndicatorField;
            }
            set
            {
                this.selfBillingIndicatorField = value;
            }
        }

        /// <remarks/>
        public string SourceID
        {
            get
            {
                return this.sourceIDField;
            }
            set
            {
                this.sourceIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime GLPostingDate
        {
            get
            {
                return this.gLPostingDateField;
            }
            set
            {
                this.gLPostingDateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GLPostingDateSpecified
        {
            get
            {
                return this.gLPostingDateFieldSpecified;
            }
            set
            {
                this.gLPostingDateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string BatchID
        {
            get
            {
                return this.batchIDField;
            }
            set
            {
                this.batchIDField = value;
            }
        }

        /// <remarks/>
        public string SystemID
        {
            get
            {
                return this.systemIDField;
            }
            set
            {
                this.systemIDField = value;
            }
        }

        /// <remarks/>
        public string TransactionID
        {
            get
            {
                return this.transactionIDField;
            }
            set
            {
                this.transactionIDField = value;
            }
        }

        /// <remarks/>
        public string ReceiptNumbers
        {
            get
            {
                return this.receiptNumbersField;
            }
            set
            {
                this.receiptNumbersField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InvoiceLine")]
        public InvoiceStructureInvoiceLine[] InvoiceLine
        {
            get
            {
                return this.invoiceLineField;
            }
            set
            {
                this.invoiceLineField = value;
            }
        }

        /// <remarks/>
        public InvoiceStructureInvoiceSettlement InvoiceSettlement
        {
            get
            {
                return this.invoiceSettlementField;
            }
            set
            {
                this.invoiceSettlementField = value;
            }
        }

        /// <remarks/>
        public InvoiceStructureInvoiceDocumentTotals InvoiceDocumentTotals
        {
            get
            {
                return this.invoiceDocumentTotalsField;
            }
            set
            {
                this.invoiceDocumentTotalsField = value;
            }
        }

        public static Dictionary<string, string> ShipToMappings
        {
            get
            {
                return new Dictionary<string, string>() {
                    { "ShipToDeliveryID", "DeliveryID" },
                    { "ShipToDeliveryDate", "DeliveryDateProxy" },
                    { "ShipToWarehouseID", "WarehouseID" },
                    { "ShipToLocationID", "LocationID" },
                    { "ShipToUCR", "UCR" },
                    { "ShipToStreetName", "Address.StreetName" },
                    { "ShipToNumber", "Address.Number" },
                    { "ShipToAdditionalAddressDetail", "Address.AdditionalAddressDetail" },
                    { "ShipToBuilding", "Address.Building" },
                    { "ShipToCity", "Address.City" },
                    { "ShipToPostalCode", "Address.PostalCode" },
                    { "ShipToRegion", "Address.Region" },
                    { "ShipToCountry", "Address.Country" },
                    { "ShipToAddressType", "Address.AddressTypeProxy" },
                    { "GrossTotal", "SacrificeForNull" }
                };
            }
        }
        public static Dictionary<string, string> ShipFromMappings
        {
            get
            {
                return new Dictionary<string, string>() {
                    { "ShipFromDeliveryID", "DeliveryID" },
                    { "ShipFromDeliveryDate", "DeliveryDateProxy" },
                    { "ShipFromWarehouseID", "WarehouseID" },
                    { "ShipFromLocationID", "LocationID" },
                    { "ShipFromUCR", "UCR" },
                    { "ShipFromStreetName", "Address.StreetName" },
                    { "ShipFromNumber", "Address.Number" },
                    { "ShipFromAdditionalAddressDetail", "Address.AdditionalAddressDetail" },
                    { "ShipFromBuilding", "Address.Building" },
                    { "ShipFromCity", "Address.City" },
                    { "ShipFromPostalCode", "Address.PostalCode" },
                    { "ShipFromRegion", "Address.Region" },
                    { "ShipFromCountry", "Address.Country" },
                    { "ShipFromAddressType", "Address.AddressTypeProxy" },
                    { "GrossTotal", "SacrificeForNull" }
                };
            }
        }
        public static Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {nameof(InvoiceDate), nameof(InvoiceDateProxy) },
                    { nameof(GLPostingDate), nameof(GLPostingDateProxy) },
                    { "ShippingCostsAmountTotal", $"{nameof(InvoiceDocumentTotals)}.{nameof(InvoiceDocumentTotals.ShippingCostsAmountTotalProxy)}"},
                    { "NetTotal", $"{nameof(InvoiceDocumentTotals)}.{nameof(InvoiceDocumentTotals.NetTotalProxy)}" },
                    { "GrossTotal", $"{nameof(InvoiceDocumentTotals)}.{nameof(InvoiceDocumentTotals.GrossTotalProxy)}" },
                    { nameof(ID), nameof(ID) }
                };
            }
        }
        [XmlIgnore()]
        public bool InvoiceDateSpecified { get; set; }

        [XmlIgnore()]
        public string InvoiceDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out DateTime dateTime))
                {
                    this.InvoiceDate = dateTime;
                    this.InvoiceDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                    InvalidEnumValues.InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Valoarea {value}");
            }
        }
        [XmlIgnore()]
        public string GLPostingDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out DateTime dateTime))
                {
                    this.GLPostingDate = dateTime;
                    this.GLPostingDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                    InvalidEnumValues.InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Valoarea {value}");
            }
        }
        [XmlIgnore()]
        public string ID { get; set; }

        public InvoiceStructure CompleteInvoiceStructure(InvoiceStructure invoice, ShippingPointStructure shipTo, ShippingPointStructure shipFrom, InvoiceStructureInvoiceSettlement settlement, List<TaxInformationStructure> taxInfos)
        {
            if (shipFrom?.HasData() == true)
                invoice.ShipFrom = shipFrom;

            if (shipTo?.HasData() == true)
                invoice.ShipTo = shipTo;

            if (settlement?.HasData() == true)
                invoice.InvoiceSettlement = settlement;

            if (taxInfos != null && taxInfos.Any(t => t.HasData()))
            {
                if (invoice.InvoiceDocumentTotals == null)
                    invoice.InvoiceDocumentTotals = new InvoiceStructureInvoiceDocumentTotals();

                invoice.InvoiceDocumentTotals.Complete(taxInfos);
            }

            return invoice;
        }

        public InvoiceStructure AddCustomerInfo(InvoiceStructure invoice, InvoiceStructureCustomerInfo customerInfo)
        {
            if (customerInfo?.HasData() == true)
            {
                customerInfo.FixChoices();
                invoice.Item = customerInfo;
            }

            return invoice;
        }

        public InvoiceStructure AddSupplierInfo(InvoiceStructure invoice, InvoiceStructureSupplierInfo supplierInfo)
        {
            if (supplierInfo?.HasData() == true)
            {
                supplierInfo.FixChoices();
                invoice.Item = supplierInfo;
            }

            return invoice;
        }

        public bool HasSameKey(InvoiceStructure element)
        {
            return this.ID == element.ID && this.ID != null;
        }
        public Func<InvoiceStructure, string> KeySelector
        {
            get { return (InvoiceStructure element) => element.ID; }
        }
    }
}

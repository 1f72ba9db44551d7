namespace SAF_T.Core
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml;
    using System.Collections.Generic;
    using System.Globalization;
    using SAF_T.Core.Mapping.Base;
    using SAF_T.Core.Validations;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class InvoiceStructureInvoiceSettlement : BaseStructure, IBaseElement<InvoiceStructureInvoiceSettlement>
    {
        private string settlementDiscountField;

        private AmountStructure settlementAmountField;

        private System.DateTime settlementDateField;

        private bool settlementDateFieldSpecified;

        private string paymentMechanismField;

        /// <remarks/>
        public string SettlementDiscount
        {
            get
            {
                return this.settlementDiscountField;
            }
            set
            {
                this.settlementDiscountField = value;
            }
        }

        /// <remarks/>
        public AmountStructure SettlementAmount
        {
            get
            {
                return this.settlementAmountField;
            }
            set
            {
                this.settlementAmountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime SettlementDate
        {
            get
            {
                return this.settlementDateField;
            }
            set
            {
                this.settlementDateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SettlementDateSpecified
        {
            get
            {
                return this.settlementDateFieldSpecified;
            }
            set
            {
                this.settlementDateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string PaymentMechanism
        {
            get
            {
                return this.paymentMechanismField;
            }
            set
            {
                this.paymentMechanismField = value;
            }
        }

        public static Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>()
                {
                    { "SettlementDiscount", nameof(SettlementDiscount) },
                    { "SettlementAmount", $"{nameof(SettlementAmount)}.{nameof(AmountStructure.AmountProxy)}" },
                    { "SettlementCurrencyCode", $"{nameof(SettlementAmount)}.{nameof(AmountStructure.CurrencyCode)}" },
                    { "SettlementCurrencyAmount", $"{nameof(SettlementAmount)}.{nameof(AmountStructure.CurrencyAmountProxy)}" },
                    { "SettlementExchangeRate", $"{nameof(SettlementAmount)}.{nameof(AmountStructure.ExchangeRateProxy)}" },
                    { "SettlementDate", nameof(SettlementDateProxy) },
                    { "PaymentMechanism", nameof(PaymentMechanism) }
                };
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string SettlementDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out var date))
                {
                    this.SettlementDate = date;
                    this.SettlementDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue(InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                }
            }
        }

        public bool HasData()
        {
            return !string.IsNullOrEmpty(this.SettlementDiscount)
                || this.SettlementAmount?.HasData() == true
                || this.SettlementDateSpecified
                || !string.IsNullOrEmpty(this.PaymentMechanism);
        }

        public bool HasSameKey(InvoiceStructureInvoiceSettlement element)
        {
            return this.ParentID == element.ParentID && this.ParentID != null;
        }

        public System.Func<InvoiceStructureInvoiceSettlement, string> KeySelector
        {
            get
            {
                return (InvoiceStructureInvoiceSettlement element) => element.ParentID;
            }
        }
    }
}

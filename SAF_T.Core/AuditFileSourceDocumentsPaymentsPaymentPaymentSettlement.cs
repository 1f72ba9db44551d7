using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Xml.Serialization;
using SAF_T.Core.Mapping.Base;
using SAF_T.Core.Validations;

namespace SAF_T.Core
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement : BaseStructure, IBaseElement<AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement>
    {
        private string settlementDiscountField;

        private AmountStructure settlementAmountField;

        private System.DateTime settlementDateField;

        private bool settlementDateFieldSpecified;

        private string paymentMechanismField;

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

        [XmlElementAttribute(DataType = "date")]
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

        [XmlIgnoreAttribute()]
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
            => new Dictionary<string, string>
            {
                { nameof(AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement.SettlementDiscount), nameof(AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement.SettlementDiscount) },
                { nameof(AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement.SettlementAmount), "SettlementAmount.AmountProxy" },
                { "SettlementCurrencyCode", "SettlementAmount.CurrencyCode" },
                { "SettlementCurrencyAmount", "SettlementAmount.CurrencyAmountProxy" },
                { "SettlementExchangeRate", "SettlementAmount.ExchangeRateProxy" },
                { nameof(AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement.SettlementDate), nameof(AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement.SettlementDateProxy) },
                { nameof(AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement.PaymentMechanism) , nameof(AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement.PaymentMechanism) },
            };

        [XmlIgnore()]
        public string SettlementDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out DateTime settlementDate))
                {
                    SettlementDate = settlementDate;
                    SettlementDateSpecified = true;
                    return;
                }

                if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Valoarea {value}");
                }
            }
        }

        public bool HasData()
            => !string.IsNullOrEmpty(SettlementDiscount)
               || SettlementAmount?.HasData() == true
               || SettlementDateSpecified
               || !string.IsNullOrEmpty(PaymentMechanism);

        public bool HasSameKey(AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement element)
            => ParentID == element.ParentID && ParentID != null;

        public Func<AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement, string> KeySelector
            => element => element.ParentID;
    }
}

namespace SAF_T.Core
{
    using System;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using SAF_T.Core.Mapping.Base;
    using SAF_T.Core.Validations;
    using System.Globalization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileSourceDocumentsPaymentsPaymentPaymentLine : BaseStructure, IBaseElement<AuditFileSourceDocumentsPaymentsPaymentPaymentLine>
    {
        private string lineNumberField;

        private string sourceDocumentIDField;

        private string accountIDField;

        private AnalysisStructure[] analysisField;

        private string customerIDField;

        private string supplierIDField;

        private System.DateTime taxPointDateField;

        private bool taxPointDateFieldSpecified;

        private string descriptionField;

        private AuditFileSourceDocumentsPaymentsPaymentPaymentLineDebitCreditIndicator debitCreditIndicatorField;

        private AmountStructure paymentLineAmountField;

        private TaxInformationStructure[] taxInformationField;

        /// <remarks/>
        public string LineNumber
        {
            get
            {
                return this.lineNumberField;
            }
            set
            {
                this.lineNumberField = value;
            }
        }

        /// <remarks/>
        public string SourceDocumentID
        {
            get
            {
                return this.sourceDocumentIDField;
            }
            set
            {
                this.sourceDocumentIDField = value;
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

        /// <remarks/>
        public string CustomerID
        {
            get
            {
                return this.customerIDField;
            }
            set
            {
                this.customerIDField = value;
            }
        }

        /// <remarks/>
        public string SupplierID
        {
            get
            {
                return this.supplierIDField;
            }
            set
            {
                this.supplierIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime TaxPointDate
        {
            get
            {
                return this.taxPointDateField;
            }
            set
            {
                this.taxPointDateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxPointDateSpecified
        {
            get
            {
                return this.taxPointDateFieldSpecified;
            }
            set
            {
                this.taxPointDateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        /// <remarks/>
        public AuditFileSourceDocumentsPaymentsPaymentPaymentLineDebitCreditIndicator DebitCreditIndicator
        {
            get
            {
                return this.debitCreditIndicatorField;
            }
            set
            {
                this.debitCreditIndicatorField = value;
            }
        }

        /// <remarks/>
        public AmountStructure PaymentLineAmount
        {
            get
            {
                return this.paymentLineAmountField;
            }
            set
            {
                this.paymentLineAmountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TaxInformation")]
        public TaxInformationStructure[] TaxInformation
        {
            get
            {
                return this.taxInformationField;
            }
            set
            {
                this.taxInformationField = value;
            }
        }

        public static Dictionary<string, string> Mappings => new Dictionary<string, string>
        {
            { nameof(LineNumber), nameof(LineNumber) },
            { nameof(SourceDocumentID), nameof(SourceDocumentID) },
            { nameof(AccountID), nameof(AccountID) },
            { nameof(CustomerID), nameof(CustomerID) },
            { nameof(SupplierID), nameof(SupplierID) },
            { nameof(TaxPointDate), nameof(TaxPointDateProxy) },
            { nameof(Description), nameof(Description) },
            { nameof(DebitCreditIndicator), nameof(DebitCreditIndicatorProxy) },
            { nameof(PaymentLineAmount), $"{nameof(PaymentLineAmount)}.{nameof(AmountStructure.AmountProxy)}" },
            { "PaymentLineCurrencyCode", $"{nameof(PaymentLineAmount)}.{nameof(AmountStructure.CurrencyCode)}" },
            { "PaymentLineCurrencyAmount", $"{nameof(PaymentLineAmount)}.{nameof(AmountStructure.CurrencyAmountProxy)}" },
            { "PaymentLineExchangeRate", $"{nameof(PaymentLineAmount)}.{nameof(AmountStructure.ExchangeRateProxy)}" },
            { "PaymentID", nameof(ParentID) },
            { nameof(LineID), nameof(LineID) }
        };

        private string _debitCreditIndicatorProxy;

        [XmlIgnore]
        public string DebitCreditIndicatorProxy
        {
            get => this._debitCreditIndicatorProxy;
            set
            {
                this._debitCreditIndicatorProxy = value;

                if (Enum.TryParse(value, out AuditFileSourceDocumentsPaymentsPaymentPaymentLineDebitCreditIndicator indicator) && Enum.IsDefined(typeof(AuditFileSourceDocumentsPaymentsPaymentPaymentLineDebitCreditIndicator), indicator))
                {
                    this.DebitCreditIndicator = indicator;
                    this.DebitCreditIndicatorSpecified = true;
                }
                else if (!string.IsNullOrEmpty(value)) InvalidEnumValues.InvalidPaymentDebitCreditIndicatorValues.Enqueue(value);
            }
        }

        [XmlIgnore]
        public bool DebitCreditIndicatorSpecified { get; set; }

        [XmlIgnore]
        public string TaxPointDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out var taxPointDate))
                {
                    TaxPointDate = taxPointDate;
                    TaxPointDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    SAF_T.Core.Validations.InvalidEnumValues.InvalidDates.Enqueue(InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                }
            }
        }

        [XmlIgnore]
        public string LineID { get; set; }

        public bool HasSameKey(AuditFileSourceDocumentsPaymentsPaymentPaymentLine element) =>
            this.LineID == element.LineID && this.LineID != null;

        public Func<AuditFileSourceDocumentsPaymentsPaymentPaymentLine, string> KeySelector =>
            element => element.LineID;
    }
}

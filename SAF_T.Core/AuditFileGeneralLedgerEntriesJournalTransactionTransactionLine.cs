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
    public class AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine : BaseStructure, IBaseElement<AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine>
    {
        private string recordIDField;

        private string accountIDField;

        private AnalysisStructure[] analysisField;

        private System.DateTime valueDateField;

        private bool valueDateFieldSpecified;

        private string sourceDocumentIDField;

        private string customerIDField;

        private string supplierIDField;

        private string descriptionField;

        private AmountStructure itemField;

        private ItemChoiceType4 itemElementNameField;

        private TaxInformationStructure[] taxInformationField;

        /// <remarks/>
        public string RecordID
        {
            get
            {
                return this.recordIDField;
            }
            set
            {
                this.recordIDField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime ValueDate
        {
            get
            {
                return this.valueDateField;
            }
            set
            {
                this.valueDateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValueDateSpecified
        {
            get
            {
                return this.valueDateFieldSpecified;
            }
            set
            {
                this.valueDateFieldSpecified = value;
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
        [System.Xml.Serialization.XmlElementAttribute("CreditAmount", typeof(AmountStructure))]
        [System.Xml.Serialization.XmlElementAttribute("DebitAmount", typeof(AmountStructure))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public AmountStructure Item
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
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType4 ItemElementName
        {
            get
            {
                return this.itemElementNameField;
            }
            set
            {
                this.itemElementNameField = value;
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
            { "TransactionID", nameof(ParentID) },
            { nameof(LineID), nameof(LineID) },
            { nameof(RecordID), nameof(RecordID) },
            { nameof(AccountID), nameof(AccountID) },
            { nameof(ValueDate), nameof(ValueDateProxy) },
            { nameof(SourceDocumentID), nameof(SourceDocumentID) },
            { nameof(CustomerID), nameof(CustomerID) },
            { nameof(SupplierID), nameof(SupplierID) },
            { nameof(Description), nameof(Description) },

            { nameof(DebitAmount), $"{nameof(DebitAmount)}.{nameof(AmountStructure.AmountProxy)}" },
            { "DebitCurrencyCode", $"{nameof(DebitAmount)}.{nameof(AmountStructure.CurrencyCode)}" },
            { "DebitCurrencyAmount", $"{nameof(DebitAmount)}.{nameof(AmountStructure.CurrencyAmountProxy)}" },
            { "DebitExchangeRate", $"{nameof(DebitAmount)}.{nameof(AmountStructure.ExchangeRateProxy)}" },

            { nameof(CreditAmount), $"{nameof(CreditAmount)}.{nameof(AmountStructure.AmountProxy)}" },
            { "CreditCurrencyCode", $"{nameof(CreditAmount)}.{nameof(AmountStructure.CurrencyCode)}" },
            { "CreditCurrencyAmount", $"{nameof(CreditAmount)}.{nameof(AmountStructure.CurrencyAmountProxy)}" },
            { "CreditExchangeRate", $"{nameof(CreditAmount)}.{nameof(AmountStructure.ExchangeRateProxy)}" },
        };

        [XmlIgnore]
        public string LineID { get; set; }

        [XmlIgnore]
        public string ValueDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out var valueDate))
                {
                    ValueDate = valueDate;
                    ValueDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    SAF_T.Core.Validations.InvalidEnumValues.InvalidDates.Enqueue(InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                }
            }
        }

        [XmlIgnore]
        public AmountStructure DebitAmount { get; set; }

        [XmlIgnore]
        public AmountStructure CreditAmount { get; set; }
        
        [XmlIgnore]
        public bool ItemSpecified { get; set; }

        public bool HasSameKey(AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine element) =>
            this.LineID == element.LineID && this.LineID != null;

        public Func<AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine, string> KeySelector =>
            element => element.LineID;
    }
}

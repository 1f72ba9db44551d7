namespace SAF_T.Core
{
    using System;
    using System.Linq;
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
    public class AuditFileSourceDocumentsPaymentsPayment : IBaseElement<AuditFileSourceDocumentsPaymentsPayment>
    {
        private string paymentRefNoField;

        private string periodField;

        private string periodYearField;

        private string transactionIDField;

        private System.DateTime transactionDateField;

        private string paymentMethodField;

        private string descriptionField;

        private string batchIDField;

        private string systemIDField;

        private string sourceIDField;

        private AuditFileSourceDocumentsPaymentsPaymentPaymentLine[] paymentLineField;

        private AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement paymentSettlementField;

        private AuditFileSourceDocumentsPaymentsPaymentPaymentDocumentTotals paymentDocumentTotalsField;

        /// <remarks/>
        public string PaymentRefNo
        {
            get
            {
                return this.paymentRefNoField;
            }
            set
            {
                this.paymentRefNoField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime TransactionDate
        {
            get
            {
                return this.transactionDateField;
            }
            set
            {
                this.transactionDateField = value;
            }
        }

        /// <remarks/>
        public string PaymentMethod
        {
            get
            {
                return this.paymentMethodField;
            }
            set
            {
                this.paymentMethodField = value;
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
        [System.Xml.Serialization.XmlElementAttribute("PaymentLine")]
        public AuditFileSourceDocumentsPaymentsPaymentPaymentLine[] PaymentLine
        {
            get
            {
                return this.paymentLineField;
            }
            set
            {
                this.paymentLineField = value;
            }
        }

        /// <remarks/>
        public AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement PaymentSettlement
        {
            get
            {
                return this.paymentSettlementField;
            }
            set
            {
                this.paymentSettlementField = value;
            }
        }

        /// <remarks/>
        public AuditFileSourceDocumentsPaymentsPaymentPaymentDocumentTotals PaymentDocumentTotals
        {
            get
            {
                return this.paymentDocumentTotalsField;
            }
            set
            {
                this.paymentDocumentTotalsField = value;
            }
        }

        public static Dictionary<string, string> Mappings => new Dictionary<string, string>
        {
            { nameof(PaymentRefNo), nameof(PaymentRefNo) },
            { nameof(Period), nameof(Period) },
            { nameof(PeriodYear), nameof(PeriodYear) },
            { nameof(TransactionID), nameof(TransactionID) },
            { nameof(TransactionDate), nameof(TransactionDateProxy) },
            { nameof(PaymentMethod), nameof(PaymentMethod) },
            { nameof(Description), nameof(Description) },
            { nameof(BatchID), nameof(BatchID) },
            { nameof(SystemID), nameof(SystemID) },
            { nameof(SourceID), nameof(SourceID) },
            { "NetTotal", $"{nameof(PaymentDocumentTotals)}.{nameof(AuditFileSourceDocumentsPaymentsPaymentPaymentDocumentTotals.NetTotalProxy)}" },
            { "GrossTotal", $"{nameof(PaymentDocumentTotals)}.{nameof(AuditFileSourceDocumentsPaymentsPaymentPaymentDocumentTotals.GrossTotalProxy)}" },
            { nameof(ID), nameof(ID) }
        };

        [XmlIgnore]
        public bool TransactionDateSpecified { get; set; }

        [XmlIgnore]
        public string TransactionDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out var transactionDate))
                {
                    TransactionDate = transactionDate;
                    TransactionDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    SAF_T.Core.Validations.InvalidEnumValues.InvalidDates.Enqueue(InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                }
            }
        }

        [XmlIgnore]
        public string ID { get; set; }

        public AuditFileSourceDocumentsPaymentsPayment CompletePaymentStructure(
            AuditFileSourceDocumentsPaymentsPayment payment,
            AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement settlement,
            List<TaxInformationStructure> taxInfos)
        {
            if (settlement?.HasData() == true) payment.PaymentSettlement = settlement;
            if (taxInfos != null && taxInfos.Any(t => t.HasData()))
            {
                if (payment.PaymentDocumentTotals == null)
                {
                    payment.PaymentDocumentTotals = new AuditFileSourceDocumentsPaymentsPaymentPaymentDocumentTotals();
                }

                payment.PaymentDocumentTotals.Complete(taxInfos);
            }

            return payment;
        }

        public bool HasSameKey(AuditFileSourceDocumentsPaymentsPayment element) => this.ID == element.ID && this.ID != null;

        public Func<AuditFileSourceDocumentsPaymentsPayment, string> KeySelector => element => element.ID;
    }
}

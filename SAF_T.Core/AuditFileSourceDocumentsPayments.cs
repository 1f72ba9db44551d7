namespace SAF_T.Core
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using SAF_T.Core.Mapping.Base;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileSourceDocumentsPayments
    {
        private string numberOfEntriesField;

        private decimal totalDebitField;

        private bool totalDebitFieldSpecified;

        private decimal totalCreditField;

        private bool totalCreditFieldSpecified;

        private AuditFileSourceDocumentsPaymentsPayment[] paymentField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "nonNegativeInteger")]
        public string NumberOfEntries
        {
            get
            {
                return this.numberOfEntriesField;
            }
            set
            {
                this.numberOfEntriesField = value;
            }
        }

        /// <remarks/>
        public decimal TotalDebit
        {
            get
            {
                return this.totalDebitField;
            }
            set
            {
                this.totalDebitField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalDebitSpecified
        {
            get
            {
                return this.totalDebitFieldSpecified;
            }
            set
            {
                this.totalDebitFieldSpecified = value;
            }
        }

        /// <remarks/>
        public decimal TotalCredit
        {
            get
            {
                return this.totalCreditField;
            }
            set
            {
                this.totalCreditField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalCreditSpecified
        {
            get
            {
                return this.totalCreditFieldSpecified;
            }
            set
            {
                this.totalCreditFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Payment")]
        public AuditFileSourceDocumentsPaymentsPayment[] Payment
        {
            get
            {
                return this.paymentField;
            }
            set
            {
                this.paymentField = value;
            }
        }

        public static Dictionary<string, string> Mappings => new Dictionary<string, string>
        {
            { nameof(NumberOfEntries), nameof(NumberOfEntries) },
            { nameof(TotalDebit), nameof(TotalDebitProxy) },
            { nameof(TotalCredit), nameof(TotalCreditProxy) }
        };

        private decimal _totalDebitProxy = 0;

        [XmlIgnore]
        public decimal TotalDebitProxy
        {
            get => this._totalDebitProxy;
            set
            {
                this._totalDebitProxy = value;
                TotalDebit = value;
                TotalDebitSpecified = true;
            }
        }

        private decimal _totalCreditProxy = 0;

        [XmlIgnore]
        public decimal TotalCreditProxy
        {
            get => this._totalCreditProxy;
            set
            {
                this._totalCreditProxy = value;
                TotalCredit = value;
                TotalCreditSpecified = true;
            }
        }
    }
}

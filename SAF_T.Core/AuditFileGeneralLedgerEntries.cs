using System.Collections.Generic;

namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileGeneralLedgerEntries {
        
        private string numberOfEntriesField;
        
        private decimal totalDebitField;
        
        private bool totalDebitFieldSpecified;
        
        private decimal totalCreditField;
        
        private bool totalCreditFieldSpecified;
        
        private AuditFileGeneralLedgerEntriesJournal[] journalField;

        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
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
        
        [System.Xml.Serialization.XmlElementAttribute("Journal")]
        public AuditFileGeneralLedgerEntriesJournal[] Journal
        {
            get
            {
                return this.journalField;
            }
            set
            {
                this.journalField = value;
            }
        }

        public static Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>
                {
                    // General ledger entries
                    { "NumberOfEntries", nameof(NumberOfEntries) },
                    { "TotalDebit", $"{nameof(TotalDebitProxy)}" },
                    { "TotalCredit", $"{nameof(TotalCreditProxy)}" }
                };
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal TotalDebitProxy
        {
            set
            {
                TotalDebit = value;
                TotalDebitSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal TotalCreditProxy
        {
            set
            {
                TotalCredit = value;
                TotalCreditSpecified = true;
            }
        }
    }
}

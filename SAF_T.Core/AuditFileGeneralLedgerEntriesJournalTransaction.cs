using System;
using System.Collections.Generic;
using System.Globalization;
using SAF_T.Core.Mapping.Base;
using SAF_T.Core.Validations;

namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileGeneralLedgerEntriesJournalTransaction : BaseStructure {
        
        private string transactionIDField;
        
        private string periodField;
        
        private string periodYearField;
        
        private System.DateTime transactionDateField;
        
        private string sourceIDField;
        
        private string transactionTypeField;
        
        private string descriptionField;
        
        private string batchIDField;
        
        private System.DateTime systemEntryDateField;
        
        private System.DateTime gLPostingDateField;
        
        private string customerIDField;
        
        private string supplierIDField;
        
        private string systemIDField;
        
        private AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine[] transactionLineField;
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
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
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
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
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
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
        
        public string TransactionType
        {
            get
            {
                return this.transactionTypeField;
            }
            set
            {
                this.transactionTypeField = value;
            }
        }
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime SystemEntryDate
        {
            get
            {
                return this.systemEntryDateField;
            }
            set
            {
                this.systemEntryDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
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
        
        [System.Xml.Serialization.XmlElementAttribute("TransactionLine")]
        public AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine[] TransactionLine
        {
            get
            {
                return this.transactionLineField;
            }
            set
            {
                this.transactionLineField = value;
            }
        }

        public static new Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>
                {
                    // Transaction
                    { "JournalID", "ParentID" },
                    { "TransactionID", nameof(TransactionID) },
                    { "Period", nameof(Period) },
                    { "PeriodYear", nameof(PeriodYear) },
                    { "TransactionDate", $"{nameof(TransactionDateProxy)}" },
                    { "SourceID", nameof(SourceID) },
                    { "TransactionType", nameof(TransactionType) },
                    { "Description", nameof(Description) },
                    { "BatchID", nameof(BatchID) },
                    { "SystemEntryDate", $"{nameof(SystemEntryDateProxy)}" },
                    { "GLPostingDate", $"{nameof(GLPostingDateProxy)}" },
                    { "CustomerID", nameof(CustomerID) },
                    { "SupplierID", nameof(SupplierID) },
                    { "SystemID", nameof(SystemID) }
                };
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionDateSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string TransactionDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out var date))
                {
                    TransactionDate = date;
                    TransactionDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Sheet Transactions - Valoarea {value}");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SystemEntryDateSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string SystemEntryDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out var date))
                {
                    SystemEntryDate = date;
                    SystemEntryDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Sheet Transactions - Valoarea {value}");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GLPostingDateSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string GLPostingDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out var date))
                {
                    GLPostingDate = date;
                    GLPostingDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Sheet Transactions - Valoarea {value}");
                }
            }
        }
    }
}

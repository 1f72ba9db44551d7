namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileGeneralLedgerEntriesJournal {
        
        private string journalIDField;
        
        private string descriptionField;
        
        private string typeField;
        
        private AuditFileGeneralLedgerEntriesJournalTransaction[] transactionField;
        
        public string JournalID
        {
            get
            {
                return this.journalIDField;
            }
            set
            {
                this.journalIDField = value;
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
        
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Transaction")]
        public AuditFileGeneralLedgerEntriesJournalTransaction[] Transaction
        {
            get
            {
                return this.transactionField;
            }
            set
            {
                this.transactionField = value;
            }
        }
    }
}

namespace SAF_T.Core {
    using System;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using SAF_T.Core.Validations;
    using SAF_T.Core.Mapping.Base;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileMasterFiles {
        
        private AuditFileMasterFilesAccount[] generalLedgerAccountsField;

        private AuditFileMasterFilesTaxonomy[] taxonomiesField;
        private AuditFileMasterFilesCustomer[] customersField;

        private AuditFileMasterFilesSupplier[] suppliersField;

        private AuditFileMasterFilesTaxTableEntry[] taxTableField;

        private AuditFileMasterFilesUOMTableEntry[] uOMTableField;

        private AuditFileMasterFilesAnalysisTypeTableEntry[] analysisTypeTableField;

        private AuditFileMasterFilesMovementTypeTableEntry[] movementTypeTableField;

        private AuditFileMasterFilesProduct[] productsField;

        private AuditFileMasterFilesPhysicalStockEntry[] physicalStockField;

        private AuditFileMasterFilesOwner[] ownersField;

        private AuditFileMasterFilesAsset[] assetsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Account", IsNullable=false)]
        public AuditFileMasterFilesAccount[] GeneralLedgerAccounts {
            get {
                return this.generalLedgerAccountsField;
            }
            set {
                this.generalLedgerAccountsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Taxonomy", IsNullable=false)]
        public AuditFileMasterFilesTaxonomy[] Taxonomies {
            get {
                return this.taxonomiesField;
            }
            set {
                this.taxonomiesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Customer", IsNullable=false)]
        public AuditFileMasterFilesCustomer[] Customers {
            get {
                return this.customersField;
            }
            set {
                this.customersField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Supplier", IsNullable=false)]
        public AuditFileMasterFilesSupplier[] Suppliers {
            get {
                return this.suppliersField;
            }
            set {
                this.suppliersField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("TaxTableEntry", IsNullable=false)]
        public AuditFileMasterFilesTaxTableEntry[] TaxTable {
            get {
                return this.taxTableField;
            }
            set {
                this.taxTableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("UOMTableEntry", IsNullable=false)]
        public AuditFileMasterFilesUOMTableEntry[] UOMTable {
            get {
                return this.uOMTableField;
            }
            set {
                this.uOMTableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("AnalysisTypeTableEntry", IsNullable=false)]
        public AuditFileMasterFilesAnalysisTypeTableEntry[] AnalysisTypeTable {
            get {
                return this.analysisTypeTableField;
            }
            set {
                this.analysisTypeTableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("MovementTypeTableEntry", IsNullable=false)]
        public AuditFileMasterFilesMovementTypeTableEntry[] MovementTypeTable {
            get {
                return this.movementTypeTableField;
            }
            set {
                this.movementTypeTableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Product", IsNullable=false)]
        public AuditFileMasterFilesProduct[] Products {
            get {
                return this.productsField;
            }
            set {
                this.productsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("PhysicalStockEntry", IsNullable=false)]
        public AuditFileMasterFilesPhysicalStockEntry[] PhysicalStock {
            get {
                return this.physicalStockField;
            }
            set {
                this.physicalStockField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Owner", IsNullable=false)]
        public AuditFileMasterFilesOwner[] Owners {
            get {
                return this.ownersField;
            }
            set {
                this.ownersField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Asset", IsNullable=false)]
        public AuditFileMasterFilesAsset[] Assets {
            get {
                return this.assetsField;
            }
            set {
                this.assetsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileMasterFilesAccount
    {
        /// <remarks/>
        public string AccountID { get; set; }

        /// <remarks/>
        public string AccountDescription { get; set; }

        /// <remarks/>
        public string StandardAccountID { get; set; }

        /// <remarks/>
        public string GroupingCategory { get; set; }

        /// <remarks/>
        public string GroupingCode { get; set; }

        /// <remarks/>
        public AuditFileMasterFilesAccountAccountType AccountType { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElement(DataType="date")]
        public System.DateTime AccountCreationDate { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccountCreationDateSpecified { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OpeningCreditBalance", typeof(decimal))]
        [System.Xml.Serialization.XmlElementAttribute("OpeningDebitBalance", typeof(decimal))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public decimal Item { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType ItemElementName { get; set; }
    
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ClosingCreditBalance", typeof(decimal))]
        [System.Xml.Serialization.XmlElementAttribute("ClosingDebitBalance", typeof(decimal))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("Item1ElementName")]
        public decimal Item1 { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public Item1ChoiceType Item1ElementName { get; set; }

        public static Dictionary<string, string> Mappings => new Dictionary<string, string> 
        {
            { "AccountID", "AccountID" },
            { "AccountDescription", "AccountDescription" },
            { "StandardAccountID", "StandardAccountID" },
            { "GroupingCategory", "GroupingCategory" },
            { "GroupingCode", "GroupingCode" },
            { "AccountType", "AccountTypeProxy" },
            { "AccountCreationDate", "AccountCreationDateProxy" },
            { "OpeningDebitBalance", "OpeningDebitBalance" },
            { "OpeningCreditBalance", "OpeningCreditBalance" },
            { "ClosingDebitBalance", "ClosingDebitBalance" },
            { "ClosingCreditBalance", "ClosingCreditBalance" }
        };

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal? OpeningDebitBalance {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal? OpeningCreditBalance {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal? ClosingDebitBalance {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal? ClosingCreditBalance {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnore]
        public string AccountCreationDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, System.Globalization.CultureInfo.GetCultureInfo("ro-RO"), System.Globalization.DateTimeStyles.None, out var accountCreationDate))
                {
                    this.AccountCreationDate = accountCreationDate;
                    AccountCreationDateSpecified = true;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        InvalidEnumValues.InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Valoarea {value}");
                    }
                }
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccountTypeSpecified {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnore]
        public string AccountTypeProxy
        {
            set
            {
                if(Enum.TryParse(value, out AuditFileMasterFilesAccountAccountType accountType) && Enum.IsDefined(typeof(AuditFileMasterFilesAccountAccountType), accountType))
                {
                    AccountType = accountType;
                    AccountTypeSpecified = true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        InvalidEnumValues.InvalidAccountTypeValues.Enqueue(value);
                    }
                }
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ItemSpecified
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Item1Specified
        {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileMasterFilesTaxonomy : BaseStructure, IBaseElement<AuditFileMasterFilesTaxonomy>
    {
        private string taxonomyReferenceField;

        private AuditFileMasterFilesTaxonomyTaxonomyElement[] taxonomyElementField;
        
        /// <remarks/>
        public string TaxonomyReference {
            get {
                return this.taxonomyReferenceField;
            }
            set {
                this.taxonomyReferenceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TaxonomyElement")]
        public AuditFileMasterFilesTaxonomyTaxonomyElement[] TaxonomyElement
        {
            get
            {
                return this.taxonomyElementField;
            }
            set
            {
                this.taxonomyElementField = value;
            }
        }

        public static Dictionary<string, string> Mappings => new Dictionary<string, string>
        {
            { "TaxonomyReference", "TaxonomyReference" },
            { "LineID", "LineID" }
        };

        [System.Xml.Serialization.XmlIgnore]
        public string LineID
        {
            set
            {
                ParentID = value;
            }
        }

        public bool HasData()
        {
            return !string.IsNullOrEmpty(TaxonomyReference);
        }

        public bool HasSameKey(AuditFileMasterFilesTaxonomy element)
        {
            return ParentID == element.ParentID && ParentID != null;
        }

        public Func<AuditFileMasterFilesTaxonomy, string> KeySelector => (element) => element.ParentID;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileMasterFilesTaxonomyTaxonomyElement : BaseStructure
    {
        private string taxonomyCodeField;

        private string taxonomyClusterIDField;

        private string taxonomyClusterContextIDField;

        private string accountIDField;
        
        /// <remarks/>
        public string TaxonomyCode {
            get {
                return this.taxonomyCodeField;
            }
            set {
                this.taxonomyCodeField = value;
            }
        }
        
        /// <remarks/>
        public string TaxonomyClusterID {
            get {
                return this.taxonomyClusterIDField;
            }
            set {
                this.taxonomyClusterIDField = value;
            }
        }
        
        /// <remarks/>
        public string TaxonomyClusterContextID {
            get {
                return this.taxonomyClusterContextIDField;
            }
            set {
                this.taxonomyClusterContextIDField = value;
            }
        }
        
        /// <remarks/>
        public string AccountID {
            get {
                return this.accountIDField;
            }
            set {
                this.accountIDField = value;
            }
        }

        public static Dictionary<string, string> Mappings => new Dictionary<string, string>
        {
            { "TaxonomyCode", "TaxonomyCode" },
            { "TaxonomyClusterID", "TaxonomyClusterID" },
            { "TaxonomyClusterContextID", "TaxonomyClusterContextID" },
            { "AccountID", "AccountID" },
            { "LineID", "LineID" }
        };

        [System.Xml.Serialization.XmlIgnore]
        public string LineID
        {
            set
            {
                ParentID = value;
            }
        }

        public bool HasData()
        {
            return !string.IsNullOrEmpty(TaxonomyCode) ||
                   !string.IsNullOrEmpty(TaxonomyClusterID) ||
                   !string.IsNullOrEmpty(TaxonomyClusterContextID) ||
                   !string.IsNullOrEmpty(AccountID);
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileMasterFilesTaxTableEntry : IBaseElement<AuditFileMasterFilesTaxTableEntry>
    {
        private string taxTypeField;

        private string descriptionField;

        private AuditFileMasterFilesTaxTableEntryTaxCodeDetails[] taxCodeDetailsField;
        
        /// <remarks/>
        public string TaxType {
            get {
                return this.taxTypeField;
            }
            set {
                this.taxTypeField = value;
            }
        }
        
        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TaxCodeDetails")]
        public AuditFileMasterFilesTaxTableEntryTaxCodeDetails[] TaxCodeDetails {
            get {
                return this.taxCodeDetailsField;
            }
            set {
                this.taxCodeDetailsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string LineID { get; set; }

        public bool HasSameKey(AuditFileMasterFilesTaxTableEntry element)
        {
            return LineID == element.LineID && LineID != null;
        }

        public Func<AuditFileMasterFilesTaxTableEntry, string> KeySelector => (element) => element.LineID;
    }
}

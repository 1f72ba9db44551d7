namespace SAF_T.Core
{
    using SAF_T.Core.Mapping.Base;
    using System;
    using System.Collections.Generic;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Serializable]
    public class AuditFileMasterFilesSupplier : IBaseElementWithSecondaryKey<AuditFileMasterFilesSupplier>
    {

        public CompanyStructure CompanyStructure { get; set; }

        public string SupplierID { get; set; }

        public string SelfBillingIndicator { get; set; }

        public string AccountID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("OpeningCreditBalance", typeof(decimal))]
        [System.Xml.Serialization.XmlElementAttribute("OpeningDebitBalance", typeof(decimal))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public decimal Item { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public bool ItemSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType2 ItemElementName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ClosingCreditBalance", typeof(decimal))]
        [System.Xml.Serialization.XmlElementAttribute("ClosingDebitBalance", typeof(decimal))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("Item1ElementName")]
        public decimal Item1 { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public bool Item1Specified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public Item1ChoiceType2 Item1ElementName { get; set; }

        public static Dictionary<string, string> Mappings =>
            new Dictionary<string, string>()
            {
                {nameof(CompanyStructure.RegistrationNumber), $"{nameof(CompanyStructure)}.{nameof(CompanyStructure.RegistrationNumber)}"},
                {nameof(CompanyStructure.Name), $"{nameof(CompanyStructure)}.{nameof(CompanyStructure.Name)}"},
                {nameof(SupplierID), nameof(SupplierID)},
                {nameof(SelfBillingIndicator), nameof(SelfBillingIndicator)},
                {nameof(AccountID), nameof(AccountID)},
                {nameof(OpeningDebitBalance), nameof(OpeningDebitBalance)},
                {nameof(OpeningCreditBalance), nameof(OpeningCreditBalance)},
                {nameof(ClosingDebitBalance), nameof(ClosingDebitBalance)},
                {nameof(ClosingCreditBalance), nameof(ClosingCreditBalance)},
            };

        [System.Xml.Serialization.XmlIgnore]
        public decimal? OpeningDebitBalance { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public decimal? OpeningCreditBalance { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public decimal? ClosingDebitBalance { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public decimal? ClosingCreditBalance { get; set; }

        public bool HasSameKey(AuditFileMasterFilesSupplier element)
        {
            return SupplierID == element.SupplierID && SupplierID != null && AccountID == element.AccountID && AccountID != null;
        }

        public Func<AuditFileMasterFilesSupplier, string> KeySelector => (element => element.SupplierID);

        public Func<AuditFileMasterFilesSupplier, string> SecondaryKeySelector => (element => element.AccountID);
    }
}

namespace SAF_T.Core
{
    using System.Xml.Serialization;
    using SAF_T.Core.Mapping.Base;
    using System.Collections.Generic;
    using System;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class InvoiceStructureSupplierInfo : BaseStructure, IBaseElement<InvoiceStructureSupplierInfo>
    {

        private string itemField;

        private ItemChoiceType6 itemElementNameField;

        private AddressStructure billingAddressField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Name", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("SupplierID", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item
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
        public ItemChoiceType6 ItemElementName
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
        public AddressStructure BillingAddress
        {
            get
            {
                return this.billingAddressField;
            }
            set
            {
                this.billingAddressField = value;
            }
        }

        public static Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {"SupplierID", "SupplierID"},
                    {"Name", "Name"},
                    {"StreetName", $"{nameof(BillingAddress)}.{nameof(BillingAddress.StreetName)}"},
                    {"Number", $"{nameof(BillingAddress)}.{nameof(BillingAddress.Number)}"},
                    {"AdditionalAddressDetail", $"{nameof(BillingAddress)}.{nameof(BillingAddress.AdditionalAddressDetail)}"},
                    {"Building", $"{nameof(BillingAddress)}.{nameof(BillingAddress.Building)}"},
                    {"City", $"{nameof(BillingAddress)}.{nameof(BillingAddress.City)}"},
                    {"PostalCode", $"{nameof(BillingAddress)}.{nameof(BillingAddress.PostalCode)}"},
                    {"Region", $"{nameof(BillingAddress)}.{nameof(BillingAddress.Region)}"},
                    {"Country", $"{nameof(BillingAddress)}.{nameof(BillingAddress.Country)}"},
                    {"AddressType", $"{nameof(BillingAddress)}.{nameof(BillingAddress.AddressTypeProxy)}"},
                    { "NetTotal", nameof(SacrificeForNull) }
                };
            }
        }
        [XmlIgnore()]
        public string SupplierID { get; set; }
        [XmlIgnore()]
        public string Name { get; set; }

        [XmlIgnore()]
        public string SacrificeForNull { get; set; }
        public void FixChoices()
        {
            if (!string.IsNullOrWhiteSpace(this.SupplierID))
            {
                Item = this.SupplierID;
                ItemElementName = ItemChoiceType6.SupplierID;
            }
            else if (!string.IsNullOrWhiteSpace(this.Name))
            {
                Item = this.Name;
                ItemElementName = ItemChoiceType6.Name;
            }
        }
        public bool HasData()
        {
            return (BillingAddress?.HasData() ?? false) || !string.IsNullOrEmpty(SupplierID) || !string.IsNullOrEmpty(Name);
        }

        public bool HasSameKey(InvoiceStructureSupplierInfo element)
        {
            return this.ParentID == element.ParentID && this.ParentID != null;
        }
        public Func<InvoiceStructureSupplierInfo, string> KeySelector
        {
            get { return (InvoiceStructureSupplierInfo element) => element.ParentID; }
        }
    }
}

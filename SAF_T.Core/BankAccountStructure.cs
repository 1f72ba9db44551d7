using System;
using System.Collections.Generic;

namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public partial class BankAccountStructure : SAF_T.Core.Mapping.Base.BaseStructureWithAccountID
    {

        private string[] itemsField;

        private ItemsChoiceType[] itemsElementNameField;

        [System.Xml.Serialization.XmlElementAttribute("BankAccountName", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("BankAccountNumber", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("IBANNumber", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("SortCode", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public string[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnore]
        public ItemsChoiceType[] ItemsElementName
        {
            get
            {
                return this.itemsElementNameField;
            }
            set
            {
                this.itemsElementNameField = value;
            }
        }

        public static Dictionary<string, string> Mappings =>
            new Dictionary<string, string> {
                { nameof(IBANNumber), nameof(IBANNumber) },
                { nameof(BankAccountNumber), nameof(BankAccountNumber) },
                { nameof(BankAccountName), nameof(BankAccountName) },
                { nameof(SortCode), nameof(SortCode) }
            };

        [System.Xml.Serialization.XmlIgnore]
        public string IBANNumber { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public string BankAccountNumber { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public string BankAccountName { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public string SortCode { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool ItemsSpecified { get; set; }

        public void FixChoices()
        {
            if (!string.IsNullOrWhiteSpace(this.IBANNumber))
            {
                Items = new string[1];
                ItemsElementName = new ItemsChoiceType[1];
                Items[0] = IBANNumber;
                ItemsSpecified = true;
                ItemsElementName[0] = ItemsChoiceType.IBANNumber;
            }
            else if (!string.IsNullOrWhiteSpace(this.BankAccountNumber))
            {
                int itemCount = 1;
                ItemsSpecified = true;
                itemCount += string.IsNullOrWhiteSpace(BankAccountName) ? 0 : 1;
                itemCount += string.IsNullOrWhiteSpace(SortCode) ? 0 : 1;
                Items = new string[itemCount];
                ItemsElementName = new ItemsChoiceType[itemCount];
                var currentIndex = 0;
                Items[currentIndex] = this.BankAccountNumber;
                ItemsElementName[currentIndex++] = ItemsChoiceType.BankAccountNumber;
                if (!string.IsNullOrWhiteSpace(BankAccountName))
                {
                    Items[currentIndex] = this.BankAccountName;
                    ItemsElementName[currentIndex++] = ItemsChoiceType.BankAccountName;
                }
                if (!string.IsNullOrWhiteSpace(SortCode))
                {
                    Items[currentIndex] = this.SortCode;
                    ItemsElementName[currentIndex] = ItemsChoiceType.SortCode;
                }
            }
        }

        public bool HasData() =>
            Items != null && Items.Length > 0;
    }
}

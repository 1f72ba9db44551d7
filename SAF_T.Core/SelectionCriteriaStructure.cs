namespace SAF_T.Core
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml;
    using System.Collections.Generic;
    using System.Globalization;
    using SAF_T.Core.Mapping.Base;
    using SAF_T.Core.Validations;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class SelectionCriteriaStructure : BaseStructure, IBaseElement<SelectionCriteriaStructure>
    {
        private string taxReportingJurisdictionField;

        private string companyEntityField;

        private object[] itemsField;

        private ItemsChoiceType1[] itemsElementNameField;

        private string documentTypeField;

        private string[] otherCriteriaField;

        /// <remarks/>
        public string TaxReportingJurisdiction
        {
            get
            {
                return this.taxReportingJurisdictionField;
            }
            set
            {
                this.taxReportingJurisdictionField = value;
            }
        }

        /// <remarks/>
        public string CompanyEntity
        {
            get
            {
                return this.companyEntityField;
            }
            set
            {
                this.companyEntityField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PeriodEnd", typeof(string), DataType = "nonNegativeInteger")]
        [System.Xml.Serialization.XmlElementAttribute("PeriodEndYear", typeof(string), DataType = "nonNegativeInteger")]
        [System.Xml.Serialization.XmlElementAttribute("PeriodStart", typeof(string), DataType = "nonNegativeInteger")]
        [System.Xml.Serialization.XmlElementAttribute("PeriodStartYear", typeof(string), DataType = "nonNegativeInteger")]
        [System.Xml.Serialization.XmlElementAttribute("SelectionEndDate", typeof(System.DateTime), DataType = "date")]
        [System.Xml.Serialization.XmlElementAttribute("SelectionStartDate", typeof(System.DateTime), DataType = "date")]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items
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

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType1[] ItemsElementName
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

        /// <remarks/>
        public string DocumentType
        {
            get
            {
                return this.documentTypeField;
            }
            set
            {
                this.documentTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OtherCriteria")]
        public string[] OtherCriteria
        {
            get
            {
                return this.otherCriteriaField;
            }
            set
            {
                this.otherCriteriaField = value;
            }
        }

        public static Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>()
                {
                    { nameof(TaxReportingJurisdiction), nameof(TaxReportingJurisdiction) },
                    { nameof(CompanyEntity), nameof(CompanyEntity) },
                    { nameof(SelectionStartDate), nameof(SelectionStartDateProxy) },
                    { nameof(SelectionEndDate), nameof(SelectionEndDateProxy) },
                    { nameof(PeriodStart), nameof(PeriodStart) },
                    { nameof(PeriodStartYear), nameof(PeriodStartYear) },
                    { nameof(PeriodEnd), nameof(PeriodEnd) },
                    { nameof(PeriodEndYear), nameof(PeriodEndYear) },
                    { nameof(DocumentType), nameof(DocumentType) },
                    { nameof(OtherCriteria), nameof(OtherCriteriaProxy) }
                };
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string LineID { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public string OtherCriteriaProxy { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public DateTime? SelectionStartDate { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public string SelectionStartDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out var date))
                {
                    this.SelectionStartDate = date;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue(InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public DateTime? SelectionEndDate { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public string SelectionEndDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out var date))
                {
                    this.SelectionEndDate = date;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue(InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int PeriodStart { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public int PeriodStartYear { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public int PeriodEnd { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public int PeriodEndYear { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool ItemsSpecified { get; set; }

        public void FixChoices()
        {
            if (this.SelectionStartDate != null || this.SelectionEndDate != null)
            {
                int numberOfItems = 0;

                if (this.SelectionStartDate != null)
                    numberOfItems++;

                if (this.SelectionEndDate != null)
                    numberOfItems++;

                if (numberOfItems > 0)
                    this.ItemsSpecified = true;

                this.Items = new object[numberOfItems];
                this.ItemsElementName = new ItemsChoiceType1[numberOfItems];

                if (this.SelectionStartDate != null)
                {
                    this.Items[0] = this.SelectionStartDate;
                    this.ItemsElementName[0] = ItemsChoiceType1.SelectionStartDate;
                }

                if (this.SelectionEndDate != null)
                {
                    this.Items[numberOfItems - 1] = this.SelectionEndDate;
                    this.ItemsElementName[numberOfItems - 1] = ItemsChoiceType1.SelectionEndDate;
                }
            }
            else
            {
                int numberOfItems = 0;
                if (this.PeriodStart > 0)
                    numberOfItems++;
                if (this.PeriodStartYear > 0)
                    numberOfItems++;
                if (this.PeriodEnd > 0)
                    numberOfItems++;
                if (this.PeriodEndYear > 0)
                    numberOfItems++;

                if (numberOfItems > 0)
                    this.ItemsSpecified = true;

                this.Items = new object[numberOfItems];
                this.ItemsElementName = new ItemsChoiceType1[numberOfItems];

                int index = 0;
                if (this.PeriodStart > 0)
                {
                    this.Items[index] = this.PeriodStart.ToString();
                    this.ItemsElementName[index++] = ItemsChoiceType1.PeriodStart;
                }
                if (this.PeriodStartYear > 0)
                {
                    this.Items[index] = this.PeriodStartYear.ToString();
                    this.ItemsElementName[index++] = ItemsChoiceType1.PeriodStartYear;
                }
                if (this.PeriodEnd > 0)
                {
                    this.Items[index] = this.PeriodEnd.ToString();
                    this.ItemsElementName[index++] = ItemsChoiceType1.PeriodEnd;
                }
                if (this.PeriodEndYear > 0)
                {
                    this.Items[index] = this.PeriodEndYear.ToString();
                    this.ItemsElementName[index] = ItemsChoiceType1.PeriodEndYear;
                }
            }
        }

        public bool HasSameKey(SelectionCriteriaStructure element)
        {
            return this.LineID == element.LineID && this.LineID != null;
        }

        public Func<SelectionCriteriaStructure, string> KeySelector
        {
            get
            {
                return (SelectionCriteriaStructure element) => element.LineID;
            }
        }
    }
}

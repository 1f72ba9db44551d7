using SAF_T.Core.Validations;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public partial class TaxIDStructure : SAF_T.Core.Mapping.Base.BaseStructureWithAccountID
    {

        private string taxRegistrationNumberField;

        private string taxTypeField;

        private string taxNumberField;

        private TaxIDStructureTaxAuthority taxAuthorityField;

        private bool taxAuthorityFieldSpecified;

        private System.DateTime taxVerificationDateField;

        private bool taxVerificationDateFieldSpecified;

        public string TaxRegistrationNumber
        {
            get
            {
                return this.taxRegistrationNumberField;
            }
            set
            {
                this.taxRegistrationNumberField = value;
            }
        }

        public string TaxType
        {
            get
            {
                return this.taxTypeField;
            }
            set
            {
                this.taxTypeField = value;
            }
        }

        public string TaxNumber
        {
            get
            {
                return this.taxNumberField;
            }
            set
            {
                this.taxNumberField = value;
            }
        }

        public TaxIDStructureTaxAuthority TaxAuthority
        {
            get
            {
                return this.taxAuthorityField;
            }
            set
            {
                this.taxAuthorityField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool TaxAuthoritySpecified
        {
            get
            {
                return this.taxAuthorityFieldSpecified;
            }
            set
            {
                this.taxAuthorityFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime TaxVerificationDate
        {
            get
            {
                return this.taxVerificationDateField;
            }
            set
            {
                this.taxVerificationDateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool TaxVerificationDateSpecified
        {
            get
            {
                return this.taxVerificationDateFieldSpecified;
            }
            set
            {
                this.taxVerificationDateFieldSpecified = value;
            }
        }

        public static Dictionary<string, string> Mappings =>
            new Dictionary<string, string>() {
                { nameof(TaxRegistrationNumber), nameof(TaxRegistrationNumber) },
                { nameof(TaxType), nameof(TaxType) },
                { nameof(TaxNumber), nameof(TaxNumber) },
                { nameof(TaxAuthority), nameof(TaxAuthorityProxy) },
                { nameof(TaxVerificationDate), nameof(TaxVerificationDateProxy) }
            };

        [System.Xml.Serialization.XmlIgnore]
        public string TaxAuthorityProxy
        {
            set
            {
                if (Enum.TryParse(value, out TaxIDStructureTaxAuthority authority) && Enum.IsDefined(typeof(TaxIDStructureTaxAuthority), authority))
                {
                    TaxAuthority = authority;
                    TaxAuthoritySpecified = true;
                }
                else if (!string.IsNullOrEmpty(value))
                {
                    InvalidEnumValues.InvalidTaxAuthorityTypeValues.Enqueue($"{ InvalidEnumValues.CurrentFileProcessed } - TaxAuthority - Valoarea {value}");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string TaxVerificationDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out DateTime date))
                {
                    TaxVerificationDate = date;
                    TaxVerificationDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue($"{ InvalidEnumValues.CurrentFileProcessed } - Valoarea {value}");
                }
            }
        }

        public bool HasData() =>
            !string.IsNullOrEmpty(TaxRegistrationNumber)
            || !string.IsNullOrEmpty(TaxType)
            || !string.IsNullOrEmpty(TaxNumber)
            || TaxAuthoritySpecified
            || TaxVerificationDateSpecified;
    }
}

using System;
using System.Collections.Generic;
using SAF_T.Core.Validations;

namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public partial class AddressStructure : SAF_T.Core.Mapping.Base.BaseStructureWithAccountID
    {
        public string StreetName { get; set; }
        public string Number { get; set; }
        public string AdditionalAddressDetail { get; set; }
        public string Building { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Region { get; set; }
        public string Country { get; set; }

        public AddressStructureAddressType AddressType { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool AddressTypeSpecified { get; set; }

        public static new Dictionary<string, string> Mappings =>
            new Dictionary<string, string> {
                { nameof(StreetName), nameof(StreetName) },
                { nameof(Number), nameof(Number) },
                { nameof(AdditionalAddressDetail), nameof(AdditionalAddressDetail) },
                { nameof(Building), nameof(Building) },
                { nameof(City), nameof(City) },
                { nameof(PostalCode), nameof(PostalCode) },
                { nameof(Region), nameof(Region) },
                { nameof(Country), nameof(Country) },
                { nameof(AddressType), nameof(AddressTypeProxy) }
            };

        [System.Xml.Serialization.XmlIgnore]
        public string AddressTypeProxy
        {
            set
            {
                if (Enum.TryParse(value, out AddressStructureAddressType addressType) && Enum.IsDefined(typeof(AddressStructureAddressType), addressType))
                {
                    AddressType = addressType;
                    AddressTypeSpecified = true;
                }
                else if (!string.IsNullOrEmpty(value))
                {
                    InvalidEnumValues.InvalidAddressTypeValues.Enqueue($"{ InvalidEnumValues.CurrentFileProcessed } - AddressType - Valoarea {value}");
                }
            }
        }

        public bool HasData() =>
            !string.IsNullOrEmpty(StreetName) ||
            !string.IsNullOrEmpty(Number) ||
            !string.IsNullOrEmpty(AdditionalAddressDetail) ||
            !string.IsNullOrEmpty(Building) ||
            !string.IsNullOrEmpty(City) ||
            !string.IsNullOrEmpty(PostalCode) ||
            !string.IsNullOrEmpty(Region) ||
            !string.IsNullOrEmpty(Country) ||
            AddressTypeSpecified;
    }
}

using System.Collections.Generic;
using SAF_T.Core.Mapping.Base;

namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileMasterFilesAssetAssetSupplier : BaseStructure {
        
        private string supplierNameField;
        
        private string supplierIDField;
        
        private AddressStructure postalAddressField;

        public string SupplierName
        {

            get
            {
                return this.supplierNameField;
            }

            set
            {
                this.supplierNameField = value;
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
        
        public AddressStructure PostalAddress
        {

            get
            {
                return this.postalAddressField;
            }

            set
            {
                this.postalAddressField = value;
            }

        }

        public static new Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>
                {
                    // Supplier
                    { "AssetID", "ParentID" },
                    { "SupplierName", nameof(SupplierName) },
                    { "SupplierID", nameof(SupplierID) },
                    { "StreetName", $"{nameof(PostalAddress)}.{nameof(AddressStructure.StreetName)}" },
                    { "Number", $"{nameof(PostalAddress)}.{nameof(AddressStructure.Number)}" },
                    { "AdditionalAddressDetail", $"{nameof(PostalAddress)}.{nameof(AddressStructure.AdditionalAddressDetail)}" },
                    { "Building", $"{nameof(PostalAddress)}.{nameof(AddressStructure.Building)}" },
                    { "City", $"{nameof(PostalAddress)}.{nameof(AddressStructure.City)}" },
                    { "PostalCode", $"{nameof(PostalAddress)}.{nameof(AddressStructure.PostalCode)}" },
                    { "Region", $"{nameof(PostalAddress)}.{nameof(AddressStructure.Region)}" },
                    { "Country", $"{nameof(PostalAddress)}.{nameof(AddressStructure.Country)}" },
                    { "AddressType", $"{nameof(PostalAddress)}.{nameof(AddressStructure.AddressTypeProxy)}" }
                };
            }
        }

        public bool HasData()
        {
            return !string.IsNullOrEmpty(SupplierName) ||
                    !string.IsNullOrEmpty(SupplierID) ||
                    !string.IsNullOrEmpty(PostalAddress?.StreetName) ||
                    !string.IsNullOrEmpty(PostalAddress?.Number) ||
                    !string.IsNullOrEmpty(PostalAddress?.AdditionalAddressDetail) ||
                    !string.IsNullOrEmpty(PostalAddress?.Building) ||
                    !string.IsNullOrEmpty(PostalAddress?.City) ||
                    !string.IsNullOrEmpty(PostalAddress?.PostalCode) ||
                    !string.IsNullOrEmpty(PostalAddress?.Region) ||
                    !string.IsNullOrEmpty(PostalAddress?.Country);
        }
    }

}

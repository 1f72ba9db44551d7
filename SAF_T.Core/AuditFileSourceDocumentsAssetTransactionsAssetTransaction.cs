using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Xml.Serialization;
using SAF_T.Core.Mapping.Base;
using SAF_T.Core.Validations;

namespace SAF_T.Core
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileSourceDocumentsAssetTransactionsAssetTransaction : IBaseElement<AuditFileSourceDocumentsAssetTransactionsAssetTransaction>
    {
        private string assetTransactionIDField;

        private string assetIDField;

        private string assetTransactionTypeField;

        private string descriptionField;

        private System.DateTime assetTransactionDateField;

        private AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier assetSupplierField;

        private string transactionIDField;

        private AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetTransactionValuation[] assetTransactionValuationsField;

        public string AssetTransactionID
        {
            get => this.assetTransactionIDField;
            set => this.assetTransactionIDField = value;
        }

        public string AssetID
        {
            get => this.assetIDField;
            set => this.assetIDField = value;
        }

        public string AssetTransactionType
        {
            get => this.assetTransactionTypeField;
            set => this.assetTransactionTypeField = value;
        }

        public string Description
        {
            get => this.descriptionField;
            set => this.descriptionField = value;
        }

        [XmlElementAttribute(DataType = "date")]
        public System.DateTime AssetTransactionDate
        {
            get => this.assetTransactionDateField;
            set => this.assetTransactionDateField = value;
        }

        public AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier AssetSupplier
        {
            get => this.assetSupplierField;
            set => this.assetSupplierField = value;
        }

        public string TransactionID
        {
            get => this.transactionIDField;
            set => this.transactionIDField = value;
        }

        [XmlArrayItem("AssetTransactionValuation", IsNullable = false)]
        public AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetTransactionValuation[] AssetTransactionValuations
        {
            get => this.assetTransactionValuationsField;
            set => this.assetTransactionValuationsField = value;
        }

        public static Dictionary<string, string> Mappings
            =>
                new Dictionary<string, string>
                {
                    { nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetTransactionID), nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetTransactionID) },
                    { nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetID), nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetID) },
                    { nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetTransactionType), nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetTransactionType) },
                    { nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.Description), nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.Description) },
                    { nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetTransactionDate), nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetTransactionDateProxy) },
                    { "SupplierName", $"{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetSupplier)}.{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier.SupplierName)}" },
                    { "SupplierID", $"{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetSupplier)}.{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier.SupplierID)}" },
                    { "StreetName", $"{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetSupplier)}.{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier.PostalAddress)}.{nameof(AddressStructure.StreetName)}" },
                    { "Number", $"{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetSupplier)}.{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier.PostalAddress)}.{nameof(AddressStructure.Number)}" },
                    { "AdditionalAddressDetail", $"{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetSupplier)}.{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier.PostalAddress)}.{nameof(AddressStructure.AdditionalAddressDetail)}" },
                    { "Building", $"{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetSupplier)}.{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier.PostalAddress)}.{nameof(AddressStructure.Building)}" },
                    { "City", $"{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetSupplier)}.{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier.PostalAddress)}.{nameof(AddressStructure.City)}" },
                    { "PostalCode", $"{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetSupplier)}.{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier.PostalAddress)}.{nameof(AddressStructure.PostalCode)}" },
                    { "Region", $"{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetSupplier)}.{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier.PostalAddress)}.{nameof(AddressStructure.Region)}" },
                    { "Country", $"{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetSupplier)}.{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier.PostalAddress)}.{nameof(AddressStructure.Country)}" },
                    { "AddressType", $"{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.AssetSupplier)}.{nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetSupplier.PostalAddress)}.{nameof(AddressStructure.AddressTypeProxy)}" },
                    { nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.TransactionID), nameof(AuditFileSourceDocumentsAssetTransactionsAssetTransaction.TransactionID) },
                };

        [XmlIgnoreAttribute()]
        public bool AssetTransactionDateSpecified { get; set; }

        [XmlIgnoreAttribute()]
        public string AssetTransactionDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out DateTime assetTransactionDate))
                {
                    AssetTransactionDate = assetTransactionDate;
                    AssetTransactionDateSpecified = true;
                    return;
                }

                if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Valoarea {value}");
                }
            }
        }

        public bool HasSameKey(AuditFileSourceDocumentsAssetTransactionsAssetTransaction element)
            => AssetTransactionID == element.AssetTransactionID && AssetTransactionID != null;

        public Func<AuditFileSourceDocumentsAssetTransactionsAssetTransaction, string> KeySelector
            => element => element.AssetTransactionID;
    }
}

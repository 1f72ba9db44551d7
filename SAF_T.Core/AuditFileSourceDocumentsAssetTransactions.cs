using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SAF_T.Core
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileSourceDocumentsAssetTransactions
    {
        private string numberOfAssetTransactionsField;

        private AuditFileSourceDocumentsAssetTransactionsAssetTransaction[] assetTransactionField;

        [XmlElementAttribute(DataType = "nonNegativeInteger")]
        public string NumberOfAssetTransactions
        {
            get
            {
                return this.numberOfAssetTransactionsField;
            }
            set
            {
                this.numberOfAssetTransactionsField = value;
            }
        }

        [XmlElementAttribute("AssetTransaction")]
        public AuditFileSourceDocumentsAssetTransactionsAssetTransaction[] AssetTransaction
        {
            get
            {
                return this.assetTransactionField;
            }
            set
            {
                this.assetTransactionField = value;
            }
        }
    }
}

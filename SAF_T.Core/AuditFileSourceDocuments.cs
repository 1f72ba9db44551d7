namespace SAF_T.Core
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileSourceDocuments
    {
        private AuditFileSourceDocumentsSalesInvoices salesInvoicesField;

        private AuditFileSourceDocumentsPurchaseInvoices purchaseInvoicesField;

        private AuditFileSourceDocumentsPayments paymentsField;

        private AuditFileSourceDocumentsMovementOfGoods movementOfGoodsField;

        private AuditFileSourceDocumentsAssetTransactions assetTransactionsField;

        /// <remarks/>
        public AuditFileSourceDocumentsSalesInvoices SalesInvoices
        {
            get
            {
                return this.salesInvoicesField;
            }
            set
            {
                this.salesInvoicesField = value;
            }
        }

        /// <remarks/>
        public AuditFileSourceDocumentsPurchaseInvoices PurchaseInvoices
        {
            get
            {
                return this.purchaseInvoicesField;
            }
            set
            {
                this.purchaseInvoicesField = value;
            }
        }

        /// <remarks/>
        public AuditFileSourceDocumentsPayments Payments
        {
            get
            {
                return this.paymentsField;
            }
            set
            {
                this.paymentsField = value;
            }
        }

        /// <remarks/>
        public AuditFileSourceDocumentsMovementOfGoods MovementOfGoods
        {
            get
            {
                return this.movementOfGoodsField;
            }
            set
            {
                this.movementOfGoodsField = value;
            }
        }

        /// <remarks/>
        public AuditFileSourceDocumentsAssetTransactions AssetTransactions
        {
            get
            {
                return this.assetTransactionsField;
            }
            set
            {
                this.assetTransactionsField = value;
            }
        }
    }
}

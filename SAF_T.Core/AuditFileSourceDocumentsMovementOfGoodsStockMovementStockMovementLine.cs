using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using SAF_T.Core.Mapping.Base;

namespace SAF_T.Core
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine : BaseStructure, IBaseElement<AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine>
    {
        private string lineNumberField;

        private string accountIDField;

        private string transactionIDField;

        private string customerIDField;

        private string supplierIDField;

        private ShippingPointStructure shipToField;

        private ShippingPointStructure shipFromField;

        private string productCodeField;

        private string stockAccountNoField;

        private decimal quantityField;

        private string unitOfMeasureField;

        private decimal uOMToUOMPhysicalStockConversionFactorField;

        private decimal bookValueField;

        private bool bookValueFieldSpecified;

        private string movementSubTypeField;

        private string movementCommentsField;

        private TaxInformationStructure[] taxInformationField;

        public string LineNumber
        {
            get
            {
                return this.lineNumberField;
            }
            set
            {
                this.lineNumberField = value;
            }
        }

        public string AccountID
        {
            get
            {
                return this.accountIDField;
            }
            set
            {
                this.accountIDField = value;
            }
        }

        public string TransactionID
        {
            get
            {
                return this.transactionIDField;
            }
            set
            {
                this.transactionIDField = value;
            }
        }

        public string CustomerID
        {
            get => this.customerIDField;
            set => this.customerIDField = value;
        }

        public string SupplierID
        {
            get => this.supplierIDField;
            set => this.supplierIDField = value;
        }

        public ShippingPointStructure ShipTo
        {
            get => this.shipToField;
            set => this.shipToField = value;
        }

        public ShippingPointStructure ShipFrom
        {
            get => this.shipFromField;
            set => this.shipFromField = value;
        }

        public string ProductCode
        {
            get
            {
                return this.productCodeField;
            }
            set
            {
                this.productCodeField = value;
            }
        }

        public string StockAccountNo
        {
            get
            {
                return this.stockAccountNoField;
            }
            set
            {
                this.stockAccountNoField = value;
            }
        }

        public decimal Quantity
        {
            get
            {
                return this.quantityField;
            }
            set
            {
                this.quantityField = value;
            }
        }

        public string UnitOfMeasure
        {
            get
            {
                return this.unitOfMeasureField;
            }
            set
            {
                this.unitOfMeasureField = value;
            }
        }

        public decimal UOMToUOMPhysicalStockConversionFactor
        {
            get
            {
                return this.uOMToUOMPhysicalStockConversionFactorField;
            }
            set
            {
                this.uOMToUOMPhysicalStockConversionFactorField = value;
            }
        }

        public decimal BookValue
        {
            get
            {
                return this.bookValueField;
            }
            set
            {
                this.bookValueField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool BookValueSpecified
        {
            get
            {
                return this.bookValueFieldSpecified;
            }
            set
            {
                this.bookValueFieldSpecified = value;
            }
        }

        public string MovementSubType
        {
            get
            {
                return this.movementSubTypeField;
            }
            set
            {
                this.movementSubTypeField = value;
            }
        }

        public string MovementComments
        {
            get => this.movementCommentsField;
            set => this.movementCommentsField = value;
        }

        [XmlElementAttribute("TaxInformation")]
        public TaxInformationStructure[] TaxInformation
        {
            get
            {
                return this.taxInformationField;
            }
            set
            {
                this.taxInformationField = value;
            }
        }

        public static Dictionary<string, string> Mappings
            => new Dictionary<string, string>
            {
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.MovementReference), nameof(ParentID) },
                { nameof(LineID), nameof(LineID) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.LineNumber) , nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.LineNumber) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.AccountID), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.AccountID) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.TransactionID), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.TransactionID) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.CustomerID), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.CustomerID) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.SupplierID), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.SupplierID) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.ProductCode), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.ProductCode) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.StockAccountNo), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.StockAccountNo) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.Quantity), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.QuantityProxy) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.UnitOfMeasure), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.UnitOfMeasure) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.UOMToUOMPhysicalStockConversionFactor), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.UOMToUOMPhysicalStockConversionFactorProxy) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.BookValue), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.BookValueProxy) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.MovementSubType) , nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.MovementSubType) },
                { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.MovementComments) , nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine.MovementComments) },
            };

        [XmlIgnore()]
        public string LineID { get; set; }

        [XmlIgnore()]
        public bool QuantitySpecified { get; set; }

        [XmlIgnore()]
        public decimal QuantityProxy
        {
            set
            {
                Quantity = value;
                QuantitySpecified = true;
            }
        }

        [XmlIgnoreAttribute()]
        public bool UOMToUOMPhysicalStockConversionFactorSpecified { get; set; }

        [XmlIgnore()]
        public decimal UOMToUOMPhysicalStockConversionFactorProxy
        {
            set
            {
                UOMToUOMPhysicalStockConversionFactor = value;
                UOMToUOMPhysicalStockConversionFactorSpecified = true;
            }
        }

        [XmlIgnore()]
        public decimal BookValueProxy
        {
            set
            {
                BookValue = value;
                BookValueSpecified = true;
            }
        }

        public bool HasSameKey(AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine element)
            => LineID == element.LineID && LineID != null;

        public Func<AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine, string> KeySelector
            => element => element.LineID;
    }
}

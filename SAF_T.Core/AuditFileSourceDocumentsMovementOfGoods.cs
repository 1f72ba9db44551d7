using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SAF_T.Core
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileSourceDocumentsMovementOfGoods
    {
        private string numberOfMovementLinesField;

        private decimal totalQuantityReceivedField;
        private bool totalQuantityReceivedFieldSpecified;

        private decimal totalQuantityIssuedField;
        private bool totalQuantityIssuedFieldSpecified;

        private AuditFileSourceDocumentsMovementOfGoodsStockMovement[] stockMovementField;

        [XmlElementAttribute(DataType = "nonNegativeInteger")]
        public string NumberOfMovementLines
        {
            get
            {
                return this.numberOfMovementLinesField;
            }
            set
            {
                this.numberOfMovementLinesField = value;
            }
        }

        public decimal TotalQuantityReceived
        {
            get
            {
                return this.totalQuantityReceivedField;
            }
            set
            {
                this.totalQuantityReceivedField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool TotalQuantityReceivedSpecified
        {
            get
            {
                return this.totalQuantityReceivedFieldSpecified;
            }
            set
            {
                this.totalQuantityReceivedFieldSpecified = value;
            }
        }

        public decimal TotalQuantityIssued
        {
            get
            {
                return this.totalQuantityIssuedField;
            }
            set
            {
                this.totalQuantityIssuedField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool TotalQuantityIssuedSpecified
        {
            get
            {
                return this.totalQuantityIssuedFieldSpecified;
            }
            set
            {
                this.totalQuantityIssuedFieldSpecified = value;
            }
        }

        [XmlElementAttribute("StockMovement")]
        public AuditFileSourceDocumentsMovementOfGoodsStockMovement[] StockMovement
        {
            get
            {
                return this.stockMovementField;
            }
            set
            {
                this.stockMovementField = value;
            }
        }

        public static Dictionary<string, string> Mappings
            =>
                new Dictionary<string, string>
                {
                    { nameof(AuditFileSourceDocumentsMovementOfGoods.NumberOfMovementLines), nameof(AuditFileSourceDocumentsMovementOfGoods.NumberOfMovementLines) },
                    { nameof(AuditFileSourceDocumentsMovementOfGoods.TotalQuantityReceived), nameof(AuditFileSourceDocumentsMovementOfGoods.TotalQuantityReceivedProxy) },
                    { nameof(AuditFileSourceDocumentsMovementOfGoods.TotalQuantityIssued) , nameof(AuditFileSourceDocumentsMovementOfGoods.TotalQuantityIssuedProxy) },
                };

        [XmlIgnore()]
        public decimal TotalQuantityReceivedProxy
        {
            set
            {
                TotalQuantityReceived = value;
                TotalQuantityReceivedSpecified = true;
            }
        }

        [XmlIgnore()]
        public decimal TotalQuantityIssuedProxy
        {
            set
            {
                TotalQuantityIssued = value;
                TotalQuantityIssuedSpecified = true;
            }
        }
    }
}

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Xml.Serialization;
using SAF_T.Core.Validations;

namespace SAF_T.Core
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileSourceDocumentsMovementOfGoodsStockMovement
    {

        private string movementReferenceField;

        private System.DateTime movementDateField;

        private System.DateTime movementPostingDateField;

        private bool movementPostingDateFieldSpecified;

        private string movementPostingTimeField;

        private System.DateTime taxPointDateField;

        private bool taxPointDateFieldSpecified;

        private string movementTypeField;

        private string sourceIDField;

        private string systemIDField;

        private AuditFileSourceDocumentsMovementOfGoodsStockMovementDocumentReference documentReferenceField;

        private AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine[] stockMovementLineField;

        public string MovementReference
        {
            get
            {
                return this.movementReferenceField;
            }
            set
            {
                this.movementReferenceField = value;
            }
        }

        [XmlElementAttribute(DataType = "date")]
        public System.DateTime MovementDate
        {
            get
            {
                return this.movementDateField;
            }
            set
            {
                this.movementDateField = value;
            }
        }

        [XmlElementAttribute(DataType = "date")]
        public System.DateTime MovementPostingDate
        {
            get
            {
                return this.movementPostingDateField;
            }
            set
            {
                this.movementPostingDateField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool MovementPostingDateSpecified
        {
            get
            {
                return this.movementPostingDateFieldSpecified;
            }
            set
            {
                this.movementPostingDateFieldSpecified = value;
            }
        }

        public string MovementPostingTime
        {
            get
            {
                return this.movementPostingTimeField;
            }
            set
            {
                this.movementPostingTimeField = value;
            }
        }

        [XmlElementAttribute(DataType = "date")]
        public System.DateTime TaxPointDate
        {
            get
            {
                return this.taxPointDateField;
            }
            set
            {
                this.taxPointDateField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool TaxPointDateSpecified
        {
            get
            {
                return this.taxPointDateFieldSpecified;
            }
            set
            {
                this.taxPointDateFieldSpecified = value;
            }
        }

        public string MovementType
        {
            get
            {
                return this.movementTypeField;
            }
            set
            {
                this.movementTypeField = value;
            }
        }

        public string SourceID
        {
            get
            {
                return this.sourceIDField;
            }
            set
            {
                this.sourceIDField = value;
            }
        }

        public string SystemID
        {
            get
            {
                return this.systemIDField;
            }
            set
            {
                this.systemIDField = value;
            }
        }

        public AuditFileSourceDocumentsMovementOfGoodsStockMovementDocumentReference DocumentReference
        {
            get
            {
                return this.documentReferenceField;
            }
            set
            {
                this.documentReferenceField = value;
            }
        }

        [XmlElementAttribute("StockMovementLine")]
        public AuditFileSourceDocumentsMovementOfGoodsStockMovementStockMovementLine[] StockMovementLine
        {
            get
            {
                return this.stockMovementLineField;
            }
            set
            {
                this.stockMovementLineField = value;
            }
        }

        public static Dictionary<string, string> Mappings
            =>
                new Dictionary<string, string>
                {
                    { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.MovementReference), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.MovementReference) },
                    { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.MovementDate), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.MovementDateProxy) },
                    { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.MovementPostingDate), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.MovementPostingDateProxy) },
                    { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.MovementPostingTime), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.MovementPostingTime) },
                    { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.TaxPointDate), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.TaxPointDateProxy) },
                    { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.MovementType), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.MovementType) },
                    { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.SourceID), nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.SourceID) },
                    { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.SystemID) , nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.SystemID) },
                    { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementDocumentReference.DocumentType), $"{nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.DocumentReference)}.{nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementDocumentReference.DocumentType)}" },
                    { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementDocumentReference.DocumentNumber), $"{nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.DocumentReference)}.{nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementDocumentReference.DocumentNumber)}" },
                    { nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementDocumentReference.DocumentLine), $"{nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovement.DocumentReference)}.{nameof(AuditFileSourceDocumentsMovementOfGoodsStockMovementDocumentReference.DocumentLine)}" },

                };

        [XmlIgnoreAttribute()]
        public bool MovementDateSpecified { get; set; }

        [XmlIgnoreAttribute()]
        public string MovementDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out DateTime movementDate))
                {
                    MovementDate = movementDate;
                    MovementDateSpecified = true;
                    return;
                }

                if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Sheet StockMovements - Valoarea {value}");
                }
            }
        }

        [XmlIgnoreAttribute()]
        public string MovementPostingDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out DateTime movementPostingDate))
                {
                    MovementPostingDate = movementPostingDate;
                    MovementPostingDateSpecified = true;
                    return;
                }

                if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Sheet StockMovements - Valoarea {value}");
                }
            }
        }

        [XmlIgnoreAttribute()]
        public string TaxPointDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out DateTime taxPointDate))
                {
                    TaxPointDate = taxPointDate;
                    TaxPointDateSpecified = true;
                    return;
                }

                if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Sheet StockMovements - Valoarea {value}");
                }
            }
        }
    }
}

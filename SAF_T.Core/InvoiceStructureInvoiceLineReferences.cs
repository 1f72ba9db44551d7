/*
 * Wraps an invoice line's credit-note reference as the References element. The line's Mappings
 * fill it through the paths References.CreditNote.Reference and References.CreditNote.Reason.
 */
namespace SAF_T.Core
{
    using System.Xml.Serialization;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class InvoiceStructureInvoiceLineReferences
    {
        
        private InvoiceStructureInvoiceLineReferencesCreditNote creditNoteField;
        
        /// <summary>
        /// When null, XmlSerializer writes no CreditNote element.
        /// </summary>
        public InvoiceStructureInvoiceLineReferencesCreditNote CreditNote {
            get {
                return this.creditNoteField;
            }
            set {
                this.creditNoteField = value;
            }
        }
    }
}

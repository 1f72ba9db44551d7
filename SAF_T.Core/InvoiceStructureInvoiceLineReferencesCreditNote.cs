/*
 * Carries the reference and reason of a credit note. It is reached from
 * InvoiceStructureInvoiceLine's Mappings via References.CreditNote, whose source keys are the bare
 * names "Reference" and "Reason".
 */
namespace SAF_T.Core
{
    using System.Xml.Serialization;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class InvoiceStructureInvoiceLineReferencesCreditNote
    {
        
        private string referenceField;
        
        private string reasonField;
        
        /// <summary>
        /// A null value leaves the Reference element out of the XML.
        /// </summary>
        public string Reference {
            get {
                return this.referenceField;
            }
            set {
                this.referenceField = value;
            }
        }
        
        public string Reason {
            get {
                return this.reasonField;
            }
            set {
                this.reasonField = value;
            }
        }
    }
}

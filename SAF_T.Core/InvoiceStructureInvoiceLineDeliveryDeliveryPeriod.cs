namespace SAF_T.Core
{
    using System.Xml.Serialization;
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.Diagnostics;

    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class InvoiceStructureInvoiceLineDeliveryDeliveryPeriod
    {
        
        private System.DateTime fromDateField;
        
        private System.DateTime toDateField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FromDate {
            get {
                return this.fromDateField;
            }
            set {
                this.fromDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime ToDate {
            get {
                return this.toDateField;
            }
            set {
                this.toDateField = value;
            }
        }
    }
}

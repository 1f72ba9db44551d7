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
    public class InvoiceStructureInvoiceLineDelivery
    {
        
        private object[] itemsField;
        
        [XmlElementAttribute("DeliveryDate", typeof(System.DateTime), DataType="date")]
        [XmlElementAttribute("DeliveryPeriod", typeof(InvoiceStructureInvoiceLineDeliveryDeliveryPeriod))]
        [XmlElementAttribute("MovementReference", typeof(string))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
                this.ItemsSpecified = value != null;
            }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ItemsSpecified { get; set; }
    }
}

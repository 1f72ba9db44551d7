using SAF_T.Core.Mapping.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public partial class InvoiceStructureInvoiceDocumentTotals : BaseStructure , IBaseElement<InvoiceStructureInvoiceDocumentTotals>
    {

        private TaxInformationStructure[] taxInformationTotalsField;

        private decimal shippingCostsAmountTotalField;

        private bool shippingCostsAmountTotalFieldSpecified;

        private decimal netTotalField;

        private decimal grossTotalField;

        [System.Xml.Serialization.XmlElementAttribute("TaxInformationTotals")]
        public TaxInformationStructure[] TaxInformationTotals
        {
            get
            {
                return this.taxInformationTotalsField;
            }
            set
            {
                this.taxInformationTotalsField = value;
            }
        }

        public decimal ShippingCostsAmountTotal
        {
            get
            {
                return this.shippingCostsAmountTotalField;
            }
            set
            {
                this.shippingCostsAmountTotalField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool ShippingCostsAmountTotalSpecified
        {
            get
            {
                return this.shippingCostsAmountTotalFieldSpecified;
            }
            set
            {
                this.shippingCostsAmountTotalFieldSpecified = value;
            }
        }

        public decimal NetTotal
        {
            get
            {
                return this.netTotalField;
            }
            set
            {
                this.netTotalField = value;
            }
        }

        public decimal GrossTotal
        {
            get
            {
                return this.grossTotalField;
            }
            set
            {
                this.grossTotalField = value;
            }
        }

        private decimal _shippingCostsAmountTotalProxy;
        [System.Xml.Serialization.XmlIgnore]
        public decimal ShippingCostsAmountTotalProxy { get => _shippingCostsAmountTotalProxy; set {
                _shippingCostsAmountTotalProxy = value;
                ShippingCostsAmountTotal = value;
                ShippingCostsAmountTotalSpecified = true;
            } }


        [System.Xml.Serialization.XmlIgnore]
        public bool NetTotalSpecified { get; set; }

        private decimal _netTotalProxy;
        [System.Xml.Serialization.XmlIgnore]
        public decimal NetTotalProxy { get => _netTotalProxy; set { 
                _netTotalProxy = value; 
                NetTotal = value;
                NetTotalSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool GrossTotalSpecified { get; set; }

        private decimal _grossTotalProxy;
        [System.Xml.Serialization.XmlIgnore]
        public decimal GrossTotalProxy { get => _grossTotalProxy; set {
                _grossTotalProxy = value;
                GrossTotal = value;
                GrossTotalSpecified = true;
            } }

        public void Complete(List<TaxInformationStructure> taxInfos)
        {
            TaxInformationTotals = taxInfos
                .Where(t => t.HasData())
                .ToArray();
        }

        public bool HasSameKey(InvoiceStructureInvoiceDocumentTotals element) =>
            ParentID == element.ParentID && ParentID != null;


        public Func<InvoiceStructureInvoiceDocumentTotals, string> KeySelector =>
            element => element.ParentID;
    }
}

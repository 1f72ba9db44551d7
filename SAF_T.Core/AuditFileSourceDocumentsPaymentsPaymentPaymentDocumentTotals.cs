using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using SAF_T.Core.Mapping.Base;

namespace SAF_T.Core
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileSourceDocumentsPaymentsPaymentPaymentDocumentTotals : BaseStructure, IBaseElement<AuditFileSourceDocumentsPaymentsPaymentPaymentDocumentTotals>
    {
        private TaxInformationStructure[] taxInformationTotalsField;

        private decimal netTotalField;
        private bool netTotalFieldSpecified;

        private decimal grossTotalField;

        [XmlElementAttribute("TaxInformationTotals")]
        public TaxInformationStructure[] TaxInformationTotals
        {
            get => this.taxInformationTotalsField;
            set => this.taxInformationTotalsField = value;
        }

        public decimal NetTotal
        {
            get => netTotalField;
            set => netTotalField = value;
        }

        [XmlIgnoreAttribute()]
        public bool NetTotalSpecified
        {
            get => this.netTotalFieldSpecified;
            set => this.netTotalFieldSpecified = value;
        }

        public decimal GrossTotal
        {
            get => this.grossTotalField;
            set => this.grossTotalField = value;
        }

        [XmlIgnore()]
        public decimal GrossTotalProxy
        {
            get => GrossTotal;
            set
            {
                GrossTotal = value;
                GrossTotalSpecified = true;
            }
        }

        [XmlIgnore()]
        public bool GrossTotalSpecified { get; set; }

        [XmlIgnore()]
        public decimal NetTotalProxy
        {
            get => NetTotal;
            set
            {
                NetTotal = value;
                NetTotalSpecified = true;
            }
        }

        public void Complete(List<TaxInformationStructure> taxInfos)
        {
            TaxInformationTotals = taxInfos
                .Where(t => t.HasData())
                .ToArray();
        }

        public bool HasSameKey(AuditFileSourceDocumentsPaymentsPaymentPaymentDocumentTotals element)
            => ParentID == element.ParentID && ParentID != null;

        public Func<AuditFileSourceDocumentsPaymentsPaymentPaymentDocumentTotals, string> KeySelector
            => element => element.ParentID;
    }
}

/*
 * Represents one order reference of an invoice line: an originating order number and an optional
 * order date. It is filled through Mappings, whose OrderDate entry goes to OrderDateProxy. That
 * proxy parses with ro-RO rules and, on success, raises OrderDateSpecified so the date is
 * serialized. Text that fails to parse is queued in InvalidDates with the current file name.
 * InvoiceID is kept only for linking and is not written to XML.
 */
namespace SAF_T.Core
{
    using System.Xml.Serialization;
    using SAF_T.Core.Mapping.Base;
    using SAF_T.Core.Validations;
    using static SAF_T.Core.Validations.InvalidEnumValues;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.Linq;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class InvoiceStructureInvoiceLineOrderReferences: BaseStructure
    {
        
        private string originatingONField;
        
        private System.DateTime orderDateField;
        
        private bool orderDateFieldSpecified;
        
        public string OriginatingON {
            get {
                return this.originatingONField;
            }
            set {
                this.originatingONField = value;
            }
        }
        
        /// <summary>
        /// Written as a date-only value, and only while OrderDateSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime OrderDate {
            get {
                return this.orderDateField;
            }
            set {
                this.orderDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderDateSpecified {
            get => this.orderDateFieldSpecified;
            set => this.orderDateFieldSpecified = value;
        }

        /// <summary>
        /// Rebuilt on each read. InvoiceID and OriginatingON map to themselves, while OrderDate is
        /// routed through the parsing proxy.
        /// </summary>
        public static Dictionary<string, string> Mappings =>
            new Dictionary<string, string>()
            {
                { nameof(InvoiceID), nameof(InvoiceID) },
                { nameof(OriginatingON), nameof(OriginatingON) },
                { nameof(OrderDate), nameof(OrderDateProxy) }
            };
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string InvoiceID { get; set; }

        /// <summary>
        /// Null or whitespace-only input changes nothing, so OrderDateSpecified stays false and no
        /// OrderDate element is emitted.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string OrderDateProxy
        {
            set
            {
                DateTime orderDate;
                if (DateTime.TryParse(
                    value,
                    CultureInfo.GetCultureInfo("ro-RO"),
                    DateTimeStyles.None, 
                    out orderDate))
                {
                    this.OrderDate = orderDate;
                    this.OrderDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidDates.Enqueue($"{InvalidEnumValues.CurrentFileProcessed} - Valoarea {value}");
                }
            }
        }

        /// <summary>
        /// A non-empty order number counts as data. Otherwise the check is on the date's value
        /// rather than on OrderDateSpecified, so only a date other than default(DateTime) counts.
        /// </summary>
        public bool HasData()
        {
            if (string.IsNullOrEmpty(this.OriginatingON))
                return this.OrderDate != default(DateTime);
            return true;
        }
    }
}

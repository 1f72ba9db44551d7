/*
 * Describes one analysis entry: a type, an ID and an AmountStructure, filled from named source
 * values through the Mappings table. Mappings sends the amount-related source names into
 * AnalysisAmount's proxies, so the nested Specified flags are set as values arrive. InvoiceID is
 * carried alongside for linking but stays out of the XML. HasData lets callers tell a filled entry
 * from an empty one.
 */
namespace SAF_T.Core
{
    using System.Xml.Serialization;
    using SAF_T.Core.Mapping.Base;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AnalysisStructure: BaseStructure
    {
        
        private string analysisTypeField;
        
        private string analysisIDField;

        private AmountStructure analysisAmountField;
        
        public string AnalysisType {
            get {
                return this.analysisTypeField;
            }
            set {
                this.analysisTypeField = value;
            }
        }
        
        public string AnalysisID {
            get {
                return this.analysisIDField;
            }
            set {
                this.analysisIDField = value;
            }
        }

        public AmountStructure AnalysisAmount {
            get {
                return this.analysisAmountField;
            }
            set {
                this.analysisAmountField = value;
            }
        }

        /// <summary>
        /// A fresh dictionary is built on every read. Keys are source names and values are property
        /// paths, where a dot steps into AnalysisAmount; e.g. "AnalysisExchangeRate" resolves to
        /// AnalysisAmount.ExchangeRateProxy, which sets the rate and its flag.
        /// </summary>
        public static Dictionary<string, string> Mappings =>
            new Dictionary<string, string>()
            {
                { nameof(AnalysisType), nameof(AnalysisType) },
                { nameof(AnalysisID), nameof(AnalysisID) },
                { nameof(AnalysisAmount), $"{nameof(AnalysisAmount)}.{nameof(AmountStructure.AmountProxy)}" },
                { $"Analysis{nameof(AmountStructure.CurrencyCode)}", $"{nameof(AnalysisAmount)}.{nameof(AmountStructure.CurrencyCode)}" },
                { $"Analysis{nameof(AmountStructure.CurrencyAmount)}", $"{nameof(AnalysisAmount)}.{nameof(AmountStructure.CurrencyAmountProxy)}" },
                { $"Analysis{nameof(AmountStructure.ExchangeRate)}", $"{nameof(AnalysisAmount)}.{nameof(AmountStructure.ExchangeRateProxy)}" },
                { nameof(InvoiceID), nameof(InvoiceID) }
            };
        
        /// <summary>
        /// Filled from the source field of the same name, but excluded from serialization by
        /// XmlIgnore.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string InvoiceID { get; set; }

        /// <summary>
        /// A non-empty type or ID is enough to count as data. Otherwise the result falls to
        /// AnalysisAmount.HasData, and a null amount yields false.
        /// </summary>
        public bool HasData()
        {
            if (string.IsNullOrEmpty(this.AnalysisType) && string.IsNullOrEmpty(this.AnalysisID))
                return this.AnalysisAmount?.HasData() ?? false;
            return true;
        }
    }
}

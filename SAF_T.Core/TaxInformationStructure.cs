/*
 * Describes one tax entry: type, code, percentage, base, base description, amount, exemption
 * reason and declaration period. Two mapping tables fill it from source values.
 * InvoiceLineMappings covers every field plus InvoiceID; Mappings covers only the percentage, the
 * base and the four TaxAmount parts. Both tables send numbers through proxies that store the value
 * and raise its Specified flag, which tells XmlSerializer whether to emit the element. HasData
 * combines those flags and values to decide whether the entry has any content.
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
    public class TaxInformationStructure: BaseStructure
    {
        
        private string taxTypeField;
        
        private string taxCodeField;
        
        private decimal taxPercentageField;
        
        /// <summary>
        /// Exposed through TaxPercentageSpecified; raised only by TaxPercentageProxy.
        /// </summary>
        private bool taxPercentageFieldSpecified;
        
        private decimal taxBaseField;
        
        /// <summary>
        /// Exposed through TaxBaseSpecified; raised only by TaxBaseProxy.
        /// </summary>
        private bool taxBaseFieldSpecified;
        
        private string taxBaseDescriptionField;
        
        private AmountStructure taxAmountField;
        
        private string taxExemptionReasonField;
        
        private string taxDeclarationPeriodField;
        
        public string TaxType {
            get {
                return this.taxTypeField;
            }
            set {
                this.taxTypeField = value;
            }
        }
        
        public string TaxCode {
            get {
                return this.taxCodeField;
            }
            set {
                this.taxCodeField = value;
            }
        }
        
        public decimal TaxPercentage {
            get {
                return this.taxPercentageField;
            }
            set {
                this.taxPercentageField = value;
            }
        }
        
        /// <summary>
        /// XmlSerializer writes TaxPercentage only while this is true, so a percentage assigned
        /// directly through TaxPercentage stays out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxPercentageSpecified {
            get => this.taxPercentageFieldSpecified;
            set => this.taxPercentageFieldSpecified = value;
        }
        
        public decimal TaxBase {
            get {
                return this.taxBaseField;
            }
            set {
                this.taxBaseField = value;
            }
        }
        
        /// <summary>
        /// Governs emission of TaxBase in the same way; HasData ignores this flag and tests the
        /// value instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxBaseSpecified {
            get => this.taxBaseFieldSpecified;
            set => this.taxBaseFieldSpecified = value;
        }

        public string TaxBaseDescription {
            get {
                return this.taxBaseDescriptionField;
            }
            set {
                this.taxBaseDescriptionField = value;
            }
        }
        
        /// <summary>
        /// Its nested values come from the Tax-prefixed source keys; e.g. "TaxCurrencyAmount" maps
        /// to TaxAmount.CurrencyAmountProxy.
        /// </summary>
        public AmountStructure TaxAmount {
            get {
                return this.taxAmountField;
            }
            set {
                this.taxAmountField = value;
            }
        }
        
        public string TaxExemptionReason {
            get {
                return this.taxExemptionReasonField;
            }
            set {
                this.taxExemptionReasonField = value;
            }
        }
        
        public string TaxDeclarationPeriod {
            get {
                return this.taxDeclarationPeriodField;
            }
            set {
                this.taxDeclarationPeriodField = value;
            }
        }

        /// <summary>
        /// Rebuilt on each read. It covers every tax field: the string fields map to themselves,
        /// the numeric fields go to proxies, and the amount parts go to TaxAmount's proxies.
        /// InvoiceID is included so the entry can be tied to its invoice.
        /// </summary>
        public static Dictionary<string, string> InvoiceLineMappings =>
            new Dictionary<string, string>()
            {
                { nameof(TaxType), nameof(TaxType) },
                { nameof(TaxCode), nameof(TaxCode) },
                { nameof(TaxPercentage), nameof(TaxPercentageProxy) },
                { nameof(TaxBase), nameof(TaxBaseProxy) },
                { nameof(TaxBaseDescription), nameof(TaxBaseDescription) },
                { nameof(TaxExemptionReason), nameof(TaxExemptionReason) },
                { nameof(TaxDeclarationPeriod), nameof(TaxDeclarationPeriod) },
                { nameof(TaxAmount), $"{nameof(TaxAmount)}.{nameof(AmountStructure.AmountProxy)}" },
                { $"Tax{nameof(AmountStructure.CurrencyCode)}", $"{nameof(TaxAmount)}.{nameof(AmountStructure.CurrencyCode)}" },
                { $"Tax{nameof(AmountStructure.CurrencyAmount)}", $"{nameof(TaxAmount)}.{nameof(AmountStructure.CurrencyAmountProxy)}" },
                { $"Tax{nameof(AmountStructure.ExchangeRate)}", $"{nameof(TaxAmount)}.{nameof(AmountStructure.ExchangeRateProxy)}" },
                { nameof(InvoiceID), nameof(InvoiceID) }
            };

        /// <summary>
        /// A six-entry subset of InvoiceLineMappings. A source filled with it sets no string fields
        /// and no InvoiceID.
        /// </summary>
        public static Dictionary<string, string> Mappings =>
            new Dictionary<string, string>()
            {
                { nameof(TaxPercentage), nameof(TaxPercentageProxy) },
                { nameof(TaxBase), nameof(TaxBaseProxy) },
                { nameof(TaxAmount), $"{nameof(TaxAmount)}.{nameof(AmountStructure.AmountProxy)}" },
                { $"Tax{nameof(AmountStructure.CurrencyCode)}", $"{nameof(TaxAmount)}.{nameof(AmountStructure.CurrencyCode)}" },
                { $"Tax{nameof(AmountStructure.CurrencyAmount)}", $"{nameof(TaxAmount)}.{nameof(AmountStructure.CurrencyAmountProxy)}" },
                { $"Tax{nameof(AmountStructure.ExchangeRate)}", $"{nameof(TaxAmount)}.{nameof(AmountStructure.ExchangeRateProxy)}" },
            };

        /// <summary>
        /// Backing store for the TaxPercentageProxy getter; it is written together with
        /// TaxPercentage.
        /// </summary>
        private decimal _taxPercentageProxy;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal TaxPercentageProxy
        {
            get => this._taxPercentageProxy;
            set
            {
                this._taxPercentageProxy = value;
                this.TaxPercentage = value;
                this.TaxPercentageSpecified = true;
            }
        }
        
        /// <summary>
        /// Filled only through InvoiceLineMappings; not serialized.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string InvoiceID { get; set; }

        /// <summary>
        /// Backing store for the TaxBaseProxy getter; it is written together with TaxBase.
        /// </summary>
        private decimal _taxBaseProxy;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal TaxBaseProxy
        {
            get => this._taxBaseProxy;
            set
            {
                this._taxBaseProxy = value;
                this.TaxBase = value;
                this.TaxBaseSpecified = true;
            }
        }

        /// <summary>
        /// True when at least one field has content. The checks differ by field: the percentage
        /// counts once its flag is set, even for 0, while the base counts only when non-zero. E.g.
        /// a TaxBaseProxy write of 0 alone gives false, but a TaxPercentageProxy write of 0 alone
        /// gives true. A null TaxAmount counts as empty.
        /// </summary>
        public bool HasData()
        {
            return !(
                string.IsNullOrEmpty(this.TaxType) &&
                string.IsNullOrEmpty(this.TaxCode) &&
                this.TaxPercentageSpecified == false &&
                this.TaxBase == 0.0M &&
                string.IsNullOrEmpty(this.TaxBaseDescription) &&
                !(this.TaxAmount?.HasData() ?? false) &&
                string.IsNullOrEmpty(this.TaxExemptionReason) &&
                string.IsNullOrEmpty(this.TaxDeclarationPeriod));
        }
    }
}

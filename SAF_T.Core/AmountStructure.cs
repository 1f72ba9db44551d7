/*
 * Holds one monetary value: a base amount, a currency code, the amount in that currency and an
 * exchange rate, written as ordered XML elements in the declaration namespace. Mapping paths from
 * other structures end at the write-only proxy setters, such as "AnalysisAmount.AmountProxy". Each
 * proxy stores the number and raises the matching Specified flag in one step. XmlSerializer reads
 * those flags to decide which numeric elements to emit, and HasData reads them to decide whether
 * the structure carries anything at all.
 */
namespace SAF_T.Core
{
    using System.Xml.Serialization;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AmountStructure
    {
        
        private decimal amountField;
        
        private string currencyCodeField;
        
        private decimal currencyAmountField;
        
        private decimal exchangeRateField;
        
        private bool exchangeRateFieldSpecified;
        
        /// <summary>
        /// Backing store for the ExchangeRateProxy getter; it is written together with
        /// exchangeRateField, so both hold the same value after a proxy write.
        /// </summary>
        private decimal _exchangeRateProxy;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string CurrencyCode {
            get {
                return this.currencyCodeField;
            }
            set {
                this.currencyCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public decimal CurrencyAmount {
            get {
                return this.currencyAmountField;
            }
            set {
                this.currencyAmountField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public decimal ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }
        
        /// <summary>
        /// Under XmlSerializer's {Name}Specified convention, ExchangeRate is written only while
        /// this is true; ExchangeRateProxy is the only member here that sets it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExchangeRateSpecified {
            get => this.exchangeRateFieldSpecified;
            set => this.exchangeRateFieldSpecified = value;
        }

        /// <summary>
        /// Governs whether Amount is serialized; assigning Amount directly leaves this false, so
        /// the element is emitted only after a write through AmountProxy.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified { get; set; }

        /// <summary>
        /// Write-only, so a mapping can set the amount and mark it present with one assignment;
        /// reading goes through Amount.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal AmountProxy
        {
            set
            {
                Amount = value;
                AmountSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrencyAmountSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal CurrencyAmountProxy
        {
            set
            {
                CurrencyAmount = value;
                CurrencyAmountSpecified = true;
            }
        }

        /// <summary>
        /// Unlike the other proxies this one has a getter, which returns the copy kept in
        /// _exchangeRateProxy.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal ExchangeRateProxy
        {
            get => _exchangeRateProxy;
            set
            {
                _exchangeRateProxy = value;
                ExchangeRate = value;
                ExchangeRateSpecified = true;
            }
        }

        /// <summary>
        /// True when any numeric value was marked present or a currency code is non-empty; e.g.
        /// Amount = 5 assigned directly, with no flag and no code, gives false.
        /// </summary>
        public bool HasData()
        {
            return AmountSpecified || CurrencyAmountSpecified || ExchangeRateSpecified || !string.IsNullOrEmpty(CurrencyCode);
        }
    }
}

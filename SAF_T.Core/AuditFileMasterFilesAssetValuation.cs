using System;
using System.Collections.Generic;
using SAF_T.Core.Mapping.Base;

namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileMasterFilesAssetValuation : BaseStructure, IBaseElement<AuditFileMasterFilesAssetValuation> {
        
        private string assetValuationTypeField;

        private string valuationClassField;

        private decimal acquisitionAndProductionCostsBeginField;
        
        private decimal acquisitionAndProductionCostsEndField;

        private decimal investmentSupportField;

        private decimal itemField;
        
        private ItemChoiceType3 itemElementNameField;

        private decimal assetAdditionField;
        
        private decimal transfersField;
        
        private decimal assetDisposalField;
        
        private decimal bookValueBeginField;

        private string depreciationMethodField;

        private decimal depreciationPercentageField;
        
        private decimal depreciationForPeriodField;

        private decimal appreciationForPeriodField;
        
        private AuditFileMasterFilesAssetValuationExtraordinaryDepreciationForPeriod[] extraordinaryDepreciationsForPeriodField;
        
        private decimal accumulatedDepreciationField;
        
        private decimal bookValueEndField;

        public string AssetValuationType
        {

            get
            {
                return this.assetValuationTypeField;
            }

            set
            {
                this.assetValuationTypeField = value;
            }

        }

        public string ValuationClass
        {
            get
            {
                return this.valuationClassField;
            }
            set
            {
                this.valuationClassField = value;
            }
        }

        public decimal AcquisitionAndProductionCostsBegin
        {

            get
            {
                return this.acquisitionAndProductionCostsBeginField;
            }

            set
            {
                this.acquisitionAndProductionCostsBeginField = value;
            }

        }
        
        public decimal AcquisitionAndProductionCostsEnd
        {

            get
            {
                return this.acquisitionAndProductionCostsEndField;
            }

            set
            {
                this.acquisitionAndProductionCostsEndField = value;
            }

        }

        public decimal InvestmentSupport
        {

            get
            {
                return this.investmentSupportField;
            }

            set
            {
                this.investmentSupportField = value;
            }

        }

        [System.Xml.Serialization.XmlElementAttribute("AssetLifeMonth", typeof(decimal))]
        [System.Xml.Serialization.XmlElementAttribute("AssetLifeYear", typeof(decimal))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public decimal Item
        {

            get
            {
                return this.itemField;
            }

            set
            {
                this.itemField = value;
            }

        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType3 ItemElementName
        {

            get
            {
                return this.itemElementNameField;
            }

            set
            {
                this.itemElementNameField = value;
            }

        }
        
        public decimal AssetAddition
        {

            get
            {
                return this.assetAdditionField;
            }

            set
            {
                this.assetAdditionField = value;
            }

        }
        
        public decimal Transfers
        {

            get
            {
                return this.transfersField;
            }

            set
            {
                this.transfersField = value;
            }

        }
        
        public decimal AssetDisposal
        {

            get
            {
                return this.assetDisposalField;
            }

            set
            {
                this.assetDisposalField = value;
            }

        }
        
        public decimal BookValueBegin
        {

            get
            {
                return this.bookValueBeginField;
            }

            set
            {
                this.bookValueBeginField = value;
            }

        }

        public string DepreciationMethod
        {
            get
            {
                return this.depreciationMethodField;
            }
            set
            {
                this.depreciationMethodField = value;
            }
        }

        public decimal DepreciationPercentage
        {

            get
            {
                return this.depreciationPercentageField;
            }

            set
            {
                this.depreciationPercentageField = value;
            }

        }
        
        public decimal DepreciationForPeriod
        {

            get
            {
                return this.depreciationForPeriodField;
            }

            set
            {
                this.depreciationForPeriodField = value;
            }

        }
        
        public decimal AppreciationForPeriod
        {

            get
            {
                return this.appreciationForPeriodField;
            }

            set
            {
                this.appreciationForPeriodField = value;
            }

        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ExtraordinaryDepreciationForPeriod", IsNullable=false)]
        public AuditFileMasterFilesAssetValuationExtraordinaryDepreciationForPeriod[] ExtraordinaryDepreciationsForPeriod
        {

            get
            {
                return this.extraordinaryDepreciationsForPeriodField;
            }

            set
            {
                this.extraordinaryDepreciationsForPeriodField = value;
            }

        }
        
        public decimal AccumulatedDepreciation
        {

            get
            {
                return this.accumulatedDepreciationField;
            }

            set
            {
                this.accumulatedDepreciationField = value;
            }

        }

        public decimal BookValueEnd
        {

            get
            {
                return this.bookValueEndField;
            }

            set
            {
                this.bookValueEndField = value;
            }

        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string LineID { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AcquisitionAndProductionCostsBeginSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal AcquisitionAndProductionCostsBeginProxy
        {
            set
            {
                AcquisitionAndProductionCostsBegin = value;
                AcquisitionAndProductionCostsBeginSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AcquisitionAndProductionCostsEndSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal AcquisitionAndProductionCostsEndProxy
        {
            set
            {
                AcquisitionAndProductionCostsEnd = value;
                AcquisitionAndProductionCostsEndSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InvestmentSupportSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal InvestmentSupportProxy
        {
            set
            {
                InvestmentSupport = value;
                InvestmentSupportSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssetLifeYearSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal AssetLifeYear { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal AssetLifeYearProxy
        {
            set
            {
                AssetLifeYear = value;
                AssetLifeYearSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssetLifeMonthSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal AssetLifeMonth { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal AssetLifeMonthProxy
        {
            set
            {
                AssetLifeMonth = value;
                AssetLifeMonthSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssetAdditionSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal AssetAdditionProxy
        {
            set
            {
                AssetAddition = value;
                AssetAdditionSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransfersSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal TransfersProxy
        {
            set
            {
                Transfers = value;
                TransfersSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssetDisposalSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal AssetDisposalProxy
        {
            set
            {
                AssetDisposal = value;
                AssetDisposalSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BookValueBeginSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal BookValueBeginProxy
        {
            set
            {
                BookValueBegin = value;
                BookValueBeginSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DepreciationPercentageSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal DepreciationPercentageProxy
        {
            set
            {
                DepreciationPercentage = value;
                DepreciationPercentageSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DepreciationForPeriodSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal DepreciationForPeriodProxy
        {
            set
            {
                DepreciationForPeriod = value;
                DepreciationForPeriodSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AppreciationForPeriodSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal AppreciationForPeriodProxy
        {
            set
            {
                AppreciationForPeriod = value;
                AppreciationForPeriodSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccumulatedDepreciationSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal AccumulatedDepreciationProxy
        {
            set
            {
                AccumulatedDepreciation = value;
                AccumulatedDepreciationSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BookValueEndSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal BookValueEndProxy
        {
            set
            {
                BookValueEnd = value;
                BookValueEndSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ItemSpecified { get; set; }

        public void FixChoices()
        {
            if (AssetLifeMonthSpecified)
            {
                Item = AssetLifeMonth;
                ItemElementName = ItemChoiceType3.AssetLifeMonth;
                ItemSpecified = true;
            }
            else if (AssetLifeYearSpecified)
            {
                Item = AssetLifeYear;
                ItemElementName = ItemChoiceType3.AssetLifeYear;
                ItemSpecified = true;
            }
        }

        public static new Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>
                {
                    // Valuation
                    { "AssetID", "ParentID" },
                    { "LineID", nameof(LineID) },
                    { "AssetValuationType", nameof(AssetValuationType) },
                    { "ValuationClass", nameof(ValuationClass) },
                    { "AcquisitionAndProductionCostsBegin", $"{nameof(AcquisitionAndProductionCostsBeginProxy)}" },
                    { "AcquisitionAndProductionCostsEnd", $"{nameof(AcquisitionAndProductionCostsEndProxy)}" },
                    { "InvestmentSupport", $"{nameof(InvestmentSupportProxy)}" },
                    { "AssetLifeYear", $"{nameof(AssetLifeYearProxy)}" },
                    { "AssetLifeMonth", $"{nameof(AssetLifeMonthProxy)}" },
                    { "AssetAddition", $"{nameof(AssetAdditionProxy)}" },
                    { "Transfers", $"{nameof(TransfersProxy)}" },
                    { "AssetDisposal", $"{nameof(AssetDisposalProxy)}" },
                    { "BookValueBegin", $"{nameof(BookValueBeginProxy)}" },
                    { "DepreciationMethod", nameof(DepreciationMethod) },
                    { "DepreciationPercentage", $"{nameof(DepreciationPercentageProxy)}" },
                    { "DepreciationForPeriod", $"{nameof(DepreciationForPeriodProxy)}" },
                    { "AppreciationForPeriod", $"{nameof(AppreciationForPeriodProxy)}" },
                    { "AccumulatedDepreciation", $"{nameof(AccumulatedDepreciationProxy)}" },
                    { "BookValueEnd", $"{nameof(BookValueEndProxy)}" }
                };
            }
        }

        public bool HasData()
        {
            return  (AcquisitionAndProductionCostsBeginSpecified || AcquisitionAndProductionCostsEndSpecified ||
                    InvestmentSupportSpecified || AssetLifeYearSpecified || AssetLifeMonthSpecified ||
                    AssetAdditionSpecified || TransfersSpecified || AssetDisposalSpecified ||
                    BookValueBeginSpecified || DepreciationPercentageSpecified || DepreciationForPeriodSpecified ||
                    AppreciationForPeriodSpecified || AccumulatedDepreciationSpecified || BookValueEndSpecified ||
                    !string.IsNullOrEmpty(AssetValuationType) || !string.IsNullOrEmpty(ValuationClass) ||
                    !string.IsNullOrEmpty(DepreciationMethod) || (ExtraordinaryDepreciationsForPeriod != null && ExtraordinaryDepreciationsForPeriod.Length > 0));
        }

        public bool HasSameKey(AuditFileMasterFilesAssetValuation element)
        {
            return LineID == element.LineID && LineID != null;
        }

        public Func<AuditFileMasterFilesAssetValuation, string> KeySelector =>
            element => element.LineID;
    }

}

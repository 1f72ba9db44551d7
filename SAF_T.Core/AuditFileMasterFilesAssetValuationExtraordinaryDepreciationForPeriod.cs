using System.Collections.Generic;
using SAF_T.Core.Mapping.Base;

namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileMasterFilesAssetValuationExtraordinaryDepreciationForPeriod : BaseStructure
    {
        
        private string extraordinaryDepreciationMethodField;

        private decimal extraordinaryDepreciationAmountForPeriodField;

        public string ExtraordinaryDepreciationMethod
        {

            get
            {
                return this.extraordinaryDepreciationMethodField;
            }

            set
            {
                this.extraordinaryDepreciationMethodField = value;
            }

        }

        public decimal ExtraordinaryDepreciationAmountForPeriod
        {

            get
            {
                return this.extraordinaryDepreciationAmountForPeriodField;
            }

            set
            {
                this.extraordinaryDepreciationAmountForPeriodField = value;
            }

        }

        public static new Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>
                {
                    // Extraordinary depreciation
                    { "LineID", "ParentID" },
                    { "ExtraordinaryDepreciationMethod", nameof(ExtraordinaryDepreciationMethod) },
                    { "ExtraordinaryDepreciationAmountForPeriod", $"{nameof(ExtraordinaryDepreciationAmountForPeriodProxy)}" },
                };
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExtraordinaryDepreciationAmountForPeriodSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public decimal ExtraordinaryDepreciationAmountForPeriodProxy
        {
            set
            {
                ExtraordinaryDepreciationAmountForPeriod = value;
                ExtraordinaryDepreciationAmountForPeriodSpecified = true;
            }
        }

        public bool HasData()
        {
            return ExtraordinaryDepreciationAmountForPeriodSpecified ||
                   !string.IsNullOrEmpty(ExtraordinaryDepreciationMethod);
        }
    }

}

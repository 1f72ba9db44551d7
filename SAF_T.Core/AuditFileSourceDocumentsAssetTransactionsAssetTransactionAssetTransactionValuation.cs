using System.Collections.Generic;
using SAF_T.Core.Mapping.Base;

namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetTransactionValuation : BaseStructure
    {
        public string AssetValuationType { get; set; }

        public decimal AcquisitionAndProductionCostsOnTransaction { get; set; }

        public decimal BookValueOnTransaction { get; set; }

        public decimal AssetTransactionAmount { get; set; }

        public static new Dictionary<string, string> Mappings =>
            new Dictionary<string, string>
            {
                { "AssetTransactionID", nameof(ParentID) },
                { nameof(AssetValuationType), nameof(AssetValuationType) },
                { nameof(AcquisitionAndProductionCostsOnTransaction), nameof(AcquisitionAndProductionCostsOnTransaction) },
                { nameof(BookValueOnTransaction), nameof(BookValueOnTransaction) },
                { nameof(AssetTransactionAmount), nameof(AssetTransactionAmount) }
            };
    }
}

/*
 * Supplies an empty list of analysis-type rows from FixData, so this section adds no rows; the
 * ShouldSkipNode check on the header comment leads to the same empty result.
 */
using System.Collections.Generic;
using SAF_T.FlatModels;
using SAF_T.DataModel;

using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;

namespace SAF_T.TIP.Implementations
{
    public class AnalysisTypeTable : BaseWriter<FlatAnalysisTypeTable>, ITipWriter
    {
        public override List<FlatAnalysisTypeTable> FixData(XMLHeaderVM headerInfo, List<FlatAnalysisTypeTable> models)
        {
            if (SAF_T.Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment))
            {
                return new List<FlatAnalysisTypeTable>();
            }

            return new List<FlatAnalysisTypeTable>();
        }
    }
}

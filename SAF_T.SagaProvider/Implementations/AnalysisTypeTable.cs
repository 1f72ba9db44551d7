/*
 * Adds one fixed analysis type, code 1 for the main activity, to the models passed in.
 */
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using System.Collections.Generic;

namespace SAF_T.SagaProvider.Implementations
{
    public class AnalysisTypeTable : BaseWriter<FlatAnalysisTypeTable>, IWriter
    {
        public override List<FlatAnalysisTypeTable> FixData(XMLHeaderVM headerInfo, List<FlatAnalysisTypeTable> models)
        {
            // A skipped node yields an empty list instead of the fixed row.
            if (Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, "")) { return new(); }
            models.Add(new()
            {
                AnalysisType = "1",
                AnalysisTypeDescription = "ACTIVITATE PRINCIPALA",
                AnalysisID = "1",
                AnalysisIDDescription = "ACTIVITATE PRINCIPALA"
            });
            return models;
        }
    }
}

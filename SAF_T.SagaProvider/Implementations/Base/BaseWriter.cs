using SAF_T.DataModel;
using SAF_T.FlatModels;
using System.Data;

namespace SAF_T.SagaProvider.Implementations.Base
{
    /// <summary>
    /// The Saga writers' base: the TIP writers' pipeline, writing into PathToExcelsExportedFromSaga
    /// from the SAF_T.SagaProvider.Templates resources, with the mapping files beside the assembly.
    /// </summary>
    public abstract class BaseWriter<T> : SAF_T.TIP.Implementations.Base.BaseWriter<T> where T : FlatModel, new()
    {
        protected override string MappingsFolder => string.Empty;
        protected override string TemplatesResourcePrefix => "SAF_T.SagaProvider.Templates";
        protected override string OutputFolder(XMLHeaderVM headerInfo) => headerInfo.PathToExcelsExportedFromSaga;

        public DataRow GetMatchingJurnalRow(DataRow situatieAprovizionariVanzariRow, DataTable jurnalCumparariVanzariDataTable, JournalType journalType)
        {
            return GetMatchingJurnalRow(situatieAprovizionariVanzariRow, jurnalCumparariVanzariDataTable, (SAF_T.TIP.Implementations.Base.JournalType)journalType);
        }
    }
}

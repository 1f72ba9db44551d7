using SAF_T.Core;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.SagaProvider.Implementations;
using SAF_T.SagaProvider.Interfaces;
using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace SAF_T.SagaProvider
{
    /// <summary>
    /// Runs every IWriter in this assembly over the Saga exports, one after another, and reports
    /// progress from 0 towards 90 through the callback.
    /// </summary>
    public class SagaImporter
    {
        public void ImportData(XMLHeaderVM HeaderInfo, Func<string, int, int> UpdateProgress)
        {
            try
            {
                UpdateProgress("Se citesc fisierele exportate din Saga...", 0);
                var currProgress = 0;
                // Reflection discovery means a new IWriter class joins the import with no
                // registration. The writers run in name order, so A_CustomConverter comes first
                // and each line writer (PaymentLine, ...InvoiceLine) before the header that reads
                // its totals, and TaxTable after every writer that adds to it.
                var writerTypes = Assembly.GetExecutingAssembly().GetTypes().Where(mytype => mytype.GetInterfaces().Contains(typeof(IWriter))).OrderBy(mytype => mytype.Name, StringComparer.Ordinal);
                // Integer division spreads 90 points across the writers, Header included though it
                // is skipped, so progress stops short of 90.
                int steps = 90 / writerTypes.Count();
                foreach (var type in writerTypes)
                {
                    try
                    {
                        // Header is skipped because its output is not produced by this loop.
                        if (type.Name == "Header") continue;
                        // dynamic lets each generic BaseWriter<T> chain LoadData, MapData, FixData
                        // and WriteDataToExcel without a shared non-generic signature.
                        dynamic objWriter = Activator.CreateInstance(type);
                        if (!Helper.ShouldSkipNode(type.Name, HeaderInfo.HeaderComment, HeaderInfo.RegistrationNumber)) { UpdateProgress($"Procesare {type.Name}...", currProgress); }
                        dynamic dataSet = objWriter.LoadData(HeaderInfo);
                        dynamic models = objWriter.MapData(HeaderInfo, dataSet);
                        models = objWriter.FixData(HeaderInfo, models);
                        objWriter.WriteDataToExcel(HeaderInfo, models);
                        currProgress += steps;
                        if (!Helper.ShouldSkipNode(type.Name, HeaderInfo.HeaderComment, "")) { UpdateProgress($"Procesare {type.Name}...", currProgress); }
                    }
                    catch (Exception ex)
                    {
                        // A failing writer only records an error, and the remaining writers still
                        // run.
                        HeaderInfo.AddErrorMessage(ex, type);
                    }
                }
            }
            catch (Exception ex)
            {
                HeaderInfo.AddErrorMessage(ex, typeof(SagaImporter));
                UpdateProgress($"A aparut o eroare la importarea datelor din Saga!", 100);
            }
            finally
            {
                // The tax table is cleared on every exit path, so the next import does not see
                // stale entries.
                TaxTable.ClearTaxTable();
            }
        }
    }
}

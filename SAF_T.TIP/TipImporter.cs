using System;
using System.Linq;
using System.Reflection;
using SAF_T.DataModel;
using SAF_T.TIP.Interfaces;
using SAF_T.TIP.Implementations;

namespace SAF_T.TIP
{
    /// <summary>
    /// Discovers every ITipWriter in this assembly and runs each one as a load, map, fix and write
    /// pipeline, reporting progress from 0 up to about 90.
    /// </summary>
    public class TipImporter
    {
        public void ImportData(XMLHeaderVM HeaderInfo, Func<string,int,int> UpdateProgress)
        {
            try
            {
                UpdateProgress("Read tip import files...", 0);
                int currentCounter = 0;
                // Sections run in name order, so each line writer (PaymentLine, ...InvoiceLine)
                // comes before the header that reads its totals, and TaxTable after every writer
                // that adds to it. Each matching type must have a public parameterless constructor
                // for Activator.CreateInstance.
                var tableTypes = from mytype in Assembly.GetExecutingAssembly().GetTypes()
                                 where mytype.GetInterfaces().Contains(typeof(ITipWriter))
                                 orderby mytype.Name ascending
                                 select mytype;

                // Integer share of 90 per section, Header included though it is skipped, so the
                // counter stops short of 90. With no sections this divides by zero and the outer
                // catch handles it.
                var counterOfProcesses = 90 / tableTypes.Count();

                foreach (Type tableType in tableTypes)
                {
                    try
                    {
                        // The type named Header is never run here.
                        if(tableType.Name == "Header")
                        {
                            continue;
                        }

                        // Dynamic dispatch lets each writer use its own model type while this loop
                        // stays generic.
                        dynamic transformer = Activator.CreateInstance(tableType);
                        if (!SAF_T.Core.Helper.ShouldSkipNode(tableType.Name, HeaderInfo.HeaderComment, HeaderInfo.RegistrationNumberTip))
                        {
                            UpdateProgress("Processing " + tableType.Name + "...", currentCounter);
                        }

                        var loadedData = transformer.LoadData(HeaderInfo);
                        var mappedData = transformer.MapData(HeaderInfo, loadedData);
                        var fixedData = transformer.FixData(HeaderInfo, mappedData);
                        transformer.WriteDataToExcel(HeaderInfo, fixedData);
                        currentCounter += counterOfProcesses;
                        if (!SAF_T.Core.Helper.ShouldSkipNode(tableType.Name, HeaderInfo.HeaderComment, ""))
                        {
                            UpdateProgress("Processing " + tableType.Name + "...", currentCounter);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure is recorded against its own section and the loop moves on, so
                        // the remaining sections still run.
                        HeaderInfo.AddErrorMessage(ex, tableType);
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                HeaderInfo.AddErrorMessage(ex, typeof(TipImporter));
                UpdateProgress("An unexpected error appeared!", 100);
                return;
            }
            finally
            {
                // Runs on success and on failure, so TaxTable never keeps data into the next
                // import.
                TaxTable.ClearTaxTable();
            }
        }
    }
}

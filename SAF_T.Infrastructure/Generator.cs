/*
 * Builds the SAF-T XML audit file in two stages. Generate runs every IProcessor found in the
 * assembly against one shared AuditFile and reports progress. It then serialises the object to a
 * timestamped file and returns its path, or returns null after recording an error. PostProcess
 * works on the file Generate wrote: it turns the invalid enum values gathered during generation
 * into info messages, prunes empty elements, reorders stock characteristics and saves the file
 * again, compact or indented. The invalid-value queues are static and cleared at the start of
 * Generate, so the messages only cover the latest run.
 */
using SAF_T.Core;
using SAF_T.Core.Validations;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.Infrastructure.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Threading;
using System.IO;

namespace SAF_T.Infrastructure
{
    public static class Generator
    {
        /// <summary>
        /// Progress reached when serialisation ends. PostProcess reports this value while saving
        /// when the XML will be validated, and savingProgressWhenNotValidating otherwise.
        /// </summary>
        public const byte generationProgressFullPercent = 80;
        public const byte savingProgressWhenNotValidating = 90;
        public static int PerformanceRowsThreshold = 25000;
        /// <summary>
        /// Returns the full path of the written file. When any step throws, it returns null
        /// instead, puts the error into HeaderInfo and sets progress to 100.
        /// </summary>
        public static string Generate(XMLHeaderVM HeaderInfo, Func<string, int, int> UpdateProgress, bool IsLoadingHeader)
        {

            int progress = 0;
            UpdateProgress("Generatorul XML se initializeaza...", progress);
            try
            {
                // Sets the Romanian culture on the calling thread, so culture-sensitive number and
                // date formatting and parsing on this thread follow ro-RO rules, for example a
                // comma as decimal separator.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("ro-RO");
                // The queues are static, so values left from an earlier run would otherwise
                // reappear among this run's messages.
                InvalidEnumValues.ClearWrongEnumValuesQueues();
                AuditFile file = new AuditFile();
                file.MasterFiles = new AuditFileMasterFiles();
                file.SourceDocuments = new AuditFileSourceDocuments();
                // Every IProcessor in this assembly is found by reflection and each fills its own
                // part of the file. Each needs a public parameterless constructor. GetTypes gives
                // them in the order of their source files, so AauditFileData runs first: it
                // creates File.Header, which CompanyHeaderStructure and SelectionCriteriaStructure
                // fill.
                IEnumerable<Type> types = Assembly.GetExecutingAssembly()
                                                  .GetTypes()
                                                  .Where(mytype => mytype.GetInterfaces().Contains(typeof(IProcessor)));
                // This is integer division. With 23 processors each step is 3, so the loop ends at
                // 69 and progress jumps to 80 once serialisation is done. With no processors this
                // divides by zero, which the catch below reports.
                int progressSectionStep = generationProgressFullPercent / types.Count();
                foreach (Type type in types)
                {
                    IProcessor processor = (IProcessor)Activator.CreateInstance(type);
                    UpdateProgress($"Procesare {type.Name}...", progress);
                    processor.ProcessAuditFile(HeaderInfo, file);
                    progress += progressSectionStep;
                }
                XmlSerializer xsSubmit = new XmlSerializer(file.GetType());
                // The file name carries the local time down to fractions of a second, and FFF
                // drops trailing zeros, so names can differ in length. FileMode.Create below
                // replaces an existing file of the same name.
                string FilePath = Path.Combine(HeaderInfo.PathWhereToSaveXMLFile, "saf-t-" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-FFF") + ".xml");


                using (FileStream writer = new FileStream(FilePath, FileMode.Create))
                {
                    xsSubmit.Serialize(writer, file);
                    UpdateProgress("Finalizare procesare...", generationProgressFullPercent);

                    // FileStream.Name is the path the stream was opened with, which PostProcess
                    // later loads and rewrites.
                    return writer.Name;
                }
            }
            catch (Exception ex)
            {
                HeaderInfo.AddErrorMessage(ex, typeof(Generator));
                UpdateProgress("A aparut o eroare la generarea fisierului XML!", 100);
                return null;
            }
        }

        /// <summary>
        /// Expects filePath to point to the XML written by Generate. Errors are recorded in
        /// HeaderInfo and progress is set to 100, rather than the exception being thrown.
        /// </summary>
        public static void PostProcess(XMLHeaderVM HeaderInfo, Func<string, int, int> UpdateProgress, string filePath)
        {
            try
            {
                UpdateProgress("Documentul XML se salveaza...", HeaderInfo.IsValidatingXML ? generationProgressFullPercent : savingProgressWhenNotValidating);

                // Reads the static queues filled during Generate, so it has to follow Generate in
                // the same process and come before the next Generate clears them.
                AddWrongEnumValuesMessages(HeaderInfo);

                XDocument doc = XDocument.Load(filePath);
                // Removes empty elements except the section containers accepted by NotMainElement.
                // Each pass selects only elements empty at that moment, and removing an element's
                // last child leaves the parent empty. The three passes therefore prune up to three
                // nested levels of elements that become empty, and a fourth level stays.
                doc.Descendants().Where(d => d.IsEmpty && NotMainElement(d.Name)).Remove();
                doc.Descendants().Where(d => d.IsEmpty && NotMainElement(d.Name)).Remove();
                doc.Descendants().Where(d => d.IsEmpty && NotMainElement(d.Name)).Remove();
                FixStockCharacteristics(doc);

                // Compact output writes no indentation and leaves new-line characters in text
                // unchanged. FileMode.Truncate needs the file to exist, which it does after
                // Generate wrote it.
                if (HeaderInfo.ShrinkXML)
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = false;
                    settings.NewLineHandling = NewLineHandling.None;
                    using (FileStream writeStream = new FileStream(filePath, FileMode.Truncate))
                    {
                        using (XmlWriter writer = XmlWriter.Create(writeStream, settings))
                        {
                            doc.Save(writer);
                            writer.Flush();
                            writer.Close();
                            writeStream.Flush();
                            writeStream.Close();
                        }
                    }
                }
                else
                {
                    // Without shrinking, XDocument.Save writes indented output over the same file.
                    doc.Save(filePath);
                }

                UpdateProgress("Fisierul XML a fost generat cu success!", HeaderInfo.IsValidatingXML ? generationProgressFullPercent : savingProgressWhenNotValidating);
            }
            catch (Exception ex)
            {
                HeaderInfo.AddErrorMessage(ex);
                UpdateProgress("A aparut o eroare la generarea fisierului XML!", 100);
            }
        }

        /// <summary>
        /// Rebuilds each StockCharacteristics element so names and values alternate by position:
        /// children C1, C2, V1, V2 become C1, V1, C2, V2. Both lists are taken before RemoveNodes,
        /// so the detached elements can be added back. The loop counts over the names, so each name
        /// needs a value at the same index.
        /// </summary>
        private static void FixStockCharacteristics(XDocument doc)
        {
            foreach (var stockCharacteristics in doc.Descendants().Where(d => d.Name.LocalName == "StockCharacteristics"))
            {
                List<XElement> stockCharacteristic = stockCharacteristics.Descendants().Where(d => d.Name.LocalName == "StockCharacteristic").ToList();
                List<XElement> stockCharacteristicValue = stockCharacteristics.Descendants().Where(d => d.Name.LocalName == "StockCharacteristicValue").ToList();
                stockCharacteristics.RemoveNodes();

                for (int i = 0; i < stockCharacteristic.Count; i++)
                {
                    stockCharacteristics.Add(stockCharacteristic[i]);
                    stockCharacteristics.Add(stockCharacteristicValue[i]);
                }
            }
        }

        /// <summary>
        /// Matches by local name anywhere in the document, so an empty element with one of these
        /// names is kept whatever its parent.
        /// </summary>
        private static bool NotMainElement(XName name)
        {
            return name.LocalName != "GeneralLedgerAccounts" &&
                   name.LocalName != "Customers" &&
                   name.LocalName != "Suppliers" &&
                   name.LocalName != "TaxTable" &&
                   name.LocalName != "UOMTable" &&
                   name.LocalName != "AnalysisTypeTable" &&
                   name.LocalName != "MovementTypeTable" &&
                   name.LocalName != "Products" &&
                   name.LocalName != "Owners" &&
                   name.LocalName != "Assets" &&
                   name.LocalName != "GeneralLedgerEntries" &&
                   name.LocalName != "SalesInvoices" &&
                   name.LocalName != "PurchaseInvoices" &&
                   name.LocalName != "Payments" &&
                   name.LocalName != "MovementOfGoods";
        }
        /// <summary>
        /// Turns each collected invalid value into an Info status message saying the value was left
        /// out of the generated XML. For all kinds but dates, the message also names the XSD
        /// element that lists the valid values.
        /// </summary>
        private static void AddWrongEnumValuesMessages(XMLHeaderVM HeaderInfo)
        {
            InvalidEnumValues.InvalidAddressTypeValues.ToList()
                             .ForEach((wat) => HeaderInfo.AddStatusMessage($"{wat} nu este un tip valid de adresa si a fost omisa din XML-ul generat. Va rugam consultati elementul AddressStructure/AddressType din fisierul xsd pus la dispozitie de ANAF pentru a identifica valorile valide", ErrorType.Info));
            InvalidEnumValues.InvalidAccountTypeValues.ToList()
                             .ForEach((wat) => HeaderInfo.AddStatusMessage($"GeneralLedgerAccounts - AccountType - Valoarea {wat} nu este un tip valid de cont si a fost omisa din XML-ul generat. Va rugam consultati elementul AuditFile/MasterFiles/GeneralLedgerAccounts/Account/AccountType din fisierul xsd pus la dispozitie de ANAF pentru a identifica valorile valide", ErrorType.Info));
            InvalidEnumValues.InvalidInvoiceDebitCreditIndicatorValues.ToList()
                             .ForEach((wcdi) => HeaderInfo.AddStatusMessage($"{wcdi} nu este un tip valid de indicator de debit sau credit si a fost omisa din XML-ul generat. Va rugam consultati elementul InvoiceStructure/InvoiceLine/DebitCreditIndicator din fisierul xsd pus la dispozitie de ANAF pentru a identifica valorile valide", ErrorType.Info));
            InvalidEnumValues.InvalidPaymentDebitCreditIndicatorValues.ToList()
                             .ForEach((wcdi) => HeaderInfo.AddStatusMessage($"PaymentLine - DebitCreditIndicator - Valoarea {wcdi} nu este un tip valid de indicator de debit sau credit si a fost omisa din XML-ul generat. Va rugam consultati elementul SourceDocuments/Payments/Payment/PaymentLine/DebitCreditIndicator din fisierul xsd pus la dispozitie de ANAF pentru a identifica valorile valide", ErrorType.Info));
            InvalidEnumValues.InvalidTaxAuthorityTypeValues.ToList()
                             .ForEach((wta) => HeaderInfo.AddStatusMessage($"{wta} nu este un tip valid de organism fiscal si a fost omisa din XML-ul generat. Va rugam consultati elementul TaxIDStructure/TaxAuthority din fisierul xsd pus la dispozitie de ANAF pentru a identifica valorile valide", ErrorType.Info));
            InvalidEnumValues.InvalidTaxAccountingBasis.ToList()
                             .ForEach((wtab) => HeaderInfo.AddStatusMessage($"{wtab} nu este un tip valid pentru TaxAccountingBasis si a fost omisa din XML-ul generat. Va rugam consultati elementul AuditFile/Header/TaxAccountingBasis din fisierul xsd pus la dispozitie de ANAF pentru a identifica valorile valide", ErrorType.Info));
            InvalidEnumValues.InvalidDates.ToList()
                             .ForEach((date) => HeaderInfo.AddStatusMessage($"{date} nu este un tip valid de data calendaristica si a fost omisa din XML-ul generat.", ErrorType.Info));
        }
    }
}

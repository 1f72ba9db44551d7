/*
 * Provides the shared steps for writers that turn source data into flat models and an Excel sheet.
 * LoadData builds a DataSet, MapData copies each row's columns into new model properties using a
 * JSON mapping list named after the writer's class, FixData adjusts the models, and
 * WriteDataToExcel copies the first sheet of an embedded template, imports the models from row 2
 * and saves the workbook to the output folder. Each step takes the kind of value the previous one
 * returns, and subclasses override steps, folder names and resource names. Tax-code helpers read
 * JSON mapping files once and cache them per instance, and the journal-matching helpers search a
 * journal DataTable with successively looser filters.
 */
using Newtonsoft.Json;

using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.Models.MapModels;

using Syncfusion.XlsIO;

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SAF_T.TIP.Implementations.Base
{
    /// <summary>
    /// T is the flat row model written to the main sheet. The concrete class name matters:
    /// GetType().Name picks the default mapping file, the template resource and the output file
    /// name.
    /// </summary>
    public abstract class BaseWriter<T> where T : FlatModel, new()
    {
        /// <summary>
        /// The provider's own files: its mappings folder beside the assembly, its template
        /// resources and the folder it writes into. The Saga writers' base overrides them.
        /// </summary>
        protected virtual string MappingsFolder => "TIPMappings";
        protected virtual string TemplatesResourcePrefix => "SAF_T.TIP.Templates";
        protected virtual string OutputFolder(XMLHeaderVM headerInfo) => headerInfo.PathToExcelsExportedFromTip;

        /// <summary>
        /// Per-instance caches of the tax-code mapping lists. Null means not loaded yet or the last
        /// load failed, so a failed read is retried on the next access.
        /// </summary>
        private List<TaxCodeMapper> _mappedSalesTaxCode { get; set; }
        private List<TaxCodeMapper> _mappedPurchaseTaxCode { get; set; }

        /// <summary>
        /// On first use, loads TaxCodes/SalesTaxCodeMapper.json from the mappings folder beside the
        /// assembly holding this code, not the subclass's. Any failure, such as a missing file or
        /// malformed JSON, is swallowed and yields null, which ComputeSalesTaxCode treats as having
        /// no mapping.
        /// </summary>
        private List<TaxCodeMapper> MappedSalesTaxCode
        {
            get
            {
                try
                {
                    if (_mappedSalesTaxCode != null)
                        return _mappedSalesTaxCode;

                    var assembly = Assembly.GetExecutingAssembly().Location;

                    var folder = Path.Combine(Path.GetDirectoryName(assembly), MappingsFolder, "TaxCodes");
                    var path = Path.Combine(folder, "SalesTaxCodeMapper.json");
                    string configJson = File.ReadAllText(path);
                    _mappedSalesTaxCode = JsonConvert.DeserializeObject<List<TaxCodeMapper>>(configJson);

                    return _mappedSalesTaxCode;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Works like the sales list but reads PurchaseTaxCodeMapper.json. ComputePurchaseTaxCode
        /// is its only reader.
        /// </summary>
        private List<TaxCodeMapper> MappedPurchaseTaxCode
        {
            get
            {
                try
                {
                    if (_mappedPurchaseTaxCode != null)
                        return _mappedPurchaseTaxCode;

                    var assembly = Assembly.GetExecutingAssembly().Location;

                    var folder = Path.Combine(Path.GetDirectoryName(assembly), MappingsFolder, "TaxCodes");
                    var path = Path.Combine(folder, "PurchaseTaxCodeMapper.json");
                    string configJson = File.ReadAllText(path);
                    _mappedPurchaseTaxCode = JsonConvert.DeserializeObject<List<TaxCodeMapper>>(configJson);

                    return _mappedPurchaseTaxCode;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads UnitOfMeasureMapper.json on every call, with no cache and no exception handling,
        /// so a missing or malformed file throws to the caller.
        /// </summary>
        public List<UnitOfMeasureMapper> GetUOMMappings()
        {
            var assembly = Assembly.GetExecutingAssembly().Location;

            var folder = Path.Combine(Path.GetDirectoryName(assembly), MappingsFolder);
            var path = Path.Combine(folder, "UnitOfMeasureMapper.json");
            string configJson = File.ReadAllText(path);
            return JsonConvert.DeserializeObject<List<UnitOfMeasureMapper>>(configJson);
        }

        /// <summary>
        /// Reads &lt;mappingFilename&gt;.json on each call. In each entry, ColoanaIntrare names the
        /// source column, ColoanaIesire names the target property and Valoare is an optional
        /// fallback, as MapData&lt;U&gt; uses them.
        /// </summary>
        public List<Mapper> GetMappings(string mappingFilename)
        {
            var assembly = Assembly.GetExecutingAssembly().Location;

            var folder = Path.Combine(Path.GetDirectoryName(assembly), MappingsFolder);
            var path = Path.Combine(folder, $"{mappingFilename}.json");
            string configJson = File.ReadAllText(path);
            return JsonConvert.DeserializeObject<List<Mapper>>(configJson);
        }

        /// <summary>
        /// The default gives one empty table rather than null, so the base MapData maps zero rows
        /// instead of taking its empty-input path.
        /// </summary>
        public virtual DataSet LoadData(XMLHeaderVM headerInfo)
        {
            DataSet data = new DataSet();
            data.Tables.Add();
            return data;
        }

        /// <summary>
        /// Null or table-less input yields an empty list. Otherwise only the first table is mapped,
        /// with the mapping file named after the concrete class; for example, Suppliers reads
        /// Suppliers.json.
        /// </summary>
        public virtual List<T> MapData(XMLHeaderVM headerInfo, DataSet data)
        {
            if (data == null || data.Tables.Count == 0)
            {
                return new List<T>();
            }

            return MapData<T>(data.Tables[0]);
        }

        protected List<U> MapData<U>(DataTable table) where U : FlatModel, new()
        {
            return MapData<U>(table, GetType().Name);
        }

        /// <summary>
        /// Creates one U per row and, for each mapping entry, fills the property whose name matches
        /// ColoanaIesire, ignoring case, from the column named ColoanaIntrare. First throws when no
        /// property matches, and the row indexer throws when the column is missing, so a mapping
        /// file must fit both the model and the table.
        /// </summary>
        protected List<U> MapData<U>(DataTable table, string mappingFilename) where U : FlatModel, new()
        {
            List<U> returnValue = new List<U>();
            foreach (DataRow row in table.Rows)
            {
                U model = new U();
                PropertyInfo[] fields = model.GetType().GetProperties();
                List<Mapper> mappings = GetMappings(mappingFilename);
                foreach (Mapper mapping in mappings)
                {
                    PropertyInfo field = fields.First((PropertyInfo prop) => prop.Name.ToLower() == mapping.ColoanaIesire.ToLower());
                    object inputValue = row[mapping.ColoanaIntrare];
                    // A text property takes any other value as text, e.g. an invoice number read
                    // as a number. A DBNull input falls back to the mapping's default, if set;
                    // otherwise the property keeps its initial value.
                    if (inputValue != DBNull.Value)
                    {
                        // Non-string properties receive the raw cell object, so its runtime type
                        // must be assignable to the property type. SetValue throws otherwise, for
                        // example when a double cell meets an int property.
                        field.SetValue(model, field.PropertyType == typeof(string) ? inputValue.ToString() : inputValue);
                    }
                    else if (mapping.Valoare != null)
                    {
                        field.SetValue(model, mapping.Valoare);
                    }
                }
                returnValue.Add(model);
            }
            return returnValue;
        }

        /// <summary>
        /// The default returns the models unchanged, and overrides adjust values after mapping.
        /// </summary>
        public virtual List<T> FixData(XMLHeaderVM headerInfo, List<T> models)
        {
            return models;
        }

        /// <summary>
        /// The template resource is TemplatesResourcePrefix + ExcelType + "." + class name +
        /// ExcelType. With ExcelType ".xlsx", Suppliers looks up
        /// SAF_T.TIP.Templates.xlsx.Suppliers.xlsx and writes Suppliers.xlsx. When no such resource
        /// exists, nothing is written and no error is raised.
        /// </summary>
        public void WriteDataToExcel(XMLHeaderVM headerInfo, List<T> models)
        {
            string fileName = GetType().Name + headerInfo.ExcelType;
            using Stream excelTemplateStream = GetType().Assembly.GetManifestResourceStream(TemplatesResourcePrefix + headerInfo.ExcelType + "." + fileName);
            if (excelTemplateStream == null)
            {
                return;
            }
            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                // Only the exact value ".xls" selects the 97-2003 format; any other ExcelType is
                // handled as xlsx.
                excelEngine.Excel.DefaultVersion = headerInfo.ExcelType == ".xls" ? ExcelVersion.Excel97to2003 : ExcelVersion.Xlsx;
                IWorkbook templateWorkbook = excelEngine.Excel.Workbooks.Open(excelTemplateStream, headerInfo.ExcelType == ".xls" ? ExcelVersion.Excel97to2003 : ExcelVersion.Xlsx);
                // The output workbook starts with zero sheets, so after the copy the template's
                // sheet becomes sheet 0, which the write step targets.
                IWorkbook workbook = excelEngine.Excel.Workbooks.Create(0);
                CopyTemplateSheetsToDestinationWorkbook(templateWorkbook, workbook);
                workbook.ActiveSheetIndex = 0;
                // File.Create overwrites any existing file of the same name in the output folder.
                using (FileStream stream = File.Create(Path.Combine(OutputFolder(headerInfo), fileName)))
                { 
                    WriteDataToExcel(models, workbook);
                    workbook.SaveAs(stream);
                }
            }
        }

        /// <summary>
        /// The default copies only the template's first sheet. An override can copy more sheets,
        /// paired with an override of WriteDataToExcel(models, workbook) that fills them.
        /// </summary>
        protected virtual void CopyTemplateSheetsToDestinationWorkbook(IWorkbook sourceWorkbook, IWorkbook destWorkbook)
        {
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[0]);
        }

        protected virtual void WriteDataToExcel(List<T> models, IWorkbook workbook)
        {
            WriteDataToExcelSheet(models, workbook.Worksheets[0]);
        }

        /// <summary>
        /// Imports from row 2, column 1 without a header row, keeping the template's row 1. A2 is
        /// cleared first, and the cell just below the last model gets the EOL-EOF marker; for
        /// example, 3 models fill rows 2 to 4 and A5 reads EOL-EOF. An empty list leaves the sheet
        /// as the template had it.
        /// </summary>
        protected virtual void WriteDataToExcelSheet(IEnumerable<object> models, IWorksheet worksheet)
        {
            if (models.Count() > 0)
            {
                worksheet["A2"].Clear();
                worksheet.ImportData(models, 2, 1, false);
                var toClear = $"A{models.Count()+2}";
                worksheet[toClear].Clear();
                worksheet.Range[toClear].Text = "EOL-EOF";
            }
        }

        /// <summary>
        /// Accepts a code only when the first space-separated word of TEXT_SUPL is
        /// "txcod:&lt;code&gt;" with exactly one colon, the prefix matched in any case. For
        /// example, "TXCOD:A1 rest" gives A1, while "note txcod:A1" or "txcod:a:b" give false and a
        /// null taxCode. A row without a TEXT_SUPL column throws.
        /// </summary>
        protected bool TryGetTaxCode(DataRow row, out string taxCode)
        {
            taxCode = null;
            if (row != null)
            {
                string input = row["TEXT_SUPL"]?.ToString();
                if (!string.IsNullOrEmpty(input))
                {
                    string[] textSuppElements = input.Split(' ');
                    if (textSuppElements.Length > 0)
                    {
                        string[] elements = textSuppElements[0].Split(":");
                        if (elements.Length == 2)
                        {
                            if (elements[0].ToLower() == "txcod")
                            {
                                taxCode = elements[1];
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
  
        /// <summary>
        /// Takes the first mapping whose Input equals sagaReference exactly. With cash-accounting
        /// VAT, the mapped code passes through ConvertTaxCodeToCashAccountingVATTaxCode. No mapping
        /// list, no match or an unconvertible code each give an empty string.
        /// </summary>
        protected string ComputePurchaseTaxCode(string sagaReference, bool appliesCashAccountingVAT)
        {
            var mapped = MappedPurchaseTaxCode;
            if (mapped != null && mapped.Count > 0)
            {
                var row = mapped.Where(t => t.Input == sagaReference).FirstOrDefault();
                if (row != null)
                {
                    if (!appliesCashAccountingVAT)
                        return row.Output;
                    else
                    {
                        return ConvertTaxCodeToCashAccountingVATTaxCode(row.Output);
                    }
                    
                }
            }

            return "";
        }


        /// <summary>
        /// Uses the same exact-match lookup on the sales list, with no cash-accounting conversion,
        /// and returns an empty string when nothing matches.
        /// </summary>
        protected string ComputeSalesTaxCode(string sagaReference)
        {
            var mapped = MappedSalesTaxCode;
            if (mapped != null && mapped.Count > 0)
            {
                var row = mapped.Where(t => t.Input == sagaReference).FirstOrDefault();
                if (row != null)
                    return row.Output;
            }
            return "";
        }

        /// <summary>
        /// Joins the five parts with "-" in a fixed order, and null parts become empty. For
        /// example, ("N1", null, "A", "B", "C") gives "N1--A-B-C".
        /// </summary>
        protected string ComputeTransactionID(string idNota, string nrFactura, string contDebit, string contCredit, string categorie)
        {
            return idNota + "-" + nrFactura + "-" + contDebit + "-" + contCredit + "-" + categorie;            
        }

        /// <summary>
        /// Resolves several filter hits. When every hit has the same COD value, the first is
        /// returned. Differing COD values give null and break into an attached debugger.
        /// </summary>
        private DataRow DetectRowCode(DataRow[] Rows)
        {

            DataRow dataRow = null;
            List<string> codeValues = new List<string>();
            foreach (DataRow row in Rows)
            {
                codeValues.Add(row["COD"].ToString());
            }
                
            if (codeValues.Distinct().Count() == 1)
            {
                dataRow = Rows.FirstOrDefault();
            }
            else if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
                

            return dataRow;
        }

        /// <summary>
        /// Only JournalType.Iesiri uses the sales search keyed on NR_IESIRE; every other journal
        /// type uses the purchase search keyed on NR.
        /// </summary>
        public DataRow GetMatchingJurnalRow(DataRow situatieAprovizionariVanzariRow, DataTable jurnalCumparariVanzariDataTable, JournalType journalType)
        {

            if (journalType != JournalType.Iesiri)
                return GetMatchingPurchaseJurnalRow(situatieAprovizionariVanzariRow, jurnalCumparariVanzariDataTable);
            else
                return GetMatchingSalesJurnalRow(situatieAprovizionariVanzariRow, jurnalCumparariVanzariDataTable);
        }

        /// <summary>
        /// Tries filters from strictest to loosest and keeps the first that yields one row or
        /// several rows sharing a COD. The order is: number, fiscal code, VAT rate and account;
        /// then without account; then number and fiscal code; then number, rate and account; then
        /// number and rate.
        /// </summary>
        private DataRow GetMatchingSalesJurnalRow(DataRow situatieVanzariRow, DataTable jurnalVanzariDataTable)
        {
            // The journal's NR and COD_FISC columns are compared with the statement's NR_IESIRE
            // and COD_FISCAL columns; TVA_ART and CONT have the same name in both tables.
            DataRow jurnalVanzariRow = TryFindJurnalRow(situatieVanzariRow, jurnalVanzariDataTable,
                $"NR = '{Escape(situatieVanzariRow["NR_IESIRE"])}' AND COD_FISC = '{Escape(situatieVanzariRow["COD_FISCAL"])}' AND TVA_ART = {Rate(situatieVanzariRow["TVA_ART"])} AND CONT = '{Escape(situatieVanzariRow["CONT"])}'");

            if (jurnalVanzariRow == null)
            {
                jurnalVanzariRow = TryFindJurnalRow(situatieVanzariRow, jurnalVanzariDataTable,
                    $"NR = '{Escape(situatieVanzariRow["NR_IESIRE"])}' AND COD_FISC = '{Escape(situatieVanzariRow["COD_FISCAL"])}' AND TVA_ART = {Rate(situatieVanzariRow["TVA_ART"])}");
            }

            if (jurnalVanzariRow == null)
            {
                jurnalVanzariRow = TryFindJurnalRow(situatieVanzariRow, jurnalVanzariDataTable,
                    $"NR = '{Escape(situatieVanzariRow["NR_IESIRE"])}' AND COD_FISC = '{Escape(situatieVanzariRow["COD_FISCAL"])}'");
            }

            if (jurnalVanzariRow == null)
            {
                jurnalVanzariRow = TryFindJurnalRow(situatieVanzariRow, jurnalVanzariDataTable,
                    $"NR = '{Escape(situatieVanzariRow["NR_IESIRE"])}' AND TVA_ART = {Rate(situatieVanzariRow["TVA_ART"])} AND CONT = '{Escape(situatieVanzariRow["CONT"])}'");
            }

            if (jurnalVanzariRow == null)
            {
                jurnalVanzariRow = TryFindJurnalRow(situatieVanzariRow, jurnalVanzariDataTable,
                    $"NR = '{Escape(situatieVanzariRow["NR_IESIRE"])}' AND TVA_ART = {Rate(situatieVanzariRow["TVA_ART"])}");
            }

            if (jurnalVanzariRow == null)
            {
                jurnalVanzariRow = TryFindJurnalRow(situatieVanzariRow, jurnalVanzariDataTable,
                    $"NR = '{Escape(situatieVanzariRow["NR_IESIRE"])}' AND TVA_ART = {Rate(situatieVanzariRow["TVA_ART"])}");
            }

            return jurnalVanzariRow;
        }

        /// <summary>
        /// Row values as filter literals: text with its apostrophes doubled, to go between quotes;
        /// the VAT rate in invariant form, or NULL, which no row equals, when it is empty.
        /// </summary>
        private static string Escape(object value) => value.ToString().Replace("'", "''");

        private static string Rate(object value) => string.IsNullOrEmpty(value.ToString()) ? "NULL" : Convert.ToString(value, CultureInfo.InvariantCulture);

        /// <summary>
        /// The last fallback still requires number and fiscal code to match, so a purchase whose
        /// fiscal code differs in the journal finds no row. Fallbacks without fiscal code exist
        /// only on the sales side.
        /// </summary>
        private DataRow GetMatchingPurchaseJurnalRow(DataRow situatieAprovizionariRow, DataTable jurnalCumparariDataTable)
        {
            DataRow jurnalCumparariRow = TryFindJurnalRow(situatieAprovizionariRow, jurnalCumparariDataTable,
                $"NR = '{Escape(situatieAprovizionariRow["NR"])}' AND COD_FISC = '{Escape(situatieAprovizionariRow["COD_FISCAL"])}' AND TVA_ART = {Rate(situatieAprovizionariRow["TVA_ART"])} AND CONT = '{Escape(situatieAprovizionariRow["CONT"])}'");

            if (jurnalCumparariRow == null)
            {
                jurnalCumparariRow = TryFindJurnalRow(situatieAprovizionariRow, jurnalCumparariDataTable,
                    $"NR = '{Escape(situatieAprovizionariRow["NR"])}' AND COD_FISC = '{Escape(situatieAprovizionariRow["COD_FISCAL"])}' AND TVA_ART = {Rate(situatieAprovizionariRow["TVA_ART"])}");
            }

            if (jurnalCumparariRow == null)
            {
                jurnalCumparariRow = TryFindJurnalRow(situatieAprovizionariRow, jurnalCumparariDataTable,
                    $"NR = '{Escape(situatieAprovizionariRow["NR"])}' AND COD_FISC = '{Escape(situatieAprovizionariRow["COD_FISCAL"])}'");
            }

            return jurnalCumparariRow;
        }

        /// <summary>
        /// Returns the single hit, the COD-consistent first of several hits, or null when nothing
        /// matches, and null sends the callers on to their next filter. DataTable.Select throws on
        /// a filter naming a column the journal table lacks.
        /// </summary>
        private DataRow TryFindJurnalRow(DataRow situatieRow, DataTable jurnalTable, string filter)
        {
            DataRow jurnalRow = null;
            var foundRows = jurnalTable.Select(filter);
            if (foundRows.Length > 1)
            {
                jurnalRow = DetectRowCode(foundRows);
            }
            else if (foundRows.Length != 0)
                jurnalRow = foundRows.FirstOrDefault();

            return jurnalRow;
        }

        /// <summary>
        /// Only the three listed codes have a cash-accounting counterpart. Any other input, null
        /// included, gives an empty string, which ComputePurchaseTaxCode returns as no code.
        /// </summary>
        private string ConvertTaxCodeToCashAccountingVATTaxCode(string taxCode)
        {
            switch (taxCode)
            {
                case "301301":
                    return "351301";
                case "301302":
                    return "351302";
                case "301303":
                    return "351303";
                default:
                    return string.Empty;
            }
        }
    }
}

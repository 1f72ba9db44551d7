/*
 * Collects distinct tax type, code and country entries in a static list as other writers call
 * AddTaxTableEntry. Each entry takes a description and a percentage from two embedded Excel
 * sheets, which are read on the first add that reaches the lookup. FixData returns the collected
 * list only when HeaderComment is "L" in any case. The list is sorted by tax type, and the type
 * and description are blanked on repeats within a type. ClearTaxTable empties the list but keeps
 * the loaded lookup sheets.
 */
using System;
using System.Collections.Generic;
using SAF_T.DataModel;
using System.Data;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using System.Linq;
using Syncfusion.XlsIO;
using SAF_T.FlatModels;

namespace SAF_T.SagaProvider.Implementations
{
    public class TaxTable : BaseWriter<FlatTaxTable>, IWriter
    {
        /// <summary>
        /// Shared across all instances and runs. Entries stay until ClearTaxTable is called.
        /// </summary>
        private static List<FlatTaxTable> _flatTaxTables = new();
        private static System.Data.DataTable _taxTypeData = null;
        private static System.Data.DataTable _taxCodeData = null;
        private static object _lock = new object();

        /// <summary>
        /// Empty type or code, or an existing type/code/country triple, adds nothing. The duplicate
        /// check and the Add happen inside the lock, so entries added at once are kept once.
        /// </summary>
        public static void AddTaxTableEntry(string TaxType, string TaxCode, string Country = "RO")
        {
            if (string.IsNullOrEmpty(TaxType) || string.IsNullOrEmpty(TaxCode))
            {
                return;
            }

            lock (_lock)
            {
                if (_flatTaxTables.Any(a => a.TaxType == TaxType && a.TaxCode == TaxCode && a.Country == Country))
                {
                    return;
                }

                // Both lookup tables are loaded together, once, under the lock, and then reused
                // for every later entry.
                if (_taxTypeData == null && _taxCodeData == null)
                {
                    using ExcelEngine excelEngine = new();
                    System.IO.Stream taxTypeStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SAF_T.SagaProvider.TaxCodes.TaxType.xlsx");
                    System.IO.Stream taxCodeStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SAF_T.SagaProvider.TaxCodes.TaxCode.xlsx");

                    IApplication application = excelEngine.Excel;
                    application.DefaultVersion = ExcelVersion.Excel97to2003;
                    IWorkbook workbook = application.Workbooks.Open(taxTypeStream);
                    var worksheet = workbook.Worksheets[0];
                    _taxTypeData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
                    workbook.Close();

                    workbook = application.Workbooks.Open(taxCodeStream);
                    worksheet = workbook.Worksheets[0];
                    _taxCodeData = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
                    workbook.Close();
                }

                FlatTaxTable flatTaxTable = new()
                {
                    TaxType = TaxType,
                    TaxCode = TaxCode,
                    Country = Country,
                    BaseRate = 1d,
                };
                // TaxType is quoted in its filter, but TaxCode is inserted without quotes, so the
                // filter reads it as a number rather than as text.
                var rowDescription = _taxTypeData.Select($"TaxType = '{TaxType}'").FirstOrDefault();
                var rowTax = _taxCodeData.Select($"TaxCode = {TaxCode}").FirstOrDefault();
                // When a lookup row is missing, Description stays null and TaxPercentage keeps its
                // default.
                if (rowDescription != null)
                {
                    flatTaxTable.Description = rowDescription["Description"].ToString();
                }

                if (rowTax != null)
                {
                    flatTaxTable.TaxPercentage = Convert.ToDouble(rowTax["TaxPercentage"]);
                }

                _flatTaxTables.Add(flatTaxTable);
            }
        }

        /// <summary>
        /// Only the collected entries are cleared, while the cached lookup tables are kept.
        /// </summary>
        public static void ClearTaxTable()
        {
            _flatTaxTables.Clear();
        }

        /// <summary>
        /// The models argument is ignored, and the output is built from the static list. OrderBy is
        /// stable, so entries of one type keep the order in which they were added. Example: two
        /// sorted entries of type 300 give "300" and then "", both with LineID "tax300". The
        /// blanking changes the stored entries themselves.
        /// </summary>
        public override List<FlatTaxTable> FixData(XMLHeaderVM headerInfo, List<FlatTaxTable> models)
        {
            List<FlatTaxTable> rez = new();

            if(!headerInfo.HeaderComment.ToUpper().Equals("L"))
            {
                return rez;
            }

            _flatTaxTables = _flatTaxTables.OrderBy(a => a.TaxType).ToList();

            string? current = null;
            foreach (FlatTaxTable model in _flatTaxTables)
            {
                if (current == null)
                {
                    current = model.TaxType;
                }
                else if (current == model.TaxType)
                {
                    model.TaxType = "";
                    model.Description = "";
                }
                else
                {
                    current = model.TaxType;
                }
                rez.Add(model);
                // LineID uses current, the group's type, so blanking TaxType above does not change
                // it.
                model.LineID = "tax" + current;
            }

            return rez;
        }
    }
}

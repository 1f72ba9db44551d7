/*
 * Keeps the distinct tax type, code and country combinations added through AddTaxTableEntry in a
 * process-wide static list, and returns them as the tax table rows. Each new entry gets a
 * description and a percentage looked up in two embedded reference workbooks, loaded once on first
 * use. ClearTaxTable empties the list. FixData ignores its input models, sorts the stored entries
 * by tax type, blanks repeated type names and assigns line IDs, but only when the header comment
 * is "L".
 */
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;

using Syncfusion.XlsIO;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SAF_T.TIP.Implementations
{ 
    public class TaxTable : BaseWriter<FlatTaxTable>, ITipWriter
    {
        /// <summary>
        /// These fields are shared by every instance and thread in the process, so entries persist
        /// until ClearTaxTable runs. The two reference tables are loaded together and kept for the
        /// rest of the process.
        /// </summary>
        static List<FlatTaxTable> _flatTaxTables = new List<FlatTaxTable>();
        static DataTable _taxTypeData = null;
        static DataTable _taxCodeData= null;
        static object _lock = new object();

        public static void AddTaxTableEntry(string TaxType, string TaxCode, string Country = "RO")
        {
            // The duplicate check and the insert run under one lock, so concurrent callers cannot
            // both pass the check and add the same entry twice.
            lock (_lock)
            {
                // An empty type or code is ignored, and a type, code and country combination
                // already present is not added again.
                if (string.IsNullOrEmpty(TaxType) || string.IsNullOrEmpty(TaxCode) || _flatTaxTables.Any(a => a.TaxType == TaxType && a.TaxCode == TaxCode && a.Country == Country))
                    return;

                // The reference workbooks load only while both tables are still null, which is on
                // the first accepted entry.
                if (_taxTypeData == null && _taxCodeData == null)
                {
                    using (ExcelEngine excel = new ExcelEngine())
                    {
                        Stream taxTypeStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SAF_T.TIP.TaxCodes." + "TaxType.xlsx");
                        Stream taxCodeStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SAF_T.TIP.TaxCodes." + "TaxCode.xlsx");

                        var application = excel.Excel;
                        application.DefaultVersion = ExcelVersion.Xlsx;
                        
                        var taxTypeBook = application.Workbooks.Open(taxTypeStream);
                        var sheet = taxTypeBook.Worksheets[0];
                        // Row 1 supplies the column names, so lookups rely on the TaxType,
                        // Description, TaxCode and TaxPercentage headers, and column types are
                        // detected from the cells.
                        _taxTypeData = sheet.ExportDataTable(1, 1, sheet.Rows.Length, sheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                        taxTypeBook.Close();

                        var taxCodeBook = application.Workbooks.Open(taxCodeStream);
                        sheet = taxCodeBook.Worksheets[0];
                        _taxCodeData = sheet.ExportDataTable(1, 1, sheet.Rows.Length, sheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                        taxCodeBook.Close();
                    }
                }

                FlatTaxTable newRow = new FlatTaxTable
                {
                    TaxType = TaxType,
                    TaxCode = TaxCode,
                    Country = Country,
                    BaseRate = 1,
                };

                DataRow taxTypeDataRow = _taxTypeData.Select("TaxType = '" + TaxType.Replace("'", "''") + "'").FirstOrDefault();
                // TaxCode goes into the filter unquoted, so it is read as an expression literal;
                // for example, code 12 builds the filter TaxCode = 12.
                DataRow taxCodeDataRow = _taxCodeData.Select("TaxCode = " + TaxCode).FirstOrDefault();

                // An unmatched type or code leaves Description or TaxPercentage at its default,
                // and the entry is still added.
                if (taxTypeDataRow != null)
                {
                    newRow.Description = taxTypeDataRow["Description"].ToString();
                }

                if (taxCodeDataRow != null)
                {
                    newRow.TaxPercentage = Convert.ToDouble(taxCodeDataRow["TaxPercentage"]);
                }

                _flatTaxTables.Add(newRow);
            }
        }

        /// <summary>
        /// Empties the shared list and keeps the loaded reference tables.
        /// </summary>
        public static void ClearTaxTable()
        {
            _flatTaxTables.Clear();
        }
        
        /// <summary>
        /// The mapped models are ignored. For header comment "L", in any case, the result is the
        /// stored entries; otherwise it is an empty list.
        /// </summary>
        public override List<FlatTaxTable> FixData(XMLHeaderVM headerInfo, List<FlatTaxTable> models)
        {
            List<FlatTaxTable> returnValue = new List<FlatTaxTable>();
            if (!headerInfo.HeaderComment.ToUpper().Equals("L"))
            {
                return returnValue;
            }
            // Sorting puts equal tax types next to each other, so the blanking below only compares
            // neighbours. The field is replaced by the sorted copy.
            _flatTaxTables = _flatTaxTables.OrderBy(a => a.TaxType).ToList();
            string previousTaxType = null;
            foreach (var flatrow in _flatTaxTables)
            {
                if (previousTaxType == null)
                {
                    previousTaxType = flatrow.TaxType;
                }
                else if (previousTaxType == flatrow.TaxType)
                {
                    // Later rows of a type have TaxType and Description cleared in the stored
                    // entries themselves, not in copies.
                    flatrow.TaxType = "";
                    flatrow.Description = "";
                }
                else
                {
                    previousTaxType = flatrow.TaxType;
                }
                returnValue.Add(flatrow);
                // The ID comes from previousTaxType, which still holds the group's type after
                // blanking, so every row of a group shares one ID; for example, three rows of type
                // A each get taxA.
                flatrow.LineID = "tax" + previousTaxType;
            }
            return returnValue;
        }
    }
}

// Stand-in for Syncfusion.XlsIO over NPOI: a sheet, its cell ranges and its import and export.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Syncfusion.XlsIO
{
    /// <summary>
    /// Rows and columns are 1-based.
    /// </summary>
    public interface IWorksheet
    {
        /// <summary>
        /// The used block from A1; index it to reach any cell, e.g. Range[2, 1] or Range["A5"].
        /// </summary>
        IRange Range { get; }

        IRange this[int row, int column] { get; }

        IRange this[string address] { get; }

        /// <summary>
        /// One range per row from row 1 to the last row holding a value.
        /// </summary>
        IRange[] Rows { get; }

        /// <summary>
        /// One range per column from column A to the last column holding a value.
        /// </summary>
        IRange[] Columns { get; }

        /// <summary>
        /// From A1 to the last used row and column.
        /// </summary>
        IRange UsedRange { get; }

        /// <summary>
        /// Row firstRow is the header; every row below it, up to lastRow, gives one new T. A header
        /// fills the public property of the same name, ignoring case. Empty cells leave the
        /// property untouched.
        /// </summary>
        List<T> ExportData<T>(int firstRow, int firstColumn, int lastRow, int lastColumn) where T : new();

        /// <summary>
        /// As above, but a header found in the mapping (a key) fills the property path it names
        /// (the value), which may be dotted, such as "Address.StreetName". Missing intermediate
        /// objects are created; the last property only needs a setter.
        /// </summary>
        List<T> ExportData<T>(int firstRow, int firstColumn, int lastRow, int lastColumn, Dictionary<string, string> mapping) where T : new();

        /// <summary>
        /// Reads maxRows rows (stopping at the last used row) and maxColumns columns. Empty cells
        /// are DBNull. With ColumnNames the first row names the columns. A column whose
        /// non-empty cells are all numbers is double, all dates DateTime (whatever the options); any other
        /// column is string, holding numbers and dates as text of the current culture.
        /// </summary>
        DataTable ExportDataTable(int firstRow, int firstColumn, int maxRows, int maxColumns, ExcelExportDataTableOptions options);

        /// <summary>
        /// Writes one row per object from (firstRow, firstColumn), its public properties in
        /// declaration order; a header row of property names first when isFieldNameShown. Returns
        /// the number of objects written.
        /// </summary>
        int ImportData(IEnumerable arrObject, int firstRow, int firstColumn, bool isFieldNameShown);
    }

    internal sealed class Worksheet : IWorksheet
    {
        // The used extent is scanned once and then kept up to date by the writes, which all go
        // through GetOrCreateCell and RemoveCell; -1 means it must be scanned again.
        private int usedLastRow = -1;
        private int usedLastColumn = -1;
        private Range usedRange;

        internal Worksheet(Workbook workbook, ISheet sheet)
        {
            Workbook = workbook;
            Sheet = sheet;
        }

        internal Workbook Workbook { get; }

        internal ISheet Sheet { get; }

        public IRange Range
        {
            get
            {
                return UsedRange;
            }
        }

        public IRange this[int row, int column]
        {
            get
            {
                CheckPosition(row, column);
                return new Range(this, row, column, row, column);
            }
        }

        public IRange this[string address]
        {
            get
            {
                string[] corners = address.Split(':');
                CellReference first = new CellReference(corners[0]);
                CellReference last = corners.Length > 1 ? new CellReference(corners[1]) : first;
                return new Range(this, first.Row + 1, first.Col + 1, last.Row + 1, last.Col + 1);
            }
        }

        public IRange[] Rows
        {
            get
            {
                return UsedRange.Rows;
            }
        }

        public IRange[] Columns
        {
            get
            {
                int lastRow;
                int lastColumn;
                GetUsedExtent(out lastRow, out lastColumn);
                IRange[] columns = new IRange[lastColumn];
                for (int i = 0; i < lastColumn; i++)
                {
                    columns[i] = new Range(this, 1, i + 1, Math.Max(lastRow, 1), i + 1);
                }
                return columns;
            }
        }

        /// <summary>
        /// The same object while the extent is unchanged, so a loop that tests
        /// UsedRange.Rows.Count() on every pass does not rebuild the row list each time.
        /// </summary>
        public IRange UsedRange
        {
            get
            {
                int lastRow;
                int lastColumn;
                GetUsedExtent(out lastRow, out lastColumn);
                if (usedRange == null || usedRange.LastRow != lastRow || usedRange.LastColumn != Math.Max(lastColumn, 1))
                {
                    usedRange = new Range(this, 1, 1, lastRow, Math.Max(lastColumn, 1));
                }
                return usedRange;
            }
        }

        public List<T> ExportData<T>(int firstRow, int firstColumn, int lastRow, int lastColumn) where T : new()
        {
            return ObjectMapper.Export<T>(this, firstRow, firstColumn, lastRow, lastColumn, null);
        }

        public List<T> ExportData<T>(int firstRow, int firstColumn, int lastRow, int lastColumn, Dictionary<string, string> mapping) where T : new()
        {
            return ObjectMapper.Export<T>(this, firstRow, firstColumn, lastRow, lastColumn, mapping);
        }

        public DataTable ExportDataTable(int firstRow, int firstColumn, int maxRows, int maxColumns, ExcelExportDataTableOptions options)
        {
            bool columnNames = (options & (ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnDataType)) != 0;
            int usedLastRow;
            int usedLastColumn;
            GetUsedExtent(out usedLastRow, out usedLastColumn);
            int lastRow = Math.Min(firstRow + maxRows - 1, usedLastRow);
            int firstDataRow = columnNames ? firstRow + 1 : firstRow;

            DataTable table = new DataTable();
            for (int i = 0; i < maxColumns; i++)
            {
                int column = firstColumn + i;
                string name = columnNames ? CellValues.GetValue(GetCell(firstRow, column)) : null;
                if (string.IsNullOrEmpty(name))
                {
                    name = "Column" + (i + 1);
                }
                string uniqueName = name;
                for (int suffix = 1; table.Columns.Contains(uniqueName); suffix++)
                {
                    uniqueName = name + suffix;
                }
                // Callers read typed values (double?, DateTime?) with ColumnNames alone too, so
                // column types are always detected.
                Type type = DetectColumnType(column, firstDataRow, lastRow);
                table.Columns.Add(uniqueName, type);
            }

            table.BeginLoadData();
            for (int row = firstDataRow; row <= lastRow; row++)
            {
                object[] values = new object[maxColumns];
                for (int i = 0; i < maxColumns; i++)
                {
                    values[i] = ToTableValue(GetCell(row, firstColumn + i), table.Columns[i].DataType);
                }
                table.Rows.Add(values);
            }
            table.EndLoadData();
            return table;
        }

        public int ImportData(IEnumerable arrObject, int firstRow, int firstColumn, bool isFieldNameShown)
        {
            int row = firstRow;
            int count = 0;
            Type currentType = null;
            List<PropertyInfo> properties = null;
            foreach (object item in arrObject)
            {
                if (item == null)
                {
                    row++;
                    continue;
                }
                if (item.GetType() != currentType)
                {
                    currentType = item.GetType();
                    properties = ReadableProperties(currentType);
                }
                if (isFieldNameShown && count == 0)
                {
                    for (int i = 0; i < properties.Count; i++)
                    {
                        CellValues.SetValue(this, row, firstColumn + i, properties[i].Name);
                    }
                    row++;
                }
                for (int i = 0; i < properties.Count; i++)
                {
                    object value = properties[i].GetValue(item);
                    if (value is IEnumerable && !(value is string))
                    {
                        value = null;
                    }
                    CellValues.SetValue(this, row, firstColumn + i, value);
                }
                row++;
                count++;
            }
            return count;
        }

        internal ICell GetCell(int row, int column)
        {
            CheckPosition(row, column);
            IRow sheetRow = Sheet.GetRow(row - 1);
            return sheetRow?.GetCell(column - 1);
        }

        /// <summary>
        /// For writing a non-empty value; empty values go through RemoveCell.
        /// </summary>
        internal ICell GetOrCreateCell(int row, int column)
        {
            CheckPosition(row, column);
            if (usedLastRow >= 0)
            {
                usedLastRow = Math.Max(usedLastRow, row);
                usedLastColumn = Math.Max(usedLastColumn, column);
            }
            IRow sheetRow = Sheet.GetRow(row - 1) ?? Sheet.CreateRow(row - 1);
            return sheetRow.GetCell(column - 1) ?? sheetRow.CreateCell(column - 1);
        }

        internal void RemoveCell(int row, int column)
        {
            CheckPosition(row, column);
            IRow sheetRow = Sheet.GetRow(row - 1);
            ICell cell = sheetRow?.GetCell(column - 1);
            if (cell != null)
            {
                sheetRow.RemoveCell(cell);
                if (row >= usedLastRow || column >= usedLastColumn)
                {
                    usedLastRow = -1;
                    usedLastColumn = -1;
                }
            }
        }

        /// <summary>
        /// The last row and column (1-based) holding a non-empty value; 0 for an empty sheet.
        /// </summary>
        internal void GetUsedExtent(out int lastRow, out int lastColumn)
        {
            if (usedLastRow < 0)
            {
                ScanUsedExtent(out usedLastRow, out usedLastColumn);
            }
            lastRow = usedLastRow;
            lastColumn = usedLastColumn;
        }

        private void ScanUsedExtent(out int lastRow, out int lastColumn)
        {
            lastRow = 0;
            lastColumn = 0;
            IEnumerator rows = Sheet.GetRowEnumerator();
            while (rows.MoveNext())
            {
                IRow row = (IRow)rows.Current;
                foreach (ICell cell in row.Cells)
                {
                    if (CellValues.GetKind(cell) != CellKind.Empty)
                    {
                        lastRow = Math.Max(lastRow, row.RowNum + 1);
                        lastColumn = Math.Max(lastColumn, cell.ColumnIndex + 1);
                    }
                }
            }
        }

        private static void CheckPosition(int row, int column)
        {
            if (row < 1 || column < 1)
            {
                throw new ArgumentOutOfRangeException(row < 1 ? nameof(row) : nameof(column), "Rows and columns start at 1.");
            }
        }

        private Type DetectColumnType(int column, int firstDataRow, int lastRow)
        {
            bool allNumbers = true;
            bool allDates = true;
            bool any = false;
            for (int row = firstDataRow; row <= lastRow; row++)
            {
                CellKind kind = CellValues.GetKind(GetCell(row, column));
                if (kind == CellKind.Empty)
                {
                    continue;
                }
                any = true;
                allNumbers &= kind == CellKind.Number;
                allDates &= kind == CellKind.Date;
            }
            if (any && allNumbers)
            {
                return typeof(double);
            }
            if (any && allDates)
            {
                return typeof(DateTime);
            }
            return typeof(string);
        }

        private static object ToTableValue(ICell cell, Type columnType)
        {
            if (CellValues.GetKind(cell) == CellKind.Empty)
            {
                return DBNull.Value;
            }
            if (columnType == typeof(double))
            {
                return cell.NumericCellValue;
            }
            if (columnType == typeof(DateTime))
            {
                return CellValues.GetDate(cell);
            }
            return CellValues.GetCultureText(cell);
        }

        /// <summary>
        /// Public readable properties, base class first, each class in declaration order; a
        /// property hidden with "new" keeps the base position.
        /// </summary>
        private static List<PropertyInfo> ReadableProperties(Type type)
        {
            List<Type> hierarchy = new List<Type>();
            for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                hierarchy.Insert(0, current);
            }
            List<PropertyInfo> properties = new List<PropertyInfo>();
            foreach (Type level in hierarchy)
            {
                foreach (PropertyInfo property in level.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (property.GetGetMethod() == null || property.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }
                    int existing = properties.FindIndex(p => p.Name == property.Name);
                    if (existing >= 0)
                    {
                        properties[existing] = property;
                    }
                    else
                    {
                        properties.Add(property);
                    }
                }
            }
            return properties;
        }
    }
}

// Stand-in for Syncfusion.XlsIO over NPOI: workbooks and their sheet collection.

using System;
using System.Collections.Generic;
using System.IO;
using NPOI.SS.UserModel;
using NpoiWorkbook = NPOI.SS.UserModel.IWorkbook;

namespace Syncfusion.XlsIO
{
    /// <summary>
    /// Wraps an NPOI workbook behind the Syncfusion-style interfaces. Each NPOI sheet is paired
    /// with one Worksheet wrapper, cached by reference, so repeated lookups return the same object.
    /// Each number format gets one shared cell style. Close only removes the workbook from the
    /// application's open list, and the saveChanges argument of Close is ignored.
    /// </summary>
    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }

        int ActiveSheetIndex { get; set; }

        /// <summary>
        /// Writes the workbook in its own format (.xls or .xlsx) and leaves the stream open.
        /// </summary>
        void SaveAs(Stream stream);

        void Close();

        void Close(bool saveChanges);
    }

    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }

        /// <summary>
        /// Null when the workbook has no sheet of that name.
        /// </summary>
        IWorksheet this[string name] { get; }

        /// <summary>
        /// Appends a copy of a sheet of any workbook, in either format: its name, its cell values
        /// (formulas as their cached values), number formats and column widths.
        /// </summary>
        IWorksheet AddCopy(IWorksheet sheet);
    }

    internal sealed class Workbook : IWorkbook, IWorksheets
    {
        private readonly Application application;
        private readonly Dictionary<ISheet, Worksheet> worksheets = new Dictionary<ISheet, Worksheet>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();

        internal Workbook(Application application, NpoiWorkbook npoiWorkbook)
        {
            this.application = application;
            NpoiWorkbook = npoiWorkbook;
        }

        internal NpoiWorkbook NpoiWorkbook { get; }

        public IWorksheets Worksheets
        {
            get
            {
                return this;
            }
        }

        public int ActiveSheetIndex
        {
            get
            {
                return NpoiWorkbook.ActiveSheetIndex;
            }
            set
            {
                NpoiWorkbook.SetActiveSheet(value);
            }
        }

        public IWorksheet this[int index]
        {
            get
            {
                if (index < 0 || index >= NpoiWorkbook.NumberOfSheets)
                {
                    throw new ArgumentOutOfRangeException(nameof(index), "The workbook has " + NpoiWorkbook.NumberOfSheets + " sheet(s).");
                }
                return Wrap(NpoiWorkbook.GetSheetAt(index));
            }
        }

        public IWorksheet this[string name]
        {
            get
            {
                ISheet sheet = NpoiWorkbook.GetSheet(name);
                return sheet == null ? null : Wrap(sheet);
            }
        }

        /// <summary>
        /// Unlike Syncfusion, which copies the whole sheet with its formulas and cell styles, this
        /// carries over only values, number formats and column widths. Formulas become their cached
        /// results. Each width is capped at 255 characters, the most NPOI accepts.
        /// </summary>
        public IWorksheet AddCopy(IWorksheet sheet)
        {
            ISheet source = ((Worksheet)sheet).Sheet;
            ISheet target = NpoiWorkbook.CreateSheet(UniqueSheetName(source.SheetName));
            int lastColumn = 0;
            for (int rowIndex = source.FirstRowNum; rowIndex <= source.LastRowNum; rowIndex++)
            {
                IRow sourceRow = source.GetRow(rowIndex);
                if (sourceRow == null)
                {
                    continue;
                }
                IRow targetRow = target.CreateRow(rowIndex);
                foreach (ICell cell in sourceRow.Cells)
                {
                    lastColumn = Math.Max(lastColumn, cell.ColumnIndex + 1);
                    CopyCell(cell, targetRow.CreateCell(cell.ColumnIndex));
                }
            }
            for (int column = 0; column < lastColumn; column++)
            {
                target.SetColumnWidth(column, Math.Min(source.GetColumnWidth(column), 255 * 256));
            }
            return Wrap(target);
        }

        public void SaveAs(Stream stream)
        {
            NpoiWorkbook.Write(stream, true);
            stream.Flush();
        }

        public void Close()
        {
            application.Forget(this);
        }

        public void Close(bool saveChanges)
        {
            Close();
        }

        /// <summary>
        /// One shared style per number format, so repeated dates do not exhaust the .xls style
        /// table.
        /// </summary>
        internal ICellStyle StyleForFormat(string format)
        {
            ICellStyle style;
            if (!styles.TryGetValue(format, out style))
            {
                style = NpoiWorkbook.CreateCellStyle();
                style.DataFormat = NpoiWorkbook.CreateDataFormat().GetFormat(format);
                styles.Add(format, style);
            }
            return style;
        }

        private Worksheet Wrap(ISheet sheet)
        {
            Worksheet worksheet;
            if (!worksheets.TryGetValue(sheet, out worksheet))
            {
                worksheet = new Worksheet(this, sheet);
                worksheets.Add(sheet, worksheet);
            }
            return worksheet;
        }

        private string UniqueSheetName(string name)
        {
            string candidate = name;
            for (int i = 2; NpoiWorkbook.GetSheet(candidate) != null; i++)
            {
                candidate = name + " (" + i + ")";
            }
            return candidate;
        }

        private void CopyCell(ICell source, ICell target)
        {
            switch (CellValues.GetKind(source))
            {
                case CellKind.Number:
                case CellKind.Date:
                    target.SetCellValue(source.NumericCellValue);
                    string format = source.CellStyle?.GetDataFormatString();
                    if (!string.IsNullOrEmpty(format) && format != "General")
                    {
                        target.CellStyle = StyleForFormat(format);
                    }
                    break;
                case CellKind.Text:
                    target.SetCellValue(source.StringCellValue);
                    break;
                case CellKind.Boolean:
                    target.SetCellValue(source.BooleanCellValue);
                    break;
                case CellKind.Error:
                    target.SetCellErrorValue(source.ErrorCellValue);
                    break;
            }
        }
    }
}

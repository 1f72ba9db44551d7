// Stand-in for Syncfusion.XlsIO over NPOI: a rectangular block of cells.

namespace Syncfusion.XlsIO
{
    /// <summary>
    /// Rows and columns are 1-based. Value, Text and DisplayText read the top-left cell; setting
    /// them writes every cell of the range.
    /// </summary>
    public interface IRange
    {
        /// <summary>
        /// Null for an empty or missing cell (also past the last row), so scans stop there.
        /// Numbers read as invariant text without trailing zeros ("1", "12.5"), dates as
        /// "dd.MM.yyyy". Setting writes a string cell; null or "" clears it.
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// Reads like DisplayText; setting writes a string cell.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// The text as the cell's number format shows it; empty for an empty cell.
        /// </summary>
        string DisplayText { get; }

        int Column { get; }

        IRange[] Rows { get; }

        /// <summary>
        /// A single cell of the sheet, addressed absolutely.
        /// </summary>
        IRange this[int row, int column] { get; }

        /// <summary>
        /// A cell or block of the sheet by address, such as "A5" or "A1:C3".
        /// </summary>
        IRange this[string address] { get; }

        void Clear();
    }

    internal sealed class Range : IRange
    {
        private readonly Worksheet worksheet;
        private readonly int firstRow;
        private readonly int firstColumn;
        private readonly int lastRow;
        private readonly int lastColumn;
        private IRange[] rows;

        internal Range(Worksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            this.worksheet = worksheet;
            this.firstRow = firstRow;
            this.firstColumn = firstColumn;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
        }

        internal int LastRow
        {
            get
            {
                return lastRow;
            }
        }

        internal int LastColumn
        {
            get
            {
                return lastColumn;
            }
        }

        public string Value
        {
            get
            {
                // An empty cell reads as "" inside the used rows and as null past them, where the
                // callers' scans for EOL-EOF end.
                worksheet.GetUsedExtent(out int usedLastRow, out int usedLastColumn);
                return CellValues.GetValue(worksheet.GetCell(firstRow, firstColumn)) ?? (firstRow <= usedLastRow ? string.Empty : null);
            }
            set
            {
                SetText(value);
            }
        }

        public string Text
        {
            get
            {
                return DisplayText;
            }
            set
            {
                SetText(value);
            }
        }

        public string DisplayText
        {
            get
            {
                return CellValues.GetDisplayText(worksheet.GetCell(firstRow, firstColumn));
            }
        }

        public int Column
        {
            get
            {
                return firstColumn;
            }
        }

        public IRange[] Rows
        {
            get
            {
                if (rows == null)
                {
                    rows = new IRange[lastRow - firstRow + 1];
                    for (int i = 0; i < rows.Length; i++)
                    {
                        rows[i] = new Range(worksheet, firstRow + i, firstColumn, firstRow + i, lastColumn);
                    }
                }
                return rows;
            }
        }

        public IRange this[int row, int column]
        {
            get
            {
                return worksheet[row, column];
            }
        }

        public IRange this[string address]
        {
            get
            {
                return worksheet[address];
            }
        }

        public void Clear()
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    worksheet.RemoveCell(row, column);
                }
            }
        }

        private void SetText(string text)
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        worksheet.RemoveCell(row, column);
                    }
                    else
                    {
                        worksheet.GetOrCreateCell(row, column).SetCellValue(text);
                    }
                }
            }
        }
    }
}

// Stand-in for Syncfusion.XlsIO over NPOI: reading and writing single cells.

using System;
using System.Globalization;
using NPOI.SS.UserModel;

namespace Syncfusion.XlsIO
{
    internal enum CellKind
    {
        Empty,
        Number,
        Date,
        Text,
        Boolean,
        Error
    }

    internal static class CellValues
    {
        private static readonly CultureInfo RomanianCulture = CultureInfo.GetCultureInfo("ro-RO");

        /// <summary>
        /// What the cell holds; a formula counts as its cached result and an empty string as empty.
        /// </summary>
        internal static CellKind GetKind(ICell cell)
        {
            if (cell == null)
            {
                return CellKind.Empty;
            }
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    return IsDateFormatted(cell) ? CellKind.Date : CellKind.Number;
                case CellType.String:
                    return string.IsNullOrEmpty(cell.StringCellValue) ? CellKind.Empty : CellKind.Text;
                case CellType.Boolean:
                    return CellKind.Boolean;
                case CellType.Error:
                    return CellKind.Error;
                default:
                    return CellKind.Empty;
            }
        }

        /// <summary>
        /// The text of IRange.Value and of ExportData into strings: null when empty, numbers
        /// invariant without trailing zeros ("1", "12.5"), dates as "dd.MM.yyyy" (with the time
        /// when it is not midnight), which the ro-RO culture parses.
        /// </summary>
        internal static string GetValue(ICell cell)
        {
            CellKind kind = GetKind(cell);
            switch (kind)
            {
                case CellKind.Number:
                    return FormatNumber(cell.NumericCellValue, CultureInfo.InvariantCulture);
                case CellKind.Date:
                    DateTime date = GetDate(cell);
                    return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "dd.MM.yyyy" : "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                default:
                    return GetCommonText(cell, kind);
            }
        }

        /// <summary>
        /// Text for a string column of ExportDataTable: numbers and dates in the current culture,
        /// so that Convert.ToDecimal and DateTime.Parse in the same culture read them back.
        /// </summary>
        internal static string GetCultureText(ICell cell)
        {
            CellKind kind = GetKind(cell);
            switch (kind)
            {
                case CellKind.Number:
                    return FormatNumber(cell.NumericCellValue, CultureInfo.CurrentCulture);
                case CellKind.Date:
                    DateTime date = GetDate(cell);
                    return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "d" : "G", CultureInfo.CurrentCulture);
                default:
                    return GetCommonText(cell, kind);
            }
        }

        /// <summary>
        /// The text as the cell's number format shows it; empty for an empty cell.
        /// </summary>
        internal static string GetDisplayText(ICell cell)
        {
            CellKind kind = GetKind(cell);
            if (kind == CellKind.Empty)
            {
                return string.Empty;
            }
            if (kind == CellKind.Number || kind == CellKind.Date)
            {
                // NPOI's formatter misreads its own patterns when the thread culture uses a decimal
                // comma (12.5 comes out as "125" under ro-RO), so it runs under the invariant
                // culture and is given the caller's culture explicitly.
                CultureInfo culture = CultureInfo.CurrentCulture;
                try
                {
                    CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                    DataFormatter formatter = new DataFormatter(culture);
                    return formatter.FormatRawCellContents(cell.NumericCellValue, cell.CellStyle.DataFormat, cell.CellStyle.GetDataFormatString());
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
            }
            return GetCommonText(cell, kind);
        }

        internal static DateTime GetDate(ICell cell)
        {
            DateTime? date = cell.DateCellValue;
            return date ?? DateTime.FromOADate(cell.NumericCellValue);
        }

        /// <summary>
        /// At most 15 significant digits, as Excel shows them, with no exponent and no trailing
        /// zeros: 1 gives "1", 12.50 gives "12.5", 0.1 + 0.2 gives "0.3".
        /// </summary>
        internal static string FormatNumber(double value, IFormatProvider culture)
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || Math.Abs(value) >= 7.9e27)
            {
                return value.ToString("R", culture);
            }
            return ((decimal)value).ToString(culture);
        }

        /// <summary>
        /// Accepts invariant text ("12.5") first, then the current culture ("12,5" under ro-RO).
        /// </summary>
        internal static bool TryParseNumber(string text, out decimal value)
        {
            text = text.Trim();
            return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                || decimal.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value);
        }

        /// <summary>
        /// Tries the current culture, then ro-RO (the format GetValue writes), then invariant.
        /// </summary>
        internal static bool TryParseDate(string text, out DateTime value)
        {
            return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value)
                || DateTime.TryParse(text, RomanianCulture, DateTimeStyles.None, out value)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        /// <summary>
        /// Writes a value of ImportData: null or an empty string removes the cell, numbers become
        /// numeric cells, dates date cells, booleans boolean cells, everything else its text.
        /// </summary>
        internal static void SetValue(Worksheet worksheet, int row, int column, object value)
        {
            if (value == null || (value is string text && text.Length == 0))
            {
                worksheet.RemoveCell(row, column);
                return;
            }
            ICell cell = worksheet.GetOrCreateCell(row, column);
            switch (value)
            {
                case string content:
                    cell.SetCellValue(content);
                    break;
                case DateTime date:
                    cell.SetCellValue(date);
                    cell.CellStyle = worksheet.Workbook.StyleForFormat(date.TimeOfDay == TimeSpan.Zero ? "dd.mm.yyyy" : "dd.mm.yyyy hh:mm:ss");
                    break;
                case bool flag:
                    cell.SetCellValue(flag);
                    break;
                case double _:
                case float _:
                case decimal _:
                case int _:
                case long _:
                case short _:
                case byte _:
                case uint _:
                case ulong _:
                case ushort _:
                case sbyte _:
                    cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                default:
                    cell.SetCellValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
            }
        }

        private static string GetCommonText(ICell cell, CellKind kind)
        {
            switch (kind)
            {
                case CellKind.Text:
                    return cell.StringCellValue;
                case CellKind.Boolean:
                    return cell.BooleanCellValue ? "TRUE" : "FALSE";
                case CellKind.Error:
                    return FormulaError.ForInt(cell.ErrorCellValue).String;
                default:
                    return null;
            }
        }

        private static bool IsDateFormatted(ICell cell)
        {
            try
            {
                return DateUtil.IsCellDateFormatted(cell);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

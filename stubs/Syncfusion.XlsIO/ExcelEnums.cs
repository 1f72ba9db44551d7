// Stand-in for Syncfusion.XlsIO over NPOI: the enumerations the project uses.

using System;

namespace Syncfusion.XlsIO
{
    /// <summary>
    /// File format. Opening a workbook detects the real format from the content; a created
    /// workbook is saved as .xls for Excel97to2003 and as .xlsx otherwise.
    /// </summary>
    public enum ExcelVersion
    {
        Xlsx,
        Excel97to2003,
        Excel2016
    }

    /// <summary>
    /// Options of IWorksheet.ExportDataTable. ColumnNames and DetectColumnDataType take the column
    /// names from the first row; column types are always detected.
    /// </summary>
    [Flags]
    public enum ExcelExportDataTableOptions
    {
        ColumnNames = 1,
        DetectColumnTypes = 2,
        DetectColumnDataType = 4
    }
}

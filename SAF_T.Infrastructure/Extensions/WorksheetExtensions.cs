using Syncfusion.XlsIO;

namespace SAF_T.Infrastructure.Extensions
{
    /// <summary>
    /// The data bounds of a worksheet, as ComplexTypeReader finds them, for the readers that take
    /// the whole workbook.
    /// </summary>
    public static class WorksheetExtensions
    {
        public static int GetLastRowIndex(this IWorksheet worksheet, string filePath)
            => ComplexTypeReader.GetLastRowIndex(worksheet, filePath);

        public static int GetLastColumnIndex(this IWorksheet worksheet, string filePath)
            => ComplexTypeReader.GetLastColumnIndex(worksheet, filePath);
    }
}

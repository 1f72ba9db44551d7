/*
 * Opens the first worksheet of a spreadsheet and turns its rows into objects of the requested
 * type. Read opens the file and finds the data bounds with GetLastColumnIndex, which looks for the
 * first empty header cell in row 1, and with GetLastRowIndex, which looks for the EOL-EOF marker
 * in column 1. It then picks a reader by comparing T with known audit-file types. Most readers get
 * the sheet and those bounds, four get the workbook and file path instead, and any other type
 * falls to the private Read overload built on the sheet's ExportData. Both bounds are computed
 * before dispatch, so every file read here needs a header row and the marker.
 */
using Syncfusion.XlsIO;
using SAF_T.Core;
using System.Collections.Generic;
using System.IO;
using SAF_T.Infrastructure.Implementations;

namespace SAF_T.Infrastructure
{
    /// <summary>
    /// Reads an XLS or XLSX file and maps it's content to a list of properties
    /// </summary>        
    public class ComplexTypeReader
    {
        /// <summary>
        /// Passed to the sheet readers as both the first row and the first column, so each range
        /// starts at cell A1, the first header cell.
        /// </summary>
        public const int firstRowIndex = 1;

        /// <summary>
        /// Walks row 1 from column 1 and returns the index of the last header before the first
        /// empty cell. With headers in columns 1 to 5 and column 6 empty, count reaches 6 and 5 is
        /// returned. An empty first cell gives 0. If columns 1 to 999 all hold text, the loop ends
        /// and the method throws with a message naming the file.
        /// </summary>
        public static int GetLastColumnIndex(IWorksheet worksheet, string filePath)
        {
            //Validation rule: the last column should end with null cells for columns after it
            int count = 1;
            while (count < 1000)
            {
                if (string.IsNullOrEmpty(worksheet.Range[1, count].Value)) return count - 1;
                count++;
            }
            throw new System.Exception("Nu s-a pututut determina numarul de coloane prezente in documentul: " + filePath);
        }

        /// <summary>
        /// Walks column 1 from row 1 to the first cell whose trimmed, lower-cased value is eol-eof,
        /// and returns the row above it. A header in row 1, data in rows 2 to 4 and the marker in
        /// row 5 give 4, while a marker in row 2 gives 1, meaning no data rows.
        /// </summary>
        public static int GetLastRowIndex(IWorksheet worksheet, string filePath)
        {
            try
            {
                //Validation rule: there should always be at least 1 row in such a file
                for (var i = 1; i < 100000000; i ++)
                {
                    if (worksheet.Range[i, 1].Value.ToLower().Trim() == "eol-eof")
                    {
                        return i - 1;
                    }
                }
                throw new System.Exception("Nu s-a pututut determina numarul de randuri prezente in documentul: " + filePath + ". Adaugati terminatorul EOL-EOF pe prima coloana dupa ultima linie care contine date sau pe prima linie de sub capul de tabel daca fisierul nu contine date!");
            }
            catch (System.Exception)
            {
                // Any exception from the scan, including the one thrown above when no marker is
                // found, is replaced by this same message asking for the marker, so the original
                // cause is not passed on.
                throw new System.Exception("Nu s-a pututut determina numarul de randuri prezente in documentul: " + filePath + ". Adaugati terminatorul EOL-EOF pe prima coloana dupa ultima linie care contine date sau pe prima linie de sub capul de tabel daca fisierul nu contine date!");
            }
            
            
        }

        /// <summary>
        /// Entry point that reads a file into objects of type T. The stream is opened with
        /// FileShare.ReadWrite so the file can still be opened while another process holds it for
        /// writing. Mappings are used only by the fallback at the end; the typed readers do not
        /// receive them.
        /// </summary>
        public static IEnumerable<T> Read<T>(
            string filePath,
            Dictionary<string, string> mappings = null) where T : new()
        {
            using var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using ExcelEngine excelEngine = new ExcelEngine();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Xlsx;
            IWorkbook workbook = application.Workbooks.Open(stream);
            IWorksheet worksheet = workbook.Worksheets[0];
            // The bounds are computed before the type check, so even the readers that take the
            // whole workbook fail when the first sheet lacks a header or an EOL-EOF marker.
            var lastColumnIndex = GetLastColumnIndex(worksheet, filePath);
            var lastRowIndex = GetLastRowIndex(worksheet, filePath);
            // Dispatch compares exact types, so a type derived from one of these does not match
            // and falls through to the generic ExportData path.
            if (typeof(T) == typeof(AuditFileMasterFilesAccount))
            {
                return (IEnumerable<T>)GeneralLedgerAccounts.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);                
            }
            else if (typeof(T) == typeof(AuditFileMasterFilesCustomer))
            {
                return (IEnumerable<T>)Customers.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileMasterFilesSupplier))
            {
                return (IEnumerable<T>)Suppliers.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileMasterFilesTaxTableEntry))
            {
                return (IEnumerable<T>)TaxTable.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileMasterFilesProduct))
            {
                return (IEnumerable<T>)Products.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileMasterFilesOwner))
            {
                return (IEnumerable<T>)Owners.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileGeneralLedgerEntries))
            {
                // This reader receives the workbook and file path rather than the first sheet's
                // computed bounds.
                return (IEnumerable<T>)GeneralLedgerEntries.Read(workbook, filePath);
            }
            else if (typeof(T) == typeof(AuditFileSourceDocumentsSalesInvoices))
            {
                return (IEnumerable<T>)SalesInvoices.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileSourceDocumentsPurchaseInvoices))
            {
                return (IEnumerable<T>)PurchaseInvoices.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(SAF_T.Core.CompanyHeaderStructure))
            {
                return (IEnumerable<T>)Implementations.CompanyHeaderStructure.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(SAF_T.Core.SelectionCriteriaStructure))
            {
                return (IEnumerable<T>)Implementations.SelectionCriteriaStructure.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(SAF_T.Core.InvoiceStructureInvoiceLine))
            {
                return (IEnumerable<T>)Implementations.InvoiceStructureInvoiceLine.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileMasterFilesPhysicalStockEntry))
            {
                return (IEnumerable<T>)PhysicalStock.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileMasterFilesUOMTableEntry))
            {
                return (IEnumerable<T>)UOMTable.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileMasterFilesTaxonomy))
            {
                return (IEnumerable<T>)Taxonomies.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileMasterFilesAnalysisTypeTableEntry))
            {
                return (IEnumerable<T>)AnalysisTypeTable.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);

            }
            else if (typeof(T) == typeof(AuditFileMasterFilesMovementTypeTableEntry))
            {
                return (IEnumerable<T>)MovementTypeTable.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileSourceDocumentsPaymentsPaymentPaymentLine))
            {
                return (IEnumerable<T>)PaymentStructurePaymentLine.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileSourceDocumentsPayments))
            {
                return (IEnumerable<T>)Payments.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
            }
            else if (typeof(T) == typeof(AuditFileSourceDocumentsMovementOfGoods))
            {
                return (IEnumerable<T>)MovementOfGoods.Read(workbook, filePath);
            }
            else if (typeof(T) == typeof(AuditFileSourceDocumentsAssetTransactions))
            {
                return (IEnumerable<T>)AssetTransactions.Read(workbook, filePath);
            }
            else if (typeof(T) == typeof(AuditFileMasterFilesAsset))
            {
                return (IEnumerable<T>)Assets.Read(workbook, filePath);
            }
            else if (typeof(T) == typeof(AuditFileHeader))
            {
                // The header reader is given a fixed last column of 9 instead of the computed one,
                // so it always reads through column 9 whatever the header row holds.
                return (IEnumerable<T>)AauditFileData.Read(worksheet, firstRowIndex, firstRowIndex, lastRowIndex, 9);
            }
            else
            {
                // Any type not listed above is filled by the generic exporter over the same
                // bounds, using T's public parameterless constructor.
                return Read<T>(worksheet, lastRowIndex, lastColumnIndex, mappings);
            }
        }

        /// <summary>
        /// Generic fallback over the first sheet's range from A1 to the computed last row and
        /// column.
        /// </summary>
        private static IEnumerable<T> Read<T>(
                IWorksheet worksheet,
                int lastRowIndex,
                int lastColumnIndex,
                Dictionary<string, string> mappings) where T : new()
        {
            // The mappings, when given, name the property that each renamed header fills.
            return mappings != null 
                ? worksheet.ExportData<T>(firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex, mappings)
                : worksheet.ExportData<T>(firstRowIndex, firstRowIndex, lastRowIndex, lastColumnIndex);
        }
    }
}

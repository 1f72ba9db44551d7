/*
 * Reads the asset-transactions section of a SAF-T audit file from an Excel workbook and stores it
 * on the audit file's source documents. ProcessAuditFile builds the workbook path and either
 * installs an empty section for a skipped node or loads one through ComplexTypeReader. Read
 * combines header totals from the Totals sheet with transactions and their valuations, which are
 * exported from the same AssetTransactions rows through two column mappings. A static flag carries
 * the unattached-valuation result from ReadAssetTransactions back to ProcessAuditFile.
 */
using SAF_T.Core;
using SAF_T.Core.Validations;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.Infrastructure.Extensions;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SAF_T.Infrastructure.Implementations
{
    internal class AssetTransactions : Interfaces.IProcessor

    {
        /// <summary>
        /// Static, so every instance and call shares one value; ReadAssetTransactions sets it and
        /// ProcessAuditFile reads it once reading finishes.
        /// </summary>
        private static bool _valuationsWithoutAssetTransaction;

        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                _valuationsWithoutAssetTransaction = false;
                InvalidEnumValues.CurrentFileProcessed = "AssetTransactions";
                var path = Path.Combine(HeaderInfo.PathToInputFiles, "AssetTransactions" + HeaderInfo.ExcelType);
                if (Helper.ShouldSkipNode(this.GetType().Name, HeaderInfo.HeaderComment, string.Empty))
                {
                    File.SourceDocuments.AssetTransactions = new AuditFileSourceDocumentsAssetTransactions();
                }
                else
                {
                    // When the reader yields nothing, an empty section is stored so the node is
                    // never left null on this path.
                    File.SourceDocuments.AssetTransactions = ComplexTypeReader.Read<AuditFileSourceDocumentsAssetTransactions>(path, null).FirstOrDefault() ?? new AuditFileSourceDocumentsAssetTransactions();
                }

                // This reflects this file's run of ReadAssetTransactions; it was cleared above, so
                // a skipped node or a sheet without data rows reports nothing.
                if (_valuationsWithoutAssetTransaction)
                {
                    HeaderInfo.AddStatusMessage($"Exista intrari de tip AssetTransactionValuation care nu sunt legate de un AssetTransaction prin coloana de legatura AssetTransactionID! Aceste intrari nu vor fi prezente in XML-ul generat!",
                                                               DataModel.ViewModels.ErrorType.Warning, this.GetType());
                }
            }
            catch (Exception e)
            {
                // Any failure, including one while reading the workbook, becomes an error message
                // instead of propagating; the AssetTransactions section then keeps whatever value
                // it had before.
                HeaderInfo.AddErrorMessage(e, this.GetType());
            }
        }

        /// <summary>
        /// Always returns a one-element list; the totals object carries the transactions array,
        /// which is empty when the sheet has no data rows.
        /// </summary>
        public static IEnumerable<AuditFileSourceDocumentsAssetTransactions> Read(IWorkbook workbook,
                                                                                  string filePath)
        {
            var assetTransactionsCollection = new List<AuditFileSourceDocumentsAssetTransactions>();

            var assetTransactions = ReadTotals(workbook, filePath);
            var valuationsAndAssetTransactions = ReadAssetTransactions(workbook, filePath);

            assetTransactions.AssetTransaction = valuationsAndAssetTransactions.ToArray();

            assetTransactionsCollection.Add(assetTransactions);

            return assetTransactionsCollection;
        }

        private static List<AuditFileSourceDocumentsAssetTransactionsAssetTransaction> ReadAssetTransactions(IWorkbook workbook, string filePath)
        {
            var assetTransactionsSheet = workbook.Worksheets["AssetTransactions"];
            var fileSheetInfo = $"{filePath}, sheet-ul AssetTransactions";
            // Row 1 is the header, so lastRow must exceed 1 for any data; a header-only sheet
            // returns an empty list and leaves the flag untouched.
            var lastRow = assetTransactionsSheet.GetLastRowIndex(fileSheetInfo);
            var assetTransactionsResult = new List<AuditFileSourceDocumentsAssetTransactionsAssetTransaction>();
            if (lastRow > 1)
            {
                var lastColumn = assetTransactionsSheet.GetLastColumnIndex(fileSheetInfo);

                // Both exports cover the same range, so each sheet row yields one transaction and
                // one valuation, each filled from its own mapped columns.
                var assetTransactions = assetTransactionsSheet.ExportData<AuditFileSourceDocumentsAssetTransactionsAssetTransaction>(1, 1, lastRow, lastColumn, AuditFileSourceDocumentsAssetTransactionsAssetTransaction.Mappings);
                var valuations = assetTransactionsSheet.ExportData<AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetTransactionValuation>(1, 1, lastRow, lastColumn, AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetTransactionValuation.Mappings);

                // A transaction with several valuation rows repeats once per row, so
                // RemoveDuplicates runs before the join to avoid emitting it repeatedly.
                assetTransactions.RemoveDuplicates();
                // DefaultIfEmpty keeps transactions without valuations: gvals is null, so their
                // valuations stay unset. For example, T1 with valuation rows V1 and V2 forms one
                // group and becomes T1 with [V1, V2]. The query is deferred and is enumerated both
                // by AddRange and by the flag check, so CompleteAssetTransaction runs twice on the
                // same objects.
                var arrangedData = assetTransactions.GroupJoin(valuations.GroupByParentID(),
                                                               assTran => assTran.AssetTransactionID,
                                                               vals => vals.Key,
                                                               (assTran, groupedValuations) => new { assTran, groupedValuations })
                                                     .SelectMany(a => a.groupedValuations.DefaultIfEmpty(), (a, gvals) => CompleteAssetTransaction(a.assTran, gvals?.ToArray()));

                assetTransactionsResult.AddRange(arrangedData);

                // Any valuation not attached to a kept transaction counts here, including those
                // whose parent ID matches no transaction. The flag is static; ProcessAuditFile
                // clears it before each file.
                _valuationsWithoutAssetTransaction = valuations.Except(arrangedData.Where(r => r.AssetTransactionValuations != null)
                                                                                   .SelectMany(r => r.AssetTransactionValuations)).Count() > 0;
            }
            return assetTransactionsResult;
        }

        /// <summary>
        /// Mutates and returns the same instance; a null array leaves AssetTransactionValuations
        /// unchanged.
        /// </summary>
        private static AuditFileSourceDocumentsAssetTransactionsAssetTransaction CompleteAssetTransaction(AuditFileSourceDocumentsAssetTransactionsAssetTransaction assetTransaction,
                                                                                                          AuditFileSourceDocumentsAssetTransactionsAssetTransactionAssetTransactionValuation[] valuations)
        {
            if (valuations != null)
            {
                assetTransaction.AssetTransactionValuations = valuations;
            }

            return assetTransaction;
        }

        private static AuditFileSourceDocumentsAssetTransactions ReadTotals(IWorkbook workbook, string filePath)
        {
            var sheet = workbook.Worksheets["Totals"];
            var fileSheetInfo = $"{filePath}, sheet-ul Totals";
            int availableRows = sheet.GetLastRowIndex(fileSheetInfo);

            // Only a header row means there are no totals, so an empty section is returned
            // instead.
            if (availableRows > 1)
            {
                // Reads rows 1 to 2 and columns 1 to 2, so only the header plus the first data row
                // and two columns are used; any further rows or columns are ignored.
                return sheet.ExportData<AuditFileSourceDocumentsAssetTransactions>(1, 1, 2, 2)
                            .First();
            }

            return new AuditFileSourceDocumentsAssetTransactions();
        }
    }
}

/*
 * Builds the PhysicalStock master-file entries of an audit file from a worksheet, attaching to
 * each stock row the StockCharacteristic rows that share its ParentID. ProcessAuditFile clears a
 * static warning flag, then either stores an empty array when the node is to be skipped or reads
 * the PhysicalStock workbook through ComplexTypeReader. Read is the only shown code that sets that
 * flag, and ProcessAuditFile checks it afterwards to add a warning status. Because the flag is
 * static, every instance and call shares it, so it is cleared before each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.XlsIO;
using System.IO;
using SAF_T.Core;
using SAF_T.Infrastructure.Interfaces;
using SAF_T.DataModel.ViewModels;
using static SAF_T.Core.Helper;
using SAF_T.Infrastructure.Extensions;
using SAF_T.Core.Validations;

namespace SAF_T.Infrastructure.Implementations
{
    internal class PhysicalStock : IProcessor
    {
        /// <summary>
        /// Set by Read when some non-empty characteristic name or value ends up attached to no
        /// stock entry; stays false when the sheet has no data rows.
        /// </summary>
        static bool _stockCharacteristicsWOStocks = false;

        static void ClearWarnings()
        {
            _stockCharacteristicsWOStocks = false;
        }

        public void ProcessAuditFile(DataModel.XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                // Resets the flag so a warning left by an earlier read is not reported again for
                // this one.
                ClearWarnings();
                InvalidEnumValues.CurrentFileProcessed = "PhysicalStock";
                // When the node is skipped, an empty array is stored rather than null and no input
                // file is opened.
                if (Helper.ShouldSkipNode(this.GetType().Name, HeaderInfo.HeaderComment))
                {
                    File.MasterFiles.PhysicalStock = new List<AuditFileMasterFilesPhysicalStockEntry>().ToArray();
                }
                else
                {
                    // The file name is PhysicalStock followed by the configured extension, e.g.
                    // PhysicalStock.xlsx when ExcelType is .xlsx.
                    var physicalStock = ComplexTypeReader.Read<AuditFileMasterFilesPhysicalStockEntry>(Path.Combine(
                                                  HeaderInfo.PathToInputFiles,
                                                  string.Concat("PhysicalStock", HeaderInfo.ExcelType)
                                                  ));

                    File.MasterFiles.PhysicalStock = physicalStock.ToArray();
                }

                if (_stockCharacteristicsWOStocks)
                {
                    HeaderInfo.AddStatusMessage("Exista intrari de tip StockCharacteristic care nu sunt legate de un PhysicalStockEntry prin coloana de legatura LineID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, this.GetType());
                }

            }
            catch (Exception ex)
            {
                // Any exception becomes an error message, so MasterFiles.PhysicalStock keeps
                // whatever it held before the failing step.
                HeaderInfo.AddErrorMessage(ex, this.GetType());
            }
        }

        public static IEnumerable<AuditFileMasterFilesPhysicalStockEntry> Read(IWorksheet worksheet, int firstRowIndex,
                                                                           int firstColumnIndex, int lastRowIndex,
                                                                           int lastColumnIndex)
        {
            var stocks = new List<AuditFileMasterFilesPhysicalStockEntry>();

            // With lastRowIndex 1 or lower nothing is exported and an empty list is returned.
            if (lastRowIndex > 1)
            {
                var parents = worksheet.ExportData<AuditFileMasterFilesPhysicalStockEntry>(firstRowIndex, firstColumnIndex,
                                                                                           lastRowIndex, lastColumnIndex,
                                                                                           AuditFileMasterFilesPhysicalStockEntry.Mappings);

                // Characteristics are exported from column 16 onward of the same rows, so one row
                // can carry both a stock entry and a characteristic.
                var children = worksheet.ExportData<AuditFileMasterFilesPhysicalStockEntryStockCharacteristics>(firstRowIndex,
                                                                                           16,
                                                                                           lastRowIndex, lastColumnIndex,
                                                                                           AuditFileMasterFilesPhysicalStockEntryStockCharacteristics.Mappings);

                parents.RemoveDuplicates();

                // Left join: a stock with no matching ParentID group gets a null list, so
                // CompleteStockLine leaves its StockCharacteristics unset.
                var completedStocks = from stock in parents
                                      join stockChars in children.GroupByParentID() on stock.ParentID equals stockChars.Key
                                      into groupedStockChars
                                      from grStockChar in groupedStockChars.DefaultIfEmpty()
                                      select CompleteStockLine(stock, grStockChar?.ToList());

                stocks.AddRange(completedStocks.ToList());

                // verify that each stock char has a Stock
                var validStockChars = children.Where(a => a.HasData()).Select(sc => new AuditFileMasterFilesPhysicalStockEntryStockCharacteristics()
                {
                    StockCharacteristicProxy = convertNullsToSpace(sc.StockCharacteristicProxy),
                    StockCharacteristicValueProxy = convertNullsToSpace(sc.StockCharacteristicValueProxy)
                });

                // The comparison is by text only: a characteristic "Color" whose ParentID matches
                // no stock is not flagged if another stock already holds "Color". Names and values
                // are checked separately, and a leftover in either sets the flag.
                _stockCharacteristicsWOStocks = validStockChars.Select(c => c.StockCharacteristicProxy).Except(
                    completedStocks.Where(r => r.StockCharacteristics != null && r.StockCharacteristics.StockCharacteristic != null).SelectMany(r => r.StockCharacteristics.StockCharacteristic)).Any()
                    || validStockChars.Select(c => c.StockCharacteristicValueProxy).Except(
                    completedStocks.Where(r => r.StockCharacteristics != null && r.StockCharacteristics.StockCharacteristicValue != null).SelectMany(r => r.StockCharacteristics.StockCharacteristicValue)).Any();
            }

            return stocks;
        }

        private static AuditFileMasterFilesPhysicalStockEntry CompleteStockLine(AuditFileMasterFilesPhysicalStockEntry stock, List<AuditFileMasterFilesPhysicalStockEntryStockCharacteristics> stockCharacteristics)
        {
            if (stockCharacteristics != null)
            {
                // A matched group always gets a StockCharacteristics object, even when all its
                // rows are empty and both arrays end up empty.
                stock.StockCharacteristics = new AuditFileMasterFilesPhysicalStockEntryStockCharacteristics();
                // Both arrays take the same filtered rows in the same order, so element i of the
                // names pairs with element i of the values.
                stock.StockCharacteristics.StockCharacteristic = stockCharacteristics.Where(a=>a.HasData()).Select(s => convertNullsToSpace(s.StockCharacteristicProxy)).ToArray();
                stock.StockCharacteristics.StockCharacteristicValue = stockCharacteristics.Where(a => a.HasData()).Select(s => convertNullsToSpace(s.StockCharacteristicValueProxy)).ToArray();
            }
            return stock;
        }

        private static string convertNullsToSpace(string stkChar)
        {
            // Null becomes a single space, so the check in Read and the stored arrays compare the
            // same text.
            return stkChar == null ? " " : stkChar;
        }
    }
}

/*
 * Builds the Products master-file entries from a worksheet and attaches to each product the Tax
 * rows that share its ProductCode, compared case-insensitively, and its UnitPrice.
 * ProcessAuditFile resets the static _taxesWOProducts flag, reads the Products workbook through
 * ComplexTypeReader unless the node is skipped, then adds a warning status if the flag is set.
 * Read is the shown code that sets the flag; as it is static and shared, it must be cleared before
 * each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.XlsIO;
using System.IO;
using SAF_T.Core;
using SAF_T.Infrastructure.Extensions;
using SAF_T.Infrastructure.Interfaces;
using SAF_T.DataModel.ViewModels;
using static SAF_T.Core.Helper;
using SAF_T.Core.Validations;

namespace SAF_T.Infrastructure.Implementations
{
    /// <summary>
    /// Product XLS Reader
    /// </summary>
    internal class Products : IProcessor
    {
        /// <summary>
        /// shows if there are Tax entries that do not coincide with a product
        /// </summary>
        static bool _taxesWOProducts = false;

        static void ClearWarnings()
        {
            _taxesWOProducts = false;
        }

        public void ProcessAuditFile(DataModel.XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                ClearWarnings();
                InvalidEnumValues.CurrentFileProcessed = "Products";
                // A skipped node yields an empty array rather than null and no input file is
                // opened.
                if (Helper.ShouldSkipNode(this.GetType().Name, HeaderInfo.HeaderComment))
                {
                    File.MasterFiles.Products = new List<AuditFileMasterFilesProduct>().ToArray();
                }
                else
                {
                    var products = ComplexTypeReader.Read<AuditFileMasterFilesProduct>(Path.Combine(
                                                    HeaderInfo.PathToInputFiles,
                                                    string.Concat("Products", HeaderInfo.ExcelType)
                                                    ));
                    File.MasterFiles.Products = products.ToArray();
                }

                if (_taxesWOProducts)
                {
                    HeaderInfo.AddStatusMessage("Exista intrari de tip Tax care nu sunt legate de un Product prin perechea de coloane de legatura ProductCode si UnitPrice! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Warning, this.GetType());
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes an error message, leaving MasterFiles.Products as it was
                // before the failing step.
                HeaderInfo.AddErrorMessage(ex, this.GetType());
            }
        }

        internal static IEnumerable<AuditFileMasterFilesProduct> Read(IWorksheet worksheet, int firstRowIndex,
                                                                           int firstColumnIndex, int lastRowIndex,
                                                                           int lastColumnIndex)
        {
            var products = new List<AuditFileMasterFilesProduct>();

            // Only a sheet with more than one row is read; otherwise the result is empty and the
            // flag stays false.
            if (lastRowIndex > 1)
            {
                var parents = worksheet.ExportData<AuditFileMasterFilesProduct>(firstRowIndex, firstColumnIndex,
                                                                                lastRowIndex, lastColumnIndex,
                                                                                AuditFileMasterFilesProduct.Mappings);

                // Tax rows come from column 1 of the same rows without a mapping table, so every
                // row also yields a tax candidate; rows without data are dropped later through
                // HasData.
                var children = worksheet.ExportData<AuditFileMasterFilesProductTax>(firstRowIndex, 1,
                                                                            lastRowIndex, lastColumnIndex);

                // Duplicates go before the join so that each code-and-price tax group is attached
                // to a single product.
                RemoveDuplicateProducts(parents);

                // Join key is lowercased ProductCode, "|" and UnitPrice text, e.g. code "AB1" with
                // price 5 gives "ab1|5"; it must match GroupByProductCodeAndUnitPrice exactly.
                var completedProducts = from product in parents
                                        join productTaxes in GroupByProductCodeAndUnitPrice(children) on product.ProductCode?.ToLower() + "|" + product.UnitPrice.ToString()
                                        equals productTaxes.Key
                                        into groupedTax
                                        from gtax in groupedTax.DefaultIfEmpty()
                                        select CompleteProduct(product, gtax?.ToList());

                // completedProducts is a deferred query, enumerated here and again for the flag
                // check, so CompleteProduct runs twice on the same product objects; the Tax arrays
                // hold objects taken from children, so Except removes every attached tax and any
                // leftover sets the flag.
                products.AddRange(completedProducts);
                
                // verify that each product tax has a product
                _taxesWOProducts = children.Where(t => t.HasData()).Except(
                    completedProducts.Where(r => r.Tax != null).SelectMany(r => r.Tax)).Any();
                         
            }

            return products;
        }

        private static AuditFileMasterFilesProduct CompleteProduct(AuditFileMasterFilesProduct product, List<AuditFileMasterFilesProductTax> taxes)
        {
            // A null list means the left join found no taxes; Tax is then left as exported.
            if (taxes != null)
            {
                var existTax = taxes.Where(t => t.HasData());
                // If every tax row in the group is empty, Tax is likewise left unchanged instead
                // of becoming an empty array.
                if (existTax.Count() != 0)
                {
                    product.Tax = existTax.ToArray();
                }
            }
            return product;
        }

        private static IEnumerable<IGrouping<string, AuditFileMasterFilesProductTax>> GroupByProductCodeAndUnitPrice(List<AuditFileMasterFilesProductTax> taxes)
        {
            // A null ProductCode gives an empty prefix, e.g. a null code with price 5 gives "|5";
            // the product side builds the same expression, so such rows still match.
            return taxes.GroupBy(tax => tax.ProductCode?.ToLower() + "|" + tax.UnitPrice.ToString());
        }

        private static void RemoveDuplicateProducts(List<AuditFileMasterFilesProduct> items)
        {
            // Keeps the first product of each code-and-price pair, e.g. [A1/5, a1/5, B/3] becomes
            // [A1/5, B/3]. Matches for item i are gathered first and removed after the inner loop,
            // so nothing shifts during the scan; only items after i are removed, so i stays valid.
            for (int i = 0; i < items.Count; i++)
            {
                List<AuditFileMasterFilesProduct> toRemove = new List<AuditFileMasterFilesProduct>();
                AuditFileMasterFilesProduct item = items[i];
                for (int ix = i+1; ix < items.Count; ix++)
                {
                    if (item.ProductCode?.ToLower() == items[ix].ProductCode?.ToLower() && item.UnitPrice==items[ix].UnitPrice)
                    {
                        toRemove.Add(items[ix]);
                    }
                }
                toRemove.ForEach(duplicate =>
                {
                    items.Remove(duplicate);
                });
            }
        }

    }

}

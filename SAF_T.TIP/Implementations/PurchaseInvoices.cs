/*
 * Builds purchase invoice headers from the first sheet of the Purchases workbook. LoadData gives
 * each row a country, an account, an invoice type and an ID made of vendor and invoice number. It
 * then deletes rows so that each ID remains once. FixData writes the entry count and the debit and
 * credit totals onto the first model. Those totals come from PurchaseInvoiceLine's static fields,
 * so its FixData must run first. FixData then encodes supplier and account IDs.
 */
using SAF_T.DataModel;
using SAF_T.FlatModels.FlatModels.TIP;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SAF_T.TIP.Implementations
{
    public class PurchaseInvoices : BaseWriter<FlatPurchaseInvoiceTIP>, ITipWriter
    {
        /// <summary>
        /// Picks the type from the sign of MaxOfap_invoice_amount: zero or more gives "380", and a
        /// negative value such as -15.2 gives "381".
        /// </summary>
        private string ComputeInvoiceType(DataRow row)
        {
            return Convert.ToDouble(row["MaxOfap_invoice_amount"]) >= 0.0 ? "380" :
                "381";
        }

        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            if (Core.Helper.ShouldSkipNode(this.GetType().Name, headerInfo.HeaderComment, ""))
                return null;

            var message = Helper.CheckMandatoryFileExists(headerInfo.PathToTipClientDirectory, new List<string>() { "Purchases" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(message))
            {
                headerInfo.AddStatusMessage(message, DataModel.ViewModels.ErrorType.Info);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Xlsx;

                using (System.IO.FileStream fileStream = new System.IO.FileStream(Path.Combine(headerInfo.PathToTipClientDirectory, "Purchases" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    //Open the workbook
                    IWorkbook workbook = application.Workbooks.Open(fileStream);

                    //Getting the first worksheet of the workbook
                    IWorksheet worksheet = workbook.Worksheets[0];

                    DataTable purchasesTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                    workbook.Close();

                    purchasesTable.Columns.Add("Country", typeof(string));
                    purchasesTable.Columns.Add("AccountID", typeof(string));
                    purchasesTable.Columns.Add("InvoiceType", typeof(string));
                    purchasesTable.Columns.Add("SelfBillingIndicator", typeof(string));
                    purchasesTable.Columns.Add("ID", typeof(string));

                    // Counts how many rows share each ID, to find the IDs that must be reduced to
                    // one row.
                    var IDdict = new Dictionary<string, int> { };

                    foreach (DataRow row in purchasesTable.Rows)
                    {
                        // The country is taken from the first two characters of the VAT journal
                        // number, or the whole of a shorter one.
                        row["COUNTRY"] = string.Concat(row["VATJOURNALNUM"].ToString().Take(2));
                        // For example, vendor "V12" gives account "401V12".
                        row["AccountID"] = "401" + row["ap_vendor_num"];
                        row["InvoiceType"] = ComputeInvoiceType(row);
                        // Same vendor-plus-invoice key as PurchaseInvoiceLine.InvoiceID, which
                        // links lines to their header.
                        row["ID"] = row["ap_vendor_num"].ToString() + row["ap_invoice_number"].ToString();

                        if (IDdict.ContainsKey(row["ID"].ToString()))
                            IDdict[row["ID"].ToString()] = IDdict[row["ID"].ToString()] + 1;
                        else IDdict.Add(row["ID"].ToString(), 1);
                    }
                    
                    // An ID seen n times gets n-1 deletions. Select skips rows already deleted, so
                    // with three rows A, B and C, the passes remove A and then B, and C remains.
                    foreach (KeyValuePair<string, int> kvp in IDdict.Where(a => a.Value > 1))
                    {
                        for (int j = kvp.Value; j > 1; j--)
                            purchasesTable.Select("ID = '" + kvp.Key.Replace("'", "''") + "'").FirstOrDefault()?.Delete();
                    }

                    DataSet dataset = new DataSet();
                    dataset.Tables.Add(purchasesTable);
                    return dataset;
                }
            }
        }

        public override List<FlatPurchaseInvoiceTIP> FixData(XMLHeaderVM headerInfo, List<FlatPurchaseInvoiceTIP> models)
        {
            // The header values go only on the first model. An empty list is left unchanged.
            FlatPurchaseInvoiceTIP firstLine = models.FirstOrDefault();
            if (firstLine != null)
            {
                // Counts models after the duplicate IDs were removed in LoadData.
                firstLine.NumberOfEntries = models.Count.ToString();
                firstLine.TotalDebit = Math.Round(PurchaseInvoiceLine.TotalDebit, 2);
                firstLine.TotalCredit = Math.Round(PurchaseInvoiceLine.TotalCredit, 2);
            }

            foreach (FlatPurchaseInvoiceTIP row in models)
            {
                // Country is passed along so that the encoding can depend on the supplier's
                // country.
                row.SupplierID = Helper.EncodeCompanyID(row.SupplierID, row.Country);
                row.AccountID = Helper.EncodeAccountID(row.AccountID);
            }

            return models;
        }
    }
}

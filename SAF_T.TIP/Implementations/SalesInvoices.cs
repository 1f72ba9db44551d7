/*
 * Builds sales invoice headers from the first sheet of the Sales workbook, looking up city and
 * country in the first sheet of the Customers workbook. LoadData matches each sale to a customer
 * by VAT number and falls back to the VAT prefix and a placeholder city. It sets the account, the
 * self-billing flag and the invoice type. FixData writes the entry count and SalesInvoiceLine's
 * totals onto the first model, so that class's FixData must run first. It then shortens country
 * names and encodes customer and account IDs.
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
    public class SalesInvoices : BaseWriter<FlatSalesInvoiceTIP>, ITipWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            if (Core.Helper.ShouldSkipNode(this.GetType().Name, headerInfo.HeaderComment, ""))
                return null;

            // Both workbooks are required, and a missing one stops the load with an info message.
            var message = Helper.CheckMandatoryFileExists(headerInfo.PathToTipClientDirectory, new List<string>() { "Sales", "Customers" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(message))
            {
                headerInfo.AddStatusMessage(message, DataModel.ViewModels.ErrorType.Info);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Xlsx;

                using (System.IO.FileStream fileStream = new System.IO.FileStream(Path.Combine(headerInfo.PathToTipClientDirectory, "Sales" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    //Open the workbook
                    IWorkbook workbook = application.Workbooks.Open(fileStream);

                    //Getting the first worksheet of the workbook
                    IWorksheet worksheet = workbook.Worksheets[0];

                    DataTable salesTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length,
                        worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                    workbook.Close();

                    // The Sales workbook is already closed, so the same application opens the
                    // Customers workbook.
                    using (System.IO.FileStream fileStreamCustomers = new System.IO.FileStream(Path.Combine(headerInfo.PathToTipClientDirectory, "Customers" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        workbook = application.Workbooks.Open(fileStreamCustomers);
                        worksheet = workbook.Worksheets[0];
                        DataTable dataTableCustomers = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length,
                            worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
                        workbook.Close();

                        // The fourth column, taken by position, is renamed so the filter below can
                        // refer to it. City and country are then read from the fifth and sixth
                        // columns.
                        dataTableCustomers.Columns[3].ColumnName = "VAT";

                        salesTable.Columns.Add("City", typeof(string));
                        salesTable.Columns.Add("Country", typeof(string));
                        salesTable.Columns.Add("AccountID", typeof(string));
                        salesTable.Columns.Add("InvoiceType", typeof(string));
                        salesTable.Columns.Add("SelfBillingIndicator", typeof(string));
                        salesTable.Columns.Add("ID", typeof(string));

                        foreach (DataRow row in salesTable.Rows)
                        {
                            row["ID"] = row["INVOICE_NR"].ToString();

                            // Converting the column to text lets a VAT column detected as numeric
                            // still compare as a string. Quotes are doubled to keep the filter
                            // valid, and if several customers match, the first is used.
                            var customer = dataTableCustomers.Select(string.Format("Convert(VAT, 'System.String') = '{0}'", row["VAT_NUMBER"].ToString().Replace("'", "''"))).FirstOrDefault();
                            if (customer != null)
                            {
                                row["City"] = customer[4];
                                row["Country"] = customer[5];
                            }
                            else
                            {
                                // With no matching customer, the city is a placeholder and the
                                // country is the VAT prefix: its first 2 characters, or the whole
                                // of a shorter VAT number.
                                row["City"] = "NESPECIFICAT";
                                row["Country"] = string.Concat(row["VAT_NUMBER"].ToString().Take(2));
                            }

                            // For example, bill-to "C7" gives account "4111C7".
                            row["AccountID"] = "4111" + row["INVOICE_BILL_TO"];
                            row["SelfBillingIndicator"] = "0";

                            // "credit" in any case gives "381". Every other value, empty included,
                            // gives "380".
                            if (row["INVOICE_TYPE_CD"].ToString().ToLower() == "credit")
                                row["InvoiceType"] = "381";
                            else
                                row["InvoiceType"] = "380";
                        }

                        DataSet dataset = new DataSet();
                        dataset.Tables.Add(salesTable);
                        return dataset;
                    }
                }
            }
        }

        /// <summary>
        /// The count and the totals go only on the first model. An empty list is returned
        /// unchanged.
        /// </summary>
        public override List<FlatSalesInvoiceTIP> FixData(XMLHeaderVM headerInfo, List<FlatSalesInvoiceTIP> models)
        {
            FlatSalesInvoiceTIP firstLine = models.FirstOrDefault();
            if (firstLine != null)
            {
                firstLine.NumberOfEntries = models.Count.ToString();
                firstLine.TotalDebit = Math.Round(SalesInvoiceLine.TotalDebit, 2);
                firstLine.TotalCredit = Math.Round(SalesInvoiceLine.TotalCredit, 2);
            }

            foreach (FlatSalesInvoiceTIP row in models)
            {
                // Shortened before EncodeCompanyID, so the ID is encoded with the short country
                // form.
                row.Country = Helper.ConvertLongCountryToShortCountry(row.Country);
                row.CustomerID = Helper.EncodeCompanyID(row.CustomerID, row.Country);
                row.AccountID = Helper.EncodeAccountID(row.AccountID);
                row.Country = Helper.ConvertLongCountryToShortCountry(row.Country);
            }

            return models;
        }
    }
}

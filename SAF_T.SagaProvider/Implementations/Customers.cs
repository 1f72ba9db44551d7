/*
 * Builds the customer table from the first worksheets of the "Clienti" and "BalantaParteneri"
 * workbooks in the client directory. Each partner row whose account starts with "4111." is matched
 * to a customer by the account segment after the first dot, and that row's account and balances
 * are copied onto the customer. Customers with no matching partner row are dropped, and the table
 * is returned in a DataSet named after the class. FixData then encodes the identifiers on the flat
 * models built from that data.
 */
using SAF_T.Core;
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.Models;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SAF_T.SagaProvider.Implementations
{
    public class Customers: BaseWriter<FlatCustomer>,IWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            // A skipped node and a missing mandatory workbook both yield null instead of a
            // DataSet.
            if (SAF_T.Core.Helper.ShouldSkipNode(this.GetType().Name, headerInfo.HeaderComment, ""))
            {
                return null;
            }

            // Both workbooks must exist; any error text is recorded on headerInfo rather than
            // thrown.
            string errorMessage = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string> { "Clienti", "BalantaParteneri" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                headerInfo.AddStatusMessage(errorMessage);
                return null;
            }

          
            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Excel2016;

                //Open the workbook
                using (FileStream fileStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "Clienti" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    IWorkbook workbook = application.Workbooks.Open(fileStream);
                    IWorksheet workSheet = workbook.Worksheets[0];
                    // Exports the whole used range starting at row 1, column 1, with column types
                    // detected from the cell data.
                    System.Data.DataTable clienti = workSheet.ExportDataTable(1, 1, workSheet.Rows.Length, workSheet.Columns.Length, ExcelExportDataTableOptions.DetectColumnDataType);
                    clienti.TableName = this.GetType().Name;
                    workbook.Close();

                    //add accounts in client list
                    using (FileStream accountingStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "BalantaParteneri" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        IWorkbook accountingWorkbook = application.Workbooks.Open(accountingStream);
                        workSheet = accountingWorkbook.Worksheets[0];
                        System.Data.DataTable accounting = workSheet.ExportDataTable(1, 1, workSheet.Rows.Length, workSheet.Columns.Length, ExcelExportDataTableOptions.DetectColumnDataType);
                        accountingWorkbook.Close();
                        // The new columns take their types from the partner table so copied values
                        // keep that type; if any of these columns is missing from
                        // BalantaParteneri, this line fails.
                        clienti.Columns.Add("CONT", accounting.Columns["CONT"].DataType);
                        clienti.Columns.Add("SOLD_IN_C", accounting.Columns["SOLD_IN_C"].DataType);
                        clienti.Columns.Add("FIN_C", accounting.Columns["FIN_C"].DataType);
                        clienti.Columns.Add("SOLD_IN_D", accounting.Columns["SOLD_IN_D"].DataType);
                        clienti.Columns.Add("FIN_D", accounting.Columns["FIN_D"].DataType);
                        clienti.Columns.Add("HasTransactions", typeof(bool));
                        // Only customer partner accounts under 4111 are considered; for example
                        // "4111.00123" splits into "4111" and "00123", and "00123" is looked up in
                        // COD.
                        DataRow[] rows = accounting.Select("CONT LIKE  '4111.%'");
                        foreach (DataRow row in rows)
                        {
                            string[] accountValues = row["CONT"].ToString().Split(".");
                            // Single quotes are doubled so the code stays a valid filter literal;
                            // only the first customer with that COD is updated, and if several
                            // partner rows map to the same code the last one processed wins.
                            DataRow matchingRow = clienti.Select("COD = '" + accountValues[1].Replace("'", "''") + "'")?.FirstOrDefault();
                            if (matchingRow != null)
                            {
                                matchingRow["CONT"] = row["CONT"];
                                matchingRow["SOLD_IN_C"] = row["SOLD_IN_C"];
                                matchingRow["FIN_C"] = row["FIN_C"];
                                matchingRow["SOLD_IN_D"] = row["SOLD_IN_D"];
                                matchingRow["FIN_D"] = row["FIN_D"];
                                matchingRow["HasTransactions"] = 1;
                            }
                        }

                        // Customers never matched above still hold DBNull in HasTransactions.
                        DataRow[] rowsWithoutTransactions = clienti.Select("HasTransactions is null");
                        foreach (DataRow row in rowsWithoutTransactions)
                        {
                            row.Delete();
                        }

                        // Deleted rows are only marked until AcceptChanges removes them from the
                        // table.
                        clienti.AcceptChanges();
                        DataSet set = new DataSet();
                        set.Tables.Add(clienti);
                        clienti.TableName = this.GetType().Name;

                        return set;
                    }                    
                }
            }
        }

        /// <summary>
        /// Rewrites each customer in place, encoding CustomerID and RegistrationNumber with the
        /// customer's country and AccountID on its own, and returns the same list.
        /// </summary>
        public override List<FlatCustomer> FixData(XMLHeaderVM headerInfo, List<FlatCustomer> models)
        {
            foreach (var customer in models)
            {
                customer.CustomerID = Helper.EncodeCompanyID(customer.CustomerID, customer.Country);
                customer.RegistrationNumber = Helper.EncodeCompanyID(customer.RegistrationNumber, customer.Country);
                customer.AccountID = Helper.EncodeAccountID(customer.AccountID);
            }
            return models;
        }
    }
}

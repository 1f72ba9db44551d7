/*
 * Builds sales invoice rows from the Iesiri sheet and appends the IesiriValuta rows when that file
 * exists. Each row is enriched with the client's fiscal code, country and locality (matched by
 * CONT_CLI) and with the sales journal account (matched by invoice number). It is then classified
 * by invoice type. Rows named ANULAT are removed after enrichment. FixData puts the entry count
 * and the totals gathered by SalesInvoiceLine.FixData on the first model, then encodes customer
 * and account IDs on every model.
 */
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using SAF_T.DataModel;
using System.Data;
using System.Linq;
using System.IO;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using SAF_T.Core;

namespace SAF_T.SagaProvider.Implementations
{
    public class SalesInvoices : BaseWriter<FlatSalesInvoice>, IWriter
    {
        /// <summary>
        /// Checks are ordered. TIP "L" in any case gives 389 whatever the total. Otherwise a
        /// negative TOTAL gives 381 and zero gives 384. A positive total with a journal account
        /// starting "419" gives 386. Any other positive total, or an unparsable one, gives 380.
        /// Example: TIP "l" with TOTAL -10 gives 389, and TOTAL 500 with account "419.1" gives 386.
        /// </summary>
        private string ComputeInvoiceType(DataRow row)
        {
            string invoiceType = "380";

            if (row["TIP"] != System.DBNull.Value && row["TIP"].ToString().ToUpper() == "L")
            {
                return "389";
            }
            if (decimal.TryParse(row["TOTAL"].ToString(), out decimal value))
            {
                if (value < 0)
                {
                    return "381";
                }
                else if (value == 0)
                {
                    return "384";
                }
                else
                {
                    // CONTJURNALDEVANZARI is filled from the sales journal in LoadData and must be
                    // set before this is called.
                    if (row["CONTJURNALDEVANZARI"].ToString().StartsWith("419"))
                    {
                        return "386";
                    }
                }
            }

            return invoiceType;
        }

        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            if (Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment))
            {
                return null;
            }

            // Only these three files are mandatory. IesiriValuta is optional and is read only if
            // present.
            string readFileError = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string>()
            {
                "Iesiri",
                "Clienti",
                "JurnalDeVanzari"
            }, headerInfo.ExcelType, this);

            if (!string.IsNullOrEmpty(readFileError))
            {
                headerInfo.AddStatusMessage(readFileError, ErrorType.Error);
                return null;
            }
            using ExcelEngine excelEngine = new();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel97to2003;
            using FileStream iesiriStream = new(Path.Combine(headerInfo.PathToSagaClientDirectory, $"Iesiri{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            IWorkbook workbook = application.Workbooks.Open(iesiriStream);
            IWorksheet worksheet = workbook.Worksheets[0];
            DataTable dtFlat = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
            workbook.Close();

            using FileStream clientiStream = new(Path.Combine(headerInfo.PathToSagaClientDirectory, $"Clienti{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            workbook = application.Workbooks.Open(clientiStream);
            worksheet = workbook.Worksheets[0];
            DataTable dtClient = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
            workbook.Close();

            using FileStream jurnalDeVanzariStream = new(Path.Combine(headerInfo.PathToSagaClientDirectory, $"JurnalDeVanzari{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            workbook = application.Workbooks.Open(jurnalDeVanzariStream);
            worksheet = workbook.Worksheets[0];
            DataTable dtJurnalDeVanzari = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
            workbook.Close();

            // The added columns copy their data types from Clienti and JurnalDeVanzari so
            // looked-up values can be stored unchanged.
            dtFlat.Columns.Add("COD_FISCAL", dtClient.Columns["COD_FISCAL"].DataType);
            dtFlat.Columns.Add("TARA", dtClient.Columns["TARA"].DataType);
            dtFlat.Columns.Add("LOCALITATE", dtClient.Columns["LOCALITATE"].DataType);
            dtFlat.Columns.Add("TIPFACTURA", typeof(string));
            dtFlat.Columns.Add("SELFBILLINGINDICATOR", typeof(string));
            dtFlat.Columns.Add("CONTJURNALDEVANZARI", dtJurnalDeVanzari.Columns["CONT"].DataType);
            // The foreign-currency rows are appended before the enrichment loop below, so they are
            // classified, enriched and filtered for ANULAT like the Iesiri rows.
            if (File.Exists(Path.Combine(headerInfo.PathToSagaClientDirectory, $"IesiriValuta{headerInfo.ExcelType}")))
            {
                using FileStream iesiriValutaStream = new(Path.Combine(headerInfo.PathToSagaClientDirectory, $"IesiriValuta{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                workbook = application.Workbooks.Open(iesiriValutaStream);
                worksheet = workbook.Worksheets[0];
                DataTable dtIesiriValuta = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
                workbook.Close();

                foreach (DataRow iesireValutaRow in dtIesiriValuta.Rows)
                {
                    DataRow newRow = dtFlat.NewRow();
                    foreach (DataColumn column in dtIesiriValuta.Columns)
                    {
                        string columnName = column.ColumnName;
                        // Only columns that share a name with the Iesiri table are copied. Every
                        // other column of the new row stays DBNull until the loop below fills it.
                        if (newRow.Table.Columns.Contains(columnName))
                        {
                            newRow[columnName] = iesireValutaRow[columnName];
                        }
                    }
                    dtFlat.Rows.Add(newRow);
                }
            }

            // Rows are collected here and removed after the loop, because removing from
            // dtFlat.Rows inside the foreach would invalidate the enumeration.
            List<DataRow> toDelete = new();
            foreach (DataRow row in dtFlat.Rows)
            {
                // The DENUMIRE comparison ignores case, and cancelled rows skip all enrichment.
                if (row["DENUMIRE"].ToString().ToUpper() == "ANULAT")
                {
                    toDelete.Add(row);
                    continue;
                }

                // The journal's NR is matched against the invoice's NR_IESIRE, and only the first
                // match is used.
                var matchingJurnalDeVanzariRow = dtJurnalDeVanzari.Select($"NR = '{row["NR_IESIRE"]}'").FirstOrDefault();
                if (matchingJurnalDeVanzariRow != null)
                {
                    row["CONTJURNALDEVANZARI"] = matchingJurnalDeVanzariRow["CONT"];
                }

                // Client data is found where the client's ANALITIC equals the invoice's CONT_CLI.
                // Without a match, the three client columns stay null.
                var matchingClientRow = dtClient.Select($"ANALITIC = '{row["CONT_CLI"]}'").FirstOrDefault();
                if (matchingClientRow != null)
                {
                    row["COD_FISCAL"] = matchingClientRow["COD_FISCAL"];
                    row["TARA"] = matchingClientRow["TARA"];
                    row["LOCALITATE"] = matchingClientRow["LOCALITATE"];
                }

                // This must follow the CONTJURNALDEVANZARI assignment, because the 386 case reads
                // that column. SELFBILLINGINDICATOR is "389" only for self-billed invoices and "0"
                // for every other type.
                row["TIPFACTURA"] = ComputeInvoiceType(row);
                row["SELFBILLINGINDICATOR"] = row["TIPFACTURA"].ToString() == "389" ? row["TIPFACTURA"] : "0";
            }

            // removing anulate so that computations in sales invoice lines are correct
            foreach (DataRow row in toDelete)
            {
                dtFlat.Rows.Remove(row);
            }

            DataSet dataSet = new();
            dataSet.Tables.Add(dtFlat);
            dtFlat.TableName = GetType().Name;
            return dataSet;
        }

        /// <summary>
        /// Only the first model carries the header fields. NumberOfEntries counts all models. The
        /// totals use Math.Round's default to-even rounding, so 1234.567 becomes 1234.57 and 0.125
        /// becomes 0.12. An empty list is returned unchanged.
        /// </summary>
        public override List<FlatSalesInvoice> FixData(XMLHeaderVM headerInfo, List<FlatSalesInvoice> models)
        {
            FlatSalesInvoice? header = models.FirstOrDefault();
            if (header != null)
            {
                header.NumberOfEntries = models.Count.ToString();
                header.TotalDebit = Math.Round(SalesInvoiceLine.TotalDebit, 2);
                header.TotalCredit = Math.Round(SalesInvoiceLine.TotalCredit, 2);
            }

            foreach (FlatSalesInvoice model in models)
            {
                // CustomerID is encoded together with the model's Country. AccountID is encoded on
                // its own.
                model.CustomerID = Helper.EncodeCompanyID(model.CustomerID, model.Country);
                model.AccountID = Helper.EncodeAccountID(model.AccountID);
            }

            return models;
        }
    }
}

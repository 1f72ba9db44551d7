/*
 * Builds one sales invoice line per row of the SituatieVanzari sheet. Each row gets the sales
 * journal code (COD_SAGA), the client account from Iesiri, a debit/credit indicator, the tax type
 * and the tax code. LoadData zeroes the static TotalDebit and TotalCredit. FixData then adds each
 * line amount to one of them, and SalesInvoices.FixData reads both totals for its header. Line
 * data must therefore be fixed before invoice data for the header to carry the totals. Each tax
 * code found is also registered in the shared TaxTable list.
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
using SAF_T.Models.MapModels;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using SAF_T.Core;

namespace SAF_T.SagaProvider.Implementations
{
    public class SalesInvoiceLine : BaseWriter<FlatSalesInvoiceLine>, IWriter
    {
        /// <summary>
        /// Shared by every instance. Only LoadData resets them, and each FixData call adds to them,
        /// so a second FixData call without a new LoadData counts lines twice.
        /// </summary>
        public static double TotalDebit, TotalCredit;

        /// <summary>
        /// Returns "D" only when VALOARE parses as a negative decimal and CONT is exactly "709" or
        /// "667". Anything else, including an unparsable value, gives "C". Example: -150 on 709
        /// gives D, -150 on 707 gives C, 150 on 709 gives C.
        /// </summary>
        private string ComputeDebitCreditType(DataRow row)
        {
            if (decimal.TryParse(row["VALOARE"].ToString(), out decimal val))
            {
                if (val < 0)
                {
                    string account = row?["CONT"]?.ToString();
                    if (account == "709" || account == "667")
                    {
                        return "D";
                    }
                }
            }
            return "C";
        }

        /// <summary>
        /// The tax type is always "300", and the tax code comes from the row's COD_SAGA through
        /// ComputeSalesTaxCode. The row's TARA is passed as the country of the tax table entry.
        /// </summary>
        private string ComputeTaxTypeAndTaxCode(DataRow row, XMLHeaderVM headerInfo)
        {
            string taxType = "300";

            // LoadData sets TAX_TYPE to DBNull just before calling this method, so this assignment
            // is the value that remains.
            row["TAX_TYPE"] = taxType;
            string sagaCode = row["COD_SAGA"].ToString();
            string taxCode = ComputeSalesTaxCode(sagaCode);
            // AddTaxTableEntry adds nothing for an empty code, so an unresolved code only produces
            // the warning below.
            TaxTable.AddTaxTableEntry(taxType, taxCode, row["TARA"].ToString());
            if (string.IsNullOrEmpty(taxCode))
            {
                headerInfo.AddStatusMessage($"SalesInvoiceLine: Nu se poate determina TaxCode-ul pentru inregistrarea din situatie vanzari: DATA: {row["DATA"]} NR: {row["NR_IESIRE"]}  DENUMIRE: {row["DENUMIRE"]} COD ARTICOL: {row["COD_ART"]} COD_FISCAL: {row["COD_FISCAL"]} ", ErrorType.Warning);
            }

            return taxCode;
        }
        /// <summary>
        /// The totals are reset before the skip check, so a skipped node still leaves both at zero
        /// for SalesInvoices. All four files must exist before any sheet is opened.
        /// </summary>
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            TotalDebit = 0;
            TotalCredit = 0;

            if (Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment))
            {
                return null;
            }

            string readFileError = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string>()
            {
                "SituatieVanzari",
                "Iesiri",
                "JurnalDeVanzari",
                "Clienti"
            }, headerInfo.ExcelType, this);

            if (!string.IsNullOrEmpty(readFileError))
            {
                headerInfo.AddStatusMessage(readFileError, ErrorType.Error);
                return null;
            }

            using ExcelEngine excelEngine = new();
            IApplication application = excelEngine.Excel;
            application.DefaultVersion = ExcelVersion.Excel97to2003;
            using FileStream sourceStream = new(Path.Combine(headerInfo.PathToSagaClientDirectory, $"SituatieVanzari{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            IWorkbook workbook = application.Workbooks.Open(sourceStream);
            IWorksheet worksheet = workbook.Worksheets[0];
            // Exports from cell (1,1) to the used extent, with the first row used as column names.
            DataTable dtFlat = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
            dtFlat.TableName = GetType().Name;
            workbook.Close();

            using FileStream iesiriStream = new(Path.Combine(headerInfo.PathToSagaClientDirectory, $"Iesiri{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            workbook = application.Workbooks.Open(iesiriStream);
            worksheet = workbook.Worksheets[0];
            DataTable dtIesire = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
            dtIesire.TableName = GetType().Name;
            workbook.Close();

            using FileStream jurnalDeVanzariStream = new(Path.Combine(headerInfo.PathToSagaClientDirectory, $"JurnalDeVanzari{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            workbook = application.Workbooks.Open(jurnalDeVanzariStream);
            worksheet = workbook.Worksheets[0];
            DataTable dtJurnalDeVanzari = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames);
            dtJurnalDeVanzari.TableName = GetType().Name;
            workbook.Close();

            // CONT_CLI takes its data type from the Iesiri column so copied values keep their
            // type. The other added columns are plain strings.
            dtFlat.Columns.Add("CONT_CLI", dtIesire.Columns["CONT_CLI"].DataType);
            dtFlat.Columns.Add("DEBIT_CREDIT", typeof(string));
            dtFlat.Columns.Add("MONEDA", typeof(string));
            dtFlat.Columns.Add("TAX_TYPE", typeof(string));
            dtFlat.Columns.Add("TAX_CODE", typeof(string));
            dtFlat.Columns.Add("LineID", typeof(string));
            dtFlat.Columns.Add("COD_SAGA", typeof(string));
            // LineID is a 0-based running counter over the SituatieVanzari rows, in sheet order.
            int index = 0;
            foreach (DataRow row in dtFlat.Rows)
            {
                // When no journal row matches, COD_SAGA stays DBNull and reaches the tax code
                // lookup as an empty string.
                DataRow matchingJurnalRow = GetMatchingJurnalRow(row, dtJurnalDeVanzari, Base.JournalType.Iesiri);
                if (matchingJurnalRow != null)
                {
                    row["COD_SAGA"] = matchingJurnalRow["COD"];
                }
                // Only the first Iesiri row with the same NR_IESIRE is used. Without a match,
                // CONT_CLI stays null.
                var matchingRowIesire = dtIesire.Select($"NR_IESIRE = '{row["NR_IESIRE"]}'").FirstOrDefault();
                if (matchingRowIesire != null)
                {
                    row["CONT_CLI"] = matchingRowIesire["CONT_CLI"];
                }

                // The indicator is computed while VALOARE is still negative. "D" rows are then
                // flipped to positive, so the sign lives in the indicator. Example: -150 on
                // account 709 becomes VALOARE 150 with D.
                string debitcredit = ComputeDebitCreditType(row);
                if (debitcredit == "D")
                {
                    row["VALOARE"] = Convert.ToDecimal(row["VALOARE"]) * -1;
                }
                row["DEBIT_CREDIT"] = debitcredit;
                row["MONEDA"] = System.DBNull.Value;
                row["TAX_TYPE"] = System.DBNull.Value;
                string taxCode = ComputeTaxTypeAndTaxCode(row, headerInfo);
                // An unresolved code is stored as DBNull rather than as an empty string.
                row["TAX_CODE"] = !string.IsNullOrEmpty(taxCode) ? taxCode : System.DBNull.Value;
                row["LineID"] = index++.ToString();
            }

            DataSet dataSet = new();
            dataSet.Tables.Add(dtFlat);
            dtFlat.TableName = GetType().Name;
            return dataSet;
        }

        /// <summary>
        /// Rounds UnitPrice to 2 decimals and encodes AccountID. InvoiceLineAmount goes into
        /// TotalCredit for "C" lines and into TotalDebit for "D" lines. Lines with another
        /// indicator or no amount are not counted. The totals are left unrounded here and are
        /// rounded when SalesInvoices reads them.
        /// </summary>
        public override List<FlatSalesInvoiceLine> FixData(XMLHeaderVM headerInfo, List<FlatSalesInvoiceLine> models)
        {
            foreach (FlatSalesInvoiceLine model in models)
            {
                model.AccountID = Helper.EncodeAccountID(model.AccountID);
                // Round doubles; a missing unit price stays missing
                model.UnitPrice = model.UnitPrice.HasValue ? Math.Round(model.UnitPrice.Value, 2) : null;

                if (model.DebitCreditIndicator == "C")
                {
                    if (model.InvoiceLineAmount.HasValue)
                    {
                        TotalCredit += model.InvoiceLineAmount.Value;
                    }
                }
                else if (model.DebitCreditIndicator == "D")
                {
                    if (model.InvoiceLineAmount.HasValue)
                    {
                        TotalDebit += model.InvoiceLineAmount.Value;
                    }
                }
            }

            return models;
        }
    }
}

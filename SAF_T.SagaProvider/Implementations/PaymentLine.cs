/*
 * Builds payment lines from the RegistruJurnal, Clienti and Furnizori worksheets. LoadData keeps
 * the journal rows that move money through the 5121/5124, 5311 or 5125 account prefixes. For each
 * row it fills in the counterpart account, the debit or credit side, the customer and supplier IDs
 * and the tax fields, and passes each tax type, code and country to TaxTable.AddTaxTableEntry.
 * FixData then encodes account IDs and adds the amounts into the static TotalCredit and
 * TotalDebit, which Payments.FixData copies onto the payment header. LoadData resets those totals,
 * so the totals describe the current run only when this class loads, then fixes, before
 * Payments.FixData runs.
 */
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using Syncfusion.XlsIO;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SAF_T.SagaProvider.Implementations
{
    public class PaymentLine : BaseWriter<FlatPaymentLine>, IWriter
    {
        /// <summary>
        /// Next LineID to hand out. It is only set here, so line numbers keep counting up across
        /// repeated LoadData calls on the same instance.
        /// </summary>
        private int _index = 1;
        /// <summary>
        /// Static, so the totals are shared by every instance and read by Payments.FixData. They
        /// start at zero and grow with each FixData call until LoadData resets them.
        /// </summary>
        public static double TotalDebit;
        public static double TotalCredit;

        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            // The reset happens before the skip check, so a skipped node still leaves both totals
            // at zero.
            TotalDebit = 0;
            TotalCredit = 0;

            bool skip = Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, "");

            if (skip)
                return null;

            // All three workbooks must exist. The journal supplies the rows, and the client and
            // supplier sheets turn partner codes into fiscal IDs.
            string result = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string> { "RegistruJurnal", "Clienti", "Furnizori" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(result))
            {
                headerInfo.AddStatusMessage(result, ErrorType.Error);
                return null;
            }

            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication app = excelEngine.Excel;
                app.DefaultVersion = ExcelVersion.Xlsx;
                using FileStream regJStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "RegistruJurnal" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                var workbook = app.Workbooks.Open(regJStream);
                IWorksheet worksheet = workbook.Worksheets[0];
                // Each sheet is exported with its first row as column names and with detected
                // column types. The workbook is then closed before the next one is opened on the
                // same application.
                DataTable regJTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, Syncfusion.XlsIO.ExcelExportDataTableOptions.ColumnNames | Syncfusion.XlsIO.ExcelExportDataTableOptions.DetectColumnTypes);
                workbook.Close();
                using FileStream clientsStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "Clienti" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                workbook = app.Workbooks.Open(clientsStream);
                worksheet = workbook.Worksheets[0];
                DataTable clientTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, Syncfusion.XlsIO.ExcelExportDataTableOptions.ColumnNames | Syncfusion.XlsIO.ExcelExportDataTableOptions.DetectColumnTypes);
                workbook.Close();

                using FileStream suppliersStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, "Furnizori" + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                workbook = app.Workbooks.Open(suppliersStream);
                worksheet = workbook.Worksheets[0];
                DataTable supplierTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, Syncfusion.XlsIO.ExcelExportDataTableOptions.ColumnNames | Syncfusion.XlsIO.ExcelExportDataTableOptions.DetectColumnTypes);
                workbook.Close();

                // These columns are filled by ComputeRowData. They are added before Clone so the
                // copy carries them too.
                regJTable.Columns.Add("AccountID", typeof(string));
                regJTable.Columns.Add("CustomerID", typeof(string));
                regJTable.Columns.Add("SupplierID", typeof(string));
                regJTable.Columns.Add("DebitCreditIndicator", typeof(string));
                regJTable.Columns.Add("LineID", typeof(string));
                regJTable.Columns.Add("TaxType", typeof(string));
                regJTable.Columns.Add("TaxCode", typeof(string));
                regJTable.Columns.Add("NOBIND", typeof(string));
                // SUMA_AMOUNT takes the detected type of SUMA, so the amount can be copied
                // straight across for the tax accounts that need it.
                regJTable.Columns.Add("SUMA_AMOUNT", regJTable.Columns["SUMA"].DataType);

                ///impartim tabelul in functie de plateste prin: cont de trezorerie => banca, deconturi angajati => deconturi, casa => casa

                DataTable tableWithComputedData = regJTable.Clone();
                // Three passes pick the 'Banca', 'Casa' and 'Deconturi' rows by FEL_D and by an
                // account prefix on either side. The FEL_D values differ, so no row is taken
                // twice, and LineIDs follow this pass order.
                foreach (DataRow row in regJTable.Select("(FEL_D = 'Banca' OR  FEL_D = 'Banca - valuta') AND (CONT_C LIKE '5121%' OR CONT_C LIKE '5124%' OR CONT_D LIKE '5121%' OR CONT_D LIKE '5124%')"))
                {
                    // ComputeRowData edits the source row, and ImportRow copies it with the new
                    // values into the result table.
                    tableWithComputedData.ImportRow(ComputeRowData(row, clientTable, supplierTable, headerInfo));
                }

                foreach (DataRow row in regJTable.Select("FEL_D = 'Casa' AND (CONT_C LIKE '5311%' OR CONT_D LIKE '5311%' )"))
                {
                    tableWithComputedData.ImportRow(ComputeRowData(row, clientTable, supplierTable, headerInfo));
                }

                foreach (DataRow row in regJTable.Select("FEL_D = 'Deconturi' AND (CONT_C LIKE '5125%' OR CONT_D LIKE '5125%')"))
                {
                    tableWithComputedData.ImportRow(ComputeRowData(row, clientTable, supplierTable, headerInfo));
                }

                return new DataSet { Tables = { tableWithComputedData } };
            }
        }

        /// <summary>
        /// Encodes each account ID and sums PaymentLineAmount by side. A line with no amount, or
        /// with an indicator other than "C" or "D", is not counted. For example, lines of C 100, D
        /// 40 and C 10 add 110 to TotalCredit and 40 to TotalDebit.
        /// </summary>
        public override List<FlatPaymentLine> FixData(XMLHeaderVM headerInfo, List<FlatPaymentLine> models)
        {
            foreach (FlatPaymentLine paymentLine in models)
            {
                paymentLine.AccountID = Helper.EncodeAccountID(paymentLine.AccountID);

                if (paymentLine.DebitCreditIndicator == "C" && paymentLine.PaymentLineAmount.HasValue)
                    TotalCredit += paymentLine.PaymentLineAmount.Value;

                if (paymentLine.DebitCreditIndicator == "D" && paymentLine.PaymentLineAmount.HasValue)
                    TotalDebit += paymentLine.PaymentLineAmount.Value;
            }
            return models;
        }

        /// <summary>
        /// Decides which side of the entry is the counterpart. If CONT_D does not start with one of
        /// the four money prefixes, CONT_D is the counterpart and the line is marked "C"; otherwise
        /// CONT_C is used and the line is marked "D". A partner is looked up only when the account
        /// has exactly one dot: "4111.25" splits into "4111" and "25", and "25" is matched against
        /// COD.
        /// </summary>
        private DataRow ComputeRowData(DataRow row, DataTable clientTable, DataTable supplierTable, XMLHeaderVM headerInfo)
        {
            // This country is used for the tax entry when no client or supplier row is found.
            string country = "RO";
            var contDArray = row["CONT_D"].ToString().Split(".");
            var contCArray = row["CONT_C"].ToString().Split(".");
            // Post-increment: the first line gets "1" and the field moves on to 2.
            row["LineID"] = _index++.ToString();
            // When both sides are money accounts, this test fails and the else branch takes CONT_C
            // as the account.
            if (IsNotClass5Account(row["CONT_D"].ToString()))
            {
                row["AccountID"] = row["CONT_D"].ToString();
                row["DebitCreditIndicator"] = "C";
                if (IsCustomerAccount(row["CONT_D"].ToString()))
                {
                    // Quotes in the code are doubled so the Select filter stays valid. Without a
                    // match, CustomerID falls back to the reporting company's own registration
                    // number with country RO.
                    var customerRow = contDArray.Length == 2 && IsCustomerAccount(contDArray[0]) ? clientTable.Select("COD = '" + contDArray[1].Replace("'", "''") + "'").FirstOrDefault() : null;
                    if (customerRow != null)
                    {
                        row["CustomerID"] = Helper.EncodeCompanyID(customerRow["COD_FISCAL"].ToString(), customerRow["TARA"].ToString());
                        country = customerRow["TARA"].ToString();
                    }
                    else
                    {
                        row["CustomerID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                    }
                    // On a customer line, the supplier side is the reporting company itself.
                    row["SupplierID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                }
                else
                {
                    // Any account that is not a 4111 account lands here. The supplier sheet is
                    // searched only when the prefix starts with 401, so an account such as 4423
                    // keeps the company's own ID as SupplierID.
                    var supplierRow = contDArray.Length == 2 && IsSupplierAccount(contDArray[0]) ? supplierTable.Select("COD = '" + contDArray[1].Replace("'", "''") + "'").FirstOrDefault() : null;
                    if (supplierRow != null)
                    {
                        row["SupplierID"] = Helper.EncodeCompanyID(supplierRow["COD_FISCAL"].ToString(), supplierRow["TARA"].ToString());
                        country = supplierRow["TARA"].ToString();
                    }
                    else
                    {
                        row["SupplierID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                    }
                    row["CustomerID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                }
                // Tax fields are chosen from the raw account text before encoding, so the switch
                // sees values such as "4423" or "446.4".
                ComputeTaxCodeAndTaxType(row, country);
                // The account ID is encoded only after the tax lookup.
                row["AccountID"] = Helper.EncodeAccountID(row["AccountID"].ToString());
            }
            else
            {
                // Mirrors the branch above, with CONT_C as the counterpart and the opposite
                // indicator.
                row["AccountID"] = row["CONT_C"].ToString();
                row["DebitCreditIndicator"] = "D";
                if (IsCustomerAccount(row["CONT_C"].ToString()))
                {
                    var customerRow = contCArray.Length == 2 && IsCustomerAccount(contCArray[0]) ? clientTable.Select("COD = '" + contCArray[1].Replace("'", "''") + "'").FirstOrDefault() : null;
                    if (customerRow != null)
                    {
                        row["CustomerID"] = Helper.EncodeCompanyID(customerRow["COD_FISCAL"].ToString(), customerRow["TARA"].ToString());
                        country = customerRow["TARA"].ToString();
                    }
                    else
                    {
                        row["CustomerID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                    }
                    row["SupplierID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                }
                else
                {
                    var supplierRow = contCArray.Length == 2 && IsSupplierAccount(contCArray[0]) ? supplierTable.Select("COD = '" + contCArray[1].Replace("'", "''") + "'").FirstOrDefault() : null;
                    if (supplierRow != null)
                    {
                        row["SupplierID"] = Helper.EncodeCompanyID(supplierRow["COD_FISCAL"].ToString(), supplierRow["TARA"].ToString());
                        country = supplierRow["TARA"].ToString();
                    }
                    else
                    {
                        row["SupplierID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                    }
                    row["CustomerID"] = Helper.EncodeCompanyID(headerInfo.RegistrationNumber, "RO");
                }

                ComputeTaxCodeAndTaxType(row, country);
                row["AccountID"] = Helper.EncodeAccountID(row["AccountID"].ToString());
            }

            return row;
        }

        /// <summary>
        /// Starts every row with TaxCode "000000" and a zero SUMA_AMOUNT, then overrides them by
        /// exact account match. Any other account, including one with a suffix such as "4423.1",
        /// gets TaxType "000".
        /// </summary>
        private void ComputeTaxCodeAndTaxType(DataRow row, string country)
        {
            row["TaxCode"] = "000000";
            row["SUMA_AMOUNT"] = 0;

            // Matching is on the whole string, so "447" alone does not match the "447.0" case.
            switch (row["AccountID"] as string)
            {
                // This is the only account that sets a TaxCode other than the default.
                case "457":
                    row["TaxType"] = "604";
                    row["TaxCode"] = "604010";
                    break;
                case "441":
                    row["TaxType"] = "103";
                    break;
                case "691":
                    row["TaxType"] = "100";
                    break;
                case "4423":
                    row["TaxType"] = "301";
                    // For this account and the others that copy SUMA, the full journal amount goes
                    // into SUMA_AMOUNT; for all other accounts it stays 0.
                    row["SUMA_AMOUNT"] = row["SUMA"];
                    break;
                case "4427":
                    row["TaxType"] = "300";
                    break;
                case "4424":
                    row["TaxType"] = "390";
                    break;
                case "4315":
                    row["TaxType"] = "412";
                    row["SUMA_AMOUNT"] = row["SUMA"];
                    break;
                case "4316":
                    row["TaxType"] = "432";
                    row["SUMA_AMOUNT"] = row["SUMA"];
                    break;
                case "436":
                    row["TaxType"] = "480";
                    row["SUMA_AMOUNT"] = row["SUMA"];
                    break;
                case "444":
                    row["TaxType"] = "602";
                    row["SUMA_AMOUNT"] = row["SUMA"];
                    break;
                case "446.4":
                    row["TaxType"] = "604";
                    break;
                case "446.ARENDA":
                    row["TaxType"] = "619";
                    break;
                case "447.0":
                    row["TaxType"] = "810";
                    break;
                case "4481.0":
                    row["TaxType"] = "910";
                    break;
                case "4481.1":
                    row["TaxType"] = "912";
                    break;
                default:
                    row["TaxType"] = "000";
                    break;
            }

            // Each computed combination is handed to TaxTable with the partner's country, once per
            // payment line.
            TaxTable.AddTaxTableEntry(row["TaxType"].ToString(), row["TaxCode"].ToString(), country);
        }

        /// <summary>
        /// Returns false only for the four prefixes also used in the LoadData filters. Any other
        /// text, including an empty account, counts as a counterpart.
        /// </summary>
        private bool IsNotClass5Account(string account)
        {
            if (account.StartsWith("5121") ||
                account.StartsWith("5124") ||
                account.StartsWith("5125") ||
                account.StartsWith("5311"))
                return false;

            return true;
        }

        /// <summary>
        /// Prefix test, so "4111" and "4111.25" both count as customer accounts.
        /// </summary>
        private bool IsCustomerAccount(string accountID)
        {
            if (accountID.StartsWith("4111"))
                return true;

            return false;
        }

        /// <summary>
        /// Prefix test on "401", so "401", "4011" and "401.7" all count.
        /// </summary>
        private bool IsSupplierAccount(string accountID)
        {
            if (accountID.StartsWith("401"))
                return true;

            return false;
        }
    }
}

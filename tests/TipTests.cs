/*
 * Builds export workbooks with NPOI in a per-test folder and runs TipImporter on them, which
 * writes spreadsheets that the Generator reads in turn. The resulting XML is then read back
 * through element paths under the root. Most tests start from one complete month, ExportMonth, and
 * overwrite single exports to cover missing, short or numeric values. Other tests exercise pieces
 * of the TIP code directly: invoice-to-journal row matching, the static tax table under parallel
 * adds, selection dates under a Romanian culture, and the error named for a missing export.
 * TipHelperTests checks the pure Helper conversions and needs no serial collection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using SAF_T.DataModel;
using SAF_T.Infrastructure;
using SAF_T.TIP;
using SAF_T.TIP.Implementations;
using SAF_T.TIP.Implementations.Base;
using Xunit;

namespace SAF_T.Tests
{
    /// <summary>
    /// The TIP provider: exports written as the accounting program writes them, TipImporter
    /// turning them into the intermediate spreadsheets, and the Generator reading those.
    /// Serial, because the writers keep static totals and the tax table, and the Generator sets
    /// the thread culture.
    /// </summary>
    [Collection("serial")]
    public class TipImporterTests : IDisposable
    {
        private static readonly XNamespace D406 = "mfp:anaf:dgti:d406:declaratie:v1";
        private readonly string _root = Path.Combine(Path.GetTempPath(), "tip-" + Guid.NewGuid().ToString("N"));
        private readonly string _exports;
        private readonly string _output;
        /// <summary>
        /// Captures the culture in force when the test starts. Dispose restores it, because
        /// SelectionCriteria_UnderRomanianCulture and the Generator change the thread culture.
        /// </summary>
        private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;

        public TipImporterTests()
        {
            _exports = Directory.CreateDirectory(Path.Combine(_root, "exports")).FullName;
            _output = Directory.CreateDirectory(Path.Combine(_root, "output")).FullName;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Returns a new view model on each call. Both the importer's output folder and the
        /// Generator's input folder are _output, so the Generator reads exactly what ImportData
        /// wrote. The period covers January 2024.
        /// </summary>
        private XMLHeaderVM Header()
        {
            return new XMLHeaderVM
            {
                PathToTipClientDirectory = _exports,
                PathToExcelsExportedFromTip = _output,
                PathToInputFiles = _output,
                PathWhereToSaveXMLFile = _root,
                ExcelType = ".xlsx",
                HeaderComment = "L",
                RegistrationNumberTip = "RO12345674",
                NameTip = "Firma Test SRL",
                StreetNameTip = "Str. Principala",
                NumberTip = "1",
                CityTip = "Bucuresti",
                CountryTip = "RO",
                StartDateTip = new DateTime(2024, 1, 1),
                EndDateTip = new DateTime(2024, 1, 31),
                TaxAccountingBasis = "A",
                DefaultCurrencyCode = "RON",
            };
        }

        /// <summary>
        /// Gathers its arguments into an array, so each spreadsheet row reads as one call.
        /// </summary>
        private static object[] R(params object[] values) => values;

        /// <summary>
        /// The header rows of each export sheet, written as that sheet's first row.
        /// </summary>
        private static readonly object[] CustomerColumns = R("Account", "Customer", "Name", "VatNr", "City", "Country", "Currency", "Opening Balance", "Closing Balance");
        private static readonly object[] SupplierColumns = R("Account", "Vendor", "Name", "VAT registration number", "City", "Country", "Opening Debit", "Opening Balance", "Movement", "Closing Debit", "Closing Balance");
        private static readonly object[] PurchaseColumns = R("VATJOURNALNUM", "ap_vendor_num", "ap_invoice_number", "MaxOfap_invoice_amount");
        private static readonly object[] PurchaseLineColumns = R("ap_vendor_num", "ap_invoice_number", "VAT Number", "TAXCODE", "tip_account", "trans_curr_code", "BASEAMOUNT", "VAT amount");
        private static readonly object[] InvoiceColumns = R("INVOICE_NR", "VAT_NUMBER", "INVOICE_BILL_TO", "INVOICE_TYPE_CD");
        private static readonly object[] InvoiceLineColumns = R("INVOICE_NR", "VAT Nr", "Line Type", "GLAccount", "Description", "Net Amount", "INVOICE_TAX", "Invoice Currency");
        private static readonly object[] LedgerColumns = R("Journal Id", "Journal Origin Description", "Journal Sequence Nr", "Journal Line Nr", "Created Date Time", "Posted Date Time", "Posting Period", "Posting Year",
            "GL Account", "GL Account Name", " Primary Amount ", "Debit Credit", "Journal Line Description", "customer number", "vendor number", "VAT registration number", "User Field 2");

        /// <summary>
        /// One export file, a sheet per (name, rows): text, number and date cells by the values'
        /// types, empty strings left blank.
        /// </summary>
        private void Export(string name, params (string Name, object[][] Rows)[] sheets)
        {
            using XSSFWorkbook workbook = new XSSFWorkbook();
            // One date style is shared by every sheet of the workbook.
            ICellStyle dateStyle = workbook.CreateCellStyle();
            dateStyle.DataFormat = workbook.CreateDataFormat().GetFormat("yyyy-mm-dd hh:mm:ss");
            foreach ((string sheetName, object[][] rows) in sheets)
            {
                ISheet sheet = workbook.CreateSheet(sheetName);
                for (int r = 0; r < rows.Length; r++)
                {
                    IRow row = sheet.CreateRow(r);
                    for (int c = 0; c < rows[r].Length; c++)
                    {
                        object value = rows[r][c];
                        // An empty string gets no cell, and so does any value that is not a
                        // string, DateTime or int. That is why every amount in these rows is an
                        // int.
                        if (value is string text && text.Length > 0)
                        {
                            row.CreateCell(c).SetCellValue(text);
                        }
                        else if (value is DateTime date)
                        {
                            ICell cell = row.CreateCell(c);
                            cell.SetCellValue(date);
                            cell.CellStyle = dateStyle;
                        }
                        else if (value is int number)
                        {
                            row.CreateCell(c).SetCellValue(number);
                        }
                    }
                }
            }
            using FileStream stream = File.Create(Path.Combine(_exports, name + ".xlsx"));
            workbook.Write(stream);
        }

        private void ExportCustomers()
        {
            Export("Customers", ("Customers", new[] {
                CustomerColumns,
                R("130007001010", "C001", "Client Romania SRL", "RO18547290", "Bucuresti", "Romania", "RON", 0, 0),
                R("", "C002", "Kunde GmbH", "DE123456789", "Berlin", "Germany", "EUR", 50, 50) }));
        }

        /// <summary>
        /// A month of a small company: a rental invoice to a Romanian customer, a purchase from a
        /// Romanian supplier and the customer's payment into the bank; moreLedgerRows follow the
        /// month's own ledger lines.
        /// </summary>
        private void ExportMonth(params object[][] moreLedgerRows)
        {
            DateTime sale = new DateTime(2024, 1, 15), paid = new DateTime(2024, 1, 20, 10, 30, 0);
            ExportCustomers();
            // Closing balance -795 is the credit the first test expects as 795 in
            // ClosingCreditBalance.
            Export("Suppliers", ("Suppliers", new[] {
                SupplierColumns,
                R("401", "V001", "Furnizor SRL", "RO14399840", "Cluj", "Romania", 0, -200, 0, 0, -795) }));
            // A title row comes before the header. The balances sit in the last two columns, after
            // the blank columns. The bank moves from 1000 to 1119, which is the 119 payment.
            Export("AccountBalance", ("Balance", new[] {
                R("Account balance January 2024"),
                R("Account", "Account Description", "Currency", "", "", "", "", "", "", "Opening Balance", "Closing Balance"),
                R("010100001000", "Bank RON", "RON", "", "", "", "", "", "", 1000, 1119),
                R("130007001010", "Customers", "RON", "", "", "", "", "", "", 50, 50),
                R("401", "Suppliers", "RON", "", "", "", "", "", "", -200, -795),
                R("4423", "VAT", "RON", "", "", "", "", "", "", 0, -19),
                R("704", "Rental revenue", "RON", "", "", "", "", "", "", 0, -100) }));
            // Two balanced journals: the payment (sequence 7) and the sale (sequence 8), each with
            // 119 on either side. The first test expects TotalDebit and TotalCredit of 238, which
            // is 119 + 119.
            Export("GLE", ("GLE", new[] {
                LedgerColumns,
                R("MANUAL_PAYMENTS", "Manual payments", "7", "1", paid, paid, "1", "2024", "010100001000", "Bank RON", 119, "Debit", "Incasare INV001", "C001", "", "RO18547290", ""),
                R("MANUAL_PAYMENTS", "Manual payments", "7", "2", paid, paid, "1", "2024", "130007001010", "Customers", -119, "Credit", "Incasare INV001", "C001", "", "RO18547290", ""),
                R("SALES_JOURNAL", "Sales", "8", "1", sale, sale, "1", "2024", "130007001010", "Customers", 119, "Debit", "INV001", "C001", "", "RO18547290", ""),
                R("SALES_JOURNAL", "Sales", "8", "2", sale, sale, "1", "2024", "704", "Rental revenue", -119, "Credit", "INV001", "", "", "", "") }.Concat(moreLedgerRows).ToArray()));
            // The same sale, split into receivable 119, revenue -100 and VAT -19. The first test's
            // five transaction lines fit these three lines plus the payment's two.
            Export("SalesAndRebillJournals", ("Journals", new[] {
                R("jrnl_id", "recv_doc_id", "recv_doc_date", "financial_pd", "financial_yr", "cr_acct_id", "cr_acct_name", "tip_account", "prim_amt"),
                R("SALES_JOURNAL", "INV001", sale, "1", "2024", "C001", "Client Romania SRL", "130007001010", 119),
                R("SALES_JOURNAL", "INV001", sale, "1", "2024", "C001", "Rental revenue", "704", -100),
                R("SALES_JOURNAL", "INV001", sale, "1", "2024", "C001", "VAT", "4423", -19) }));
            // Purchase FP001 is 500 net plus 95 VAT, which makes 595. Sales line INV001 is 100 net
            // plus 19 tax, which makes the 119 booked above.
            ExportDocuments(R("RO14399840", "V001", "FP001", 595), R("V001", "FP001", "RO14399840", "RO_STD", "628", "RON", 500, 95),
                R("INV001", "RO18547290", "RENTAL", "704", "", 100, 19, "RON"), R("INV001", "RO18547290", "C001", "Invoice"));
        }

        /// <summary>
        /// The purchases export with one invoice and its line; the sales export with one invoice
        /// line and the invoices.
        /// </summary>
        private void ExportDocuments(object[] purchase, object[] purchaseLine, object[] invoiceLine, params object[][] invoices)
        {
            Export("Purchases", ("Purchases", new[] { PurchaseColumns, purchase }));
            Export("PurchaseLines", ("Lines", new[] { PurchaseLineColumns, purchaseLine }));
            Export("Sales", ("Invoices", new[] { InvoiceColumns }.Concat(invoices).ToArray()), ("Lines", new[] { InvoiceLineColumns, invoiceLine }));
        }

        /// <summary>
        /// The values at a path of element names under the AuditFile root.
        /// </summary>
        private static string[] At(XDocument xml, string path)
        {
            // Walks one path segment at a time from the root, always in the D406 namespace. The
            // values come back in document order, and a path that matches nothing gives an empty
            // array.
            IEnumerable<XElement> elements = new[] { xml.Root };
            foreach (string name in path.Split('/'))
            {
                elements = elements.Elements(D406 + name);
            }
            return elements.Select(element => element.Value).ToArray();
        }

        [Fact]
        public void ImportData_TipExports_GiveSpreadsheetsThatTheGeneratorTurnsIntoD406()
        {
            ExportMonth();
            XMLHeaderVM header = Header();
            Func<string, int, int> progress = (message, percent) => percent;

            new TipImporter().ImportData(header, progress);
            string xmlPath = Generator.Generate(header, progress, false);
            Generator.PostProcess(header, progress, xmlPath);

            // Warnings may remain in AllErrors, but no entry may have the Error type.
            Assert.DoesNotContain(header.AllErrors, e => e.ErrorType == DataModel.ViewModels.ErrorType.Error);
            XDocument xml = XDocument.Load(xmlPath);
            string[] accounts = At(xml, "MasterFiles/GeneralLedgerAccounts/Account/AccountID");
            // Each ID is the Romanian account followed by the export's own account. For example,
            // 010100001000 maps to 5121, giving 5121010100001000, and 401 gives 401401. A customer
            // account is 4111 followed by the customer code.
            Assert.Equal(new[] { "5121010100001000", "401401", "44234423", "704704", "4111C001", "4111C002" }, accounts);
            Assert.Equal(new[] { "Activ", "Pasiv", "Pasiv", "Pasiv", "Activ", "Activ" }, At(xml, "MasterFiles/GeneralLedgerAccounts/Account/AccountType"));
            // The RO prefix is stripped from the Romanian VAT number, and the German number is
            // encoded as 01DE123456789, the same result EncodeCompanyID gives in TipHelperTests.
            Assert.Equal(new[] { "18547290", "01DE123456789" }, At(xml, "MasterFiles/Customers/Customer/CustomerID"));
            Assert.Equal(new[] { "4111C001", "4111C002" }, At(xml, "MasterFiles/Customers/Customer/AccountID"));
            Assert.Equal(new[] { "14399840" }, At(xml, "MasterFiles/Suppliers/Supplier/SupplierID"));
            Assert.Equal(new[] { "795" }, At(xml, "MasterFiles/Suppliers/Supplier/ClosingCreditBalance"));

            // Every journal line books on an account of the master file.
            string[] lineAccounts = At(xml, "GeneralLedgerEntries/Journal/Transaction/TransactionLine/AccountID");
            Assert.Equal(5, lineAccounts.Length);
            // Five lines in total, all of which must book on an account listed in
            // GeneralLedgerAccounts.
            Assert.All(lineAccounts, account => Assert.Contains(account, accounts));
            Assert.Equal(new[] { "238", "238" }, At(xml, "GeneralLedgerEntries/TotalDebit").Concat(At(xml, "GeneralLedgerEntries/TotalCredit")));

            Assert.Equal(new[] { "INV001" }, At(xml, "SourceDocuments/SalesInvoices/Invoice/InvoiceNo"));
            Assert.Equal(new[] { "18547290" }, At(xml, "SourceDocuments/SalesInvoices/Invoice/CustomerInfo/CustomerID"));
            Assert.Equal(new[] { "100" }, At(xml, "SourceDocuments/SalesInvoices/Invoice/InvoiceLine/InvoiceLineAmount/Amount"));
            Assert.Equal(new[] { "310309" }, At(xml, "SourceDocuments/SalesInvoices/Invoice/InvoiceLine/TaxInformation/TaxCode"));
            Assert.Equal(new[] { "FP001" }, At(xml, "SourceDocuments/PurchaseInvoices/Invoice/InvoiceNo"));
            Assert.Equal(new[] { "301101" }, At(xml, "SourceDocuments/PurchaseInvoices/Invoice/InvoiceLine/TaxInformation/TaxCode"));
            // One payment line of 119, booked on the customer's account rather than on the bank
            // account.
            Assert.Equal(new[] { "4111C001" }, At(xml, "SourceDocuments/Payments/Payment/PaymentLine/AccountID"));
            Assert.Equal(new[] { "119" }, At(xml, "SourceDocuments/Payments/Payment/PaymentLine/PaymentLineAmount/Amount"));
            // The codes are sorted because only the set of tax table entries is checked, not their
            // order.
            Assert.Equal(new[] { "000000", "301101", "310309" }, At(xml, "MasterFiles/TaxTable/TaxTableEntry/TaxCodeDetails/TaxCode").OrderBy(c => c));
        }

        [Fact]
        public void ImportData_RonSalesInvoiceLine_CarriesItsTaxAmount()
        {
            ExportMonth();
            XMLHeaderVM header = Header();
            Func<string, int, int> progress = (message, percent) => percent;

            new TipImporter().ImportData(header, progress);
            XDocument xml = XDocument.Load(Generator.Generate(header, progress, false));

            // The 19 in the sales export's INVOICE_TAX column must reach the line's TaxAmount.
            Assert.Equal(new[] { "19" }, At(xml, "SourceDocuments/SalesInvoices/Invoice/InvoiceLine/TaxInformation/TaxAmount/Amount"));
        }

        /// <summary>
        /// ImportData and Generate over the exports as they stand; no section may end in an exception.
        /// </summary>
        private XDocument ImportAndGenerate()
        {
            XMLHeaderVM header = Header();
            Func<string, int, int> progress = (message, percent) => percent;
            new TipImporter().ImportData(header, progress);
            XDocument xml = XDocument.Load(Generator.Generate(header, progress, false));
            // Only errors that carry an exception fail here; other errors are allowed. Selecting
            // the messages makes a failure show what went wrong.
            Assert.Empty(header.AllErrors.Where(e => e.Exception != null).Select(e => e.ErrorMessage));
            return xml;
        }

        [Fact]
        public void ImportData_VatNumbersShorterThanTheirCountryPrefix_AreTakenWhole()
        {
            DateTime paid = new DateTime(2024, 1, 25);
            // Adds three bank payments: one from C003, one to V002, and one from C003 with the
            // bare VAT number "7".
            ExportMonth(
                R("MANUAL_PAYMENTS", "Manual payments", "9", "1", paid, paid, "1", "2024", "010100001000", "Bank RON", 10, "Debit", "Incasare", "C003", "", "", ""),
                R("MANUAL_PAYMENTS", "Manual payments", "9", "2", paid, paid, "1", "2024", "010100001000", "Bank RON", -20, "Credit", "Plata", "", "V002", "", ""),
                R("MANUAL_PAYMENTS", "Manual payments", "9", "3", paid, paid, "1", "2024", "010100001000", "Bank RON", 30, "Debit", "Incasare", "C003", "", "7", ""));
            // Replaces the month's customers. C003's VAT number, "7", is shorter than a two-letter
            // country prefix.
            Export("Customers", ("Customers", new[] {
                CustomerColumns,
                R("130007001010", "C001", "Client Romania SRL", "RO18547290", "Bucuresti", "Romania", "RON", 0, 0),
                R("", "C003", "Client Mic", "7", "Iasi", "Romania", "RON", 0, 0) }));
            // V002's VAT number "8" is shorter than a two-letter prefix, like C003's.
            Export("Suppliers", ("Suppliers", new[] {
                SupplierColumns,
                R("401", "V001", "Furnizor SRL", "RO14399840", "Cluj", "Romania", 0, -200, 0, 0, -795),
                R("", "V002", "Furnizor Mic", "8", "Arad", "Romania", 0, 0, 0, 0, 0) }));
            // The purchase and the sales invoice also use one-digit VAT numbers, and C009 is not
            // in the customers export.
            ExportDocuments(R("", "V002", "FP002", 100), R("V002", "FP002", "8", "RO_STD", "628", "RON", 100, 19),
                R("INV002", "9", "RENTAL", "704", "", 50, 0, "RON"), R("INV002", "9", "C009", "Invoice"));

            XDocument xml = ImportAndGenerate();

            // In document order: the C001 payment, C003's 7, 0 for the supplier payment that has
            // no customer, and 7 again. Supplier IDs below mirror this, with 8 only on the V002
            // line.
            Assert.Equal(new[] { "18547290", "7", "0", "7" }, At(xml, "SourceDocuments/Payments/Payment/PaymentLine/CustomerID"));
            Assert.Equal(new[] { "0", "0", "8", "0" }, At(xml, "SourceDocuments/Payments/Payment/PaymentLine/SupplierID"));
            Assert.Equal(new[] { "FP002" }, At(xml, "SourceDocuments/PurchaseInvoices/Invoice/InvoiceNo"));
            Assert.Equal(new[] { "INV002" }, At(xml, "SourceDocuments/SalesInvoices/Invoice/InvoiceNo"));
        }

        [Fact]
        public void ImportData_NoCustomersSuppliersPurchaseLinesOrPayments_GivesTheOtherSections()
        {
            ExportMonth();
            // Header rows alone, so each of these exports has no data.
            Export("Customers", ("Customers", new[] { CustomerColumns }));
            Export("Suppliers", ("Suppliers", new[] { SupplierColumns }));
            Export("PurchaseLines", ("Lines", new[] { PurchaseLineColumns }));
            DateTime sale = new DateTime(2024, 1, 15);
            // Only the sale remains in the ledger, with no customer or vendor number, so no
            // payments are expected.
            Export("GLE", ("GLE", new[] {
                LedgerColumns,
                R("SALES_JOURNAL", "Sales", "8", "1", sale, sale, "1", "2024", "130007001010", "Customers", 119, "Debit", "INV001", "", "", "", ""),
                R("SALES_JOURNAL", "Sales", "8", "2", sale, sale, "1", "2024", "704", "Rental revenue", -119, "Credit", "INV001", "", "", "", "") }));

            XDocument xml = ImportAndGenerate();

            Assert.Equal(new[] { "5121010100001000", "401401", "44234423", "704704" }, At(xml, "MasterFiles/GeneralLedgerAccounts/Account/AccountID"));
            Assert.Empty(At(xml, "MasterFiles/Customers/Customer"));
            Assert.Empty(At(xml, "MasterFiles/Suppliers/Supplier"));
            Assert.Empty(At(xml, "SourceDocuments/Payments/Payment"));
            // The sales transaction still books on 4111C001, the code that the sales journal
            // export carries, even though the customers export is empty.
            Assert.Equal(new[] { "4111C001", "704704", "44234423" }, At(xml, "GeneralLedgerEntries/Journal/Transaction/TransactionLine/AccountID"));
        }

        [Fact]
        public void ImportData_InvoiceNumbersAndVatNumbersAsPlainNumbers_AreRead()
        {
            ExportMonth();
            // The VAT numbers are written as number cells, not text.
            Export("Customers", ("Customers", new[] {
                CustomerColumns,
                R("130007001010", "C001", "Client Romania SRL", 18547290, "Bucuresti", "Romania", "RON", 0, 0),
                R("", "C002", "Client Mic", 7, "Iasi", "Romania", "RON", 0, 0) }));
            // Invoice numbers 1001 and 1002 are number cells. 1002 belongs to C009, which is
            // missing from the customers export, and it has no invoice line.
            ExportDocuments(R("RO14399840", "V001", "FP001", 595), R("V001", "FP001", 14399840, "RO_STD", "628", "RON", 500, 95),
                R(1001, "RO18547290", "RENTAL", "704", "", 100, 19, "RON"), R(1001, 18547290, "C001", "Invoice"), R(1002, "RO99999999", "C009", "Invoice"));

            XDocument xml = ImportAndGenerate();

            Assert.Equal(new[] { "1001", "1002" }, At(xml, "SourceDocuments/SalesInvoices/Invoice/InvoiceNo"));
            // Invoice 1002's customer is unknown, so NESPECIFICAT is expected as its city.
            Assert.Equal(new[] { "Bucuresti", "NESPECIFICAT" }, At(xml, "SourceDocuments/SalesInvoices/Invoice/CustomerInfo/BillingAddress/City"));
            Assert.Equal(new[] { "100" }, At(xml, "SourceDocuments/SalesInvoices/Invoice/InvoiceLine/InvoiceLineAmount/Amount"));
            Assert.Equal(new[] { "301101" }, At(xml, "SourceDocuments/PurchaseInvoices/Invoice/InvoiceLine/TaxInformation/TaxCode"));
        }

        [Theory]
        [InlineData("10'A", "707", 19d, "L19")]
        [InlineData("100", "70'7", 19d, "L19")]
        [InlineData("100", "707", null, "L9")]
        public void GetMatchingJurnalRow_QuotesAndEmptyRates_StillMatch(string number, string account, double? vatRate, string expectedCode)
        {
            static DataTable Table(params string[] columns)
            {
                var table = new DataTable();
                // TVA_ART is typed double and every other column string, so an empty rate can be
                // stored as DBNull.
                table.Columns.AddRange(columns.Select(column => new DataColumn(column, column == "TVA_ART" ? typeof(double) : typeof(string))).ToArray());
                return table;
            }
            DataTable journal = Table("NR", "COD_FISC", "CONT", "COD", "TVA_ART");
            journal.Rows.Add("10'A", "RO22222222", "707", "L19", 19d);
            journal.Rows.Add("100", "RO22222222", "704", "L19", 19d);
            journal.Rows.Add("100", "RO33333333", "704", "L9", 9d);
            // A null rate selects the RO33333333 row, whose code is L9. Casting to object turns
            // the null double? into null, so DBNull.Value is stored instead.
            DataRow line = Table("NR_IESIRE", "COD_FISCAL", "CONT", "TVA_ART").Rows.Add(number, vatRate == null ? "RO33333333" : "RO22222222", account, (object)vatRate ?? DBNull.Value);

            DataRow match = new SalesInvoiceLine().GetMatchingJurnalRow(line, journal, JournalType.Iesiri);

            Assert.Equal(expectedCode, match["COD"]);
        }

        [Fact]
        public void AddTaxTableEntry_FromSeveralThreads_AddsEachEntryOnce()
        {
            // The tax table is static and shared across tests. Clearing it before the test and in
            // finally keeps other tests' entries out of the count and keeps this test's entries
            // out of theirs.
            TaxTable.ClearTaxTable();
            try
            {
                // 2000 adds over 40 distinct third values (i % 40), run in parallel, must leave
                // exactly 40 entries.
                Parallel.For(0, 2000, i => TaxTable.AddTaxTableEntry("300", "310309", "C" + i % 40));
                Assert.Equal(40, new TaxTable().FixData(Header(), null).Count);
            }
            finally
            {
                TaxTable.ClearTaxTable();
            }
        }

        [Fact]
        public void SelectionCriteria_UnderRomanianCulture_KeepsTheSlashes()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ro-RO");

            // The Romanian culture set above must not change the slashes. Dispose restores the
            // original culture afterwards.
            var criteria = new SelectionCriteriaStructure().MapData(Header(), null).Single();

            Assert.Equal(new[] { "01/01/2024", "31/01/2024" }, new[] { criteria.SelectionStartDate, criteria.SelectionEndDate });
        }

        [Fact]
        public void ImportData_MissingExport_NamesTheMissingFile()
        {
            // Only the customers export exists, so every other export is missing.
            ExportCustomers();
            XMLHeaderVM header = Header();

            new TipImporter().ImportData(header, (message, percent) => percent);

            // Exactly one GeneralLedgerAccounts error is expected. It must name the missing
            // balance export and not the customers export, which is present.
            string message = Assert.Single(header.AllErrors, e => e.ErrorMessage.StartsWith("GeneralLedgerAccounts")).ErrorMessage;
            Assert.Contains("AccountBalance.xlsx", message);
            Assert.DoesNotContain("Customers.xlsx", message);
        }
    }

    /// <summary>
    /// Not in the serial collection, because these tests only call Helper functions on their
    /// arguments.
    /// </summary>
    public class TipHelperTests
    {
        /// <summary>
        /// RO IDs lose their prefix. An ID whose first two characters match the country is returned
        /// unchanged. DE gets 01 plus the prefixed number, and a US number without a prefix gets
        /// 02US.
        /// </summary>
        [Theory]
        [InlineData("RO18547290", "RO", "18547290")]
        [InlineData("18547290", "18", "18547290")]
        [InlineData("DE123456789", "DE", "01DE123456789")]
        [InlineData("123456789", "US", "02US123456789")]
        public void EncodeCompanyID_ByPartnerCountry(string companyID, string country, string expected)
        {
            Assert.Equal(expected, Helper.EncodeCompanyID(companyID, country));
        }

        /// <summary>
        /// Checks the check digit. 18547290 passes and 18547291 fails, and a single digit such as
        /// "1" fails as well.
        /// </summary>
        [Theory]
        [InlineData("18547290", true)]
        [InlineData("RO14399840", true)]
        [InlineData("18547291", false)]
        [InlineData("RO12345678", false)]
        [InlineData("1", false)]
        public void IsValidCompanyCode_ChecksTheCuiCheckDigit(string code, bool expected)
        {
            Assert.Equal(expected, Helper.IsValidCompanyCode(code));
        }

        /// <summary>
        /// Maps export accounts to Romanian accounts: 010100001000 gives 5121, and 401 and 446.4
        /// stay as they are. An account with no mapping gives an empty string, whose type is
        /// expected to be Bifunctional.
        /// </summary>
        [Theory]
        [InlineData("010100001000", "5121", "Activ")]
        [InlineData("130007001040", "4111", "Activ")]
        [InlineData("401", "401", "Pasiv")]
        [InlineData("4424", "4424", "Activ")]
        [InlineData("446.4", "446.4", "Pasiv")]
        [InlineData("200001001000", "", "Bifunctional")]
        public void ConvertAccountToRomanianAccountType_AndItsType(string account, string romanian, string type)
        {
            Assert.Equal(romanian, Helper.ConvertAccountToRomanianAccountType(account));
            Assert.Equal(type, Helper.GetAccountType(romanian));
        }
    }
}

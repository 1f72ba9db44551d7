/*
 * Writes exports in the accounting program's column layout with Syncfusion XlsIO, runs
 * SagaImporter to turn them into intermediate spreadsheets, then runs the Generator and
 * PostProcess to produce the XML and inspects it by local element name. WriteExports gives a
 * consistent March 2024 data set, and most tests overwrite one or two exports after it to vary a
 * single input, since Export replaces a file of the same name. Other tests call the writers
 * directly: GeneralLedgerAccounts, TaxTable, a BaseWriter subclass and SalesInvoiceLine. The
 * thread culture is captured at construction and restored in Dispose, because some tests switch to
 * ro-RO and the Generator sets the culture itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.Infrastructure;
using SAF_T.SagaProvider;
using SAF_T.SagaProvider.Implementations;
using SAF_T.SagaProvider.Implementations.Base;
using Syncfusion.XlsIO;
using Xunit;

namespace SAF_T.Tests
{
    /// <summary>
    /// The Saga provider: exports written as the accounting program writes them, SagaImporter
    /// turning them into the intermediate spreadsheets, and the Generator reading those.
    /// Serial, because the writers keep static totals and the tax table, and the Generator sets
    /// the thread culture.
    /// </summary>
    [Collection("serial")]
    public class SagaTests : IDisposable
    {
        /// <summary>
        /// A GUID per instance keeps the exports, intermediate spreadsheets and XML of every test
        /// case apart.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "saga-" + Guid.NewGuid().ToString("N"));
        private readonly string _exports;
        private readonly string _output;
        /// <summary>
        /// xUnit builds a new instance for each test, so this holds the culture from before the
        /// test, not one set by an earlier test.
        /// </summary>
        private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;

        public SagaTests()
        {
            _exports = Directory.CreateDirectory(Path.Combine(_root, "exports")).FullName;
            _output = Directory.CreateDirectory(Path.Combine(_root, "output")).FullName;
        }

        public void Dispose()
        {
            // Restores the culture before deleting, so a test that switched to ro-RO leaves the
            // thread as it found it.
            Thread.CurrentThread.CurrentCulture = _culture;
            Directory.Delete(_root, true);
        }

        private XMLHeaderVM Header(string headerComment)
        {
            // The importer's output folder is also the Generator's input folder, so Generate reads
            // exactly what ImportData wrote. The reporting period is March 2024, which decides
            // what counts as acquired or moved within the period.
            return new XMLHeaderVM
            {
                PathToSagaClientDirectory = _exports,
                PathToExcelsExportedFromSaga = _output,
                PathToInputFiles = _output,
                PathWhereToSaveXMLFile = _root,
                ExcelType = ".xlsx",
                HeaderComment = headerComment,
                RegistrationNumber = "RO11111111",
                Name = "Firma Test SRL",
                Country = "RO",
                City = "Bucuresti",
                StreetName = "Str. Principala",
                StartDate = new DateTime(2024, 3, 1),
                EndDate = new DateTime(2024, 3, 31),
                TaxAccountingBasis = "A",
                DefaultCurrencyCode = "RON",
            };
        }

        /// <summary>
        /// One export file: a header row of the property names, then one row per object (text,
        /// number and date cells as the values' types).
        /// </summary>
        private void Export<T>(string name, params T[] rows)
        {
            using ExcelEngine engine = new ExcelEngine();
            // Export writes xlsx, matching the ".xlsx" ExcelType that the Header settings pass to
            // the importer.
            engine.Excel.DefaultVersion = ExcelVersion.Xlsx;
            IWorkbook workbook = engine.Excel.Workbooks.Create(1);
            // ImportData with its last argument true writes the property names as the header in
            // row 1 and the objects from row 2. With anonymous types, the property names become
            // the export's column names.
            workbook.Worksheets[0].ImportData(rows, 1, 1, true);
            using FileStream stream = File.Create(Path.Combine(_exports, name + ".xlsx"));
            workbook.SaveAs(stream);
        }

        private void WriteExports()
        {
            // Sale, purchase and payment all fall inside the March 2024 period of Header.
            DateTime sale = new DateTime(2024, 3, 5), purchase = new DateTime(2024, 3, 10), pay = new DateTime(2024, 3, 20);
            // One Romanian customer whose fiscal code has the RO prefix, and one German customer.
            // The expected IDs "22222222" and "01DE333333333" show the prefix being dropped for
            // the first, and "01" plus the country code being added for the second.
            Export("Clienti",
                new { COD = "C1", DENUMIRE = "Client Roman SRL", COD_FISCAL = "RO22222222", ANALITIC = "4111.C1", TARA = "RO", LOCALITATE = "Cluj", ADRESA = "Str. A 1" },
                new { COD = "C2", DENUMIRE = "Kunde GmbH", COD_FISCAL = "333333333", ANALITIC = "4111.C2", TARA = "DE", LOCALITATE = "Berlin", ADRESA = "Str. B 2" });
            Export("Furnizori", new { COD = "F1", DENUMIRE = "Furnizor SRL", COD_FISCAL = "44444444", ANALITIC = "401.F1", TARA = "RO", LOCALITATE = "Iasi", ADRESA = "Str. C 3" });
            // Partner balances for the analytic accounts that the customers and suppliers point to
            // through ANALITIC.
            Export("BalantaParteneri",
                new { CONT = "4111.C1", DENUMIRE = "Client Roman SRL", SOLD_IN_D = 100d, SOLD_IN_C = 0d, FIN_D = 790d, FIN_C = 0d },
                new { CONT = "4111.C2", DENUMIRE = "Kunde GmbH", SOLD_IN_D = 0d, SOLD_IN_C = 0d, FIN_D = 0d, FIN_C = 0d },
                new { CONT = "401.F1", DENUMIRE = "Furnizor SRL", SOLD_IN_D = 0d, SOLD_IN_C = 50d, FIN_D = 0d, FIN_C = 445d });
            // The expected AccountIDs are only 5121 and 4111, so the analytic partner rows 4111.C1
            // and 401.F1 must not become ledger accounts.
            Export("BalantaConturi",
                new { CONT = "5121", DENUMIRE = "Conturi la banci", TIP = "A", SOLD_IN_D = 1000d, SOLD_IN_C = 0d, FIN_D = 1500d, FIN_C = 0d },
                new { CONT = "4111", DENUMIRE = "Clienti", TIP = "A", SOLD_IN_D = 100d, SOLD_IN_C = 0d, FIN_D = 790d, FIN_C = 0d },
                new { CONT = "4111.C1", DENUMIRE = "Client Roman SRL", TIP = "A", SOLD_IN_D = 100d, SOLD_IN_C = 0d, FIN_D = 790d, FIN_C = 0d },
                new { CONT = "401.F1", DENUMIRE = "Furnizor SRL", TIP = "P", SOLD_IN_D = 0d, SOLD_IN_C = 50d, FIN_D = 0d, FIN_C = 445d });
            // Six journal lines, expected to become six transactions: the sale and its VAT, the
            // purchase and its VAT, a bank receipt and a cash payment. CATEGORIE is typed as a
            // null string so the column exists but stays empty.
            var journal = new[]
            {
                new { ID_NOTA = 1d, NDP = "100", DATA = sale, FEL_D = "Iesiri", CONT_D = "4111.C1", CONT_C = "707", ID_CONT_D = "4111.C1", ID_CONT_C = "707", SUMA = 1000d, EXPLICATIE = "Factura 100", CATEGORIE = (string)null },
                new { ID_NOTA = 1d, NDP = "100", DATA = sale, FEL_D = "Iesiri", CONT_D = "4111.C1", CONT_C = "4427", ID_CONT_D = "4111.C1", ID_CONT_C = "4427", SUMA = 190d, EXPLICATIE = "TVA factura 100", CATEGORIE = (string)null },
                new { ID_NOTA = 2d, NDP = "200", DATA = purchase, FEL_D = "Intrari", CONT_D = "371", CONT_C = "401.F1", ID_CONT_D = "371", ID_CONT_C = "401.F1", SUMA = 500d, EXPLICATIE = "Factura 200", CATEGORIE = (string)null },
                new { ID_NOTA = 2d, NDP = "200", DATA = purchase, FEL_D = "Intrari", CONT_D = "4426", CONT_C = "401.F1", ID_CONT_D = "4426", ID_CONT_C = "401.F1", SUMA = 95d, EXPLICATIE = "TVA factura 200", CATEGORIE = (string)null },
                new { ID_NOTA = 3d, NDP = "300", DATA = pay, FEL_D = "Banca", CONT_D = "5121", CONT_C = "4111.C1", ID_CONT_D = "5121", ID_CONT_C = "4111.C1", SUMA = 500d, EXPLICATIE = "Incasare 100", CATEGORIE = (string)null },
                new { ID_NOTA = 4d, NDP = "400", DATA = pay, FEL_D = "Casa", CONT_D = "401.F1", CONT_C = "5311", ID_CONT_D = "401.F1", ID_CONT_C = "5311", SUMA = 200d, EXPLICATIE = "Plata 200", CATEGORIE = (string)null },
            };
            // The same lines serve as both the cumulative and the detailed journal export.
            Export("RegistruJurnalCumulat", journal);
            Export("RegistruJurnal", journal);
            // Sale line for P1: 10 units at 100 give 1000, plus 190 of VAT at 19%.
            Export("SituatieVanzari", new { ID_IESIRE = 1d, NR_IESIRE = "100", DATA = sale, DENUMIRE = "Produs A", COD_FISCAL = "RO22222222", TARA = "RO", CONT = "707", CATEGORIE = (string)null, COD_ART = "P1", UM = "BUC", CANTITATE = 10d, PRET = 100d, VALOARE = 1000d, TVA = 190d, TVA_ART = 19d, TIP = (string)null, TEXT_SUPL = (string)null });
            // The journal code "L19" is expected to become tax code 310309, as
            // TaxCodes_ComeFromTheMappers also checks.
            Export("JurnalDeVanzari", new { NR = "100", DATA = sale, DENUMIRE = "Client Roman SRL", COD_FISC = "RO22222222", CONT = "707", TVA_ART = 19d, COD = "L19" });
            Export("Iesiri", new { ID_IESIRE = 1d, NR_IESIRE = "100", DATA = sale, DENUMIRE = "Client Roman SRL", CONT_CLI = "4111.C1", TIP = (string)null, TOTAL = 1190d });
            var purchaseLine = new { ID_INTRARE = 2d, NR = "200", DATA = purchase, DENUMIRE = "Produs B", COD_FISCAL = "44444444", TARA = "RO", CONT = "371", CATEGORIE = (string)null, COD_ART = "P2", UM = "KG", CANTITATE = 50d, PRET = 10d, VALOARE = 500d, TVA = 95d, TVA_ART = 19d, TIP = (string)null, TEXT_SUPL = (string)null };
            Export("SituatieAprovizionari", purchaseLine);
            // A copy of the purchase line with document number 150, used as the previous period's
            // supplies.
            Export("SituatieAprovizionariPrecedenta", purchaseLine with { NR = "150" });
            Export("JurnalDeCumparari", new { NR = "200", DATA = purchase, DENUMIRE = "Furnizor SRL", COD_FISC = "44444444", CONT = "371", TVA_ART = 19d, COD = "A19", TVAI = "0" });
            Export("Intrari", new { ID_INTRARE = 2d, NR_INTRARE = "200", DATA = purchase, DENUMIRE = "Furnizor SRL", CONT_FUR = "401.F1", TIP = (string)null, TOTAL = 595d, TVAI = "0" });
            Export("Articole",
                new { COD = "P1", DENUMIRE = "Produs A", COD_FE = "84713000", UM = "BUC", STOC = 5d },
                new { COD = "P2", DENUMIRE = "Produs B", COD_FE = "39269097", UM = "KG", STOC = 20d });
            // Only P2 has a stock row, so it is the only PhysicalStockEntry expected for "C".
            Export("SituatieStocuri", new { COD_ART = "P2", DENUMIRE = "Produs B", UM = "KG", CONT = "371", DEN_GEST = "Magazie", PRET_MEDIU = 10d, CANT_INIT = 0d, VAL_INIT = 0d, CANT_FIN = 50d, VALOARE = 500d });
            // One owner with a Romanian personal code and one foreign owner. The expected OwnerIDs
            // are the code as given and "01DE999888".
            Export("Actionari",
                new { NUME = "Popescu", PRENUME = "Ion", CNP = "1800101123456", TARA_DOM = "Romania", LOCALITATE = "Bucuresti", ADRESA = "Str. D 4", CONT = "456.1" },
                new { NUME = "Muller", PRENUME = "Hans", CNP = "999888", TARA_DOM = "Germania", LOCALITATE = "Berlin", ADRESA = "Str. E 5", CONT = "456.2" });
            // INV1 was acquired in June 2023, before the period, so it is a register asset but not
            // a transaction of the year.
            var asset = new { NRINV = "INV1", DENUMIRE = "Laptop", CONT = "2131", CONT_AM = "2813", DATA = new DateTime(2023, 6, 1), DATA_IES = (DateTime?)null, VAL = 5000d, VALRAM = 4000d, DURATA_N = 36d, Modernizari = 0d, NR = "50", FURNIZOR = "Furnizor SRL", COD_FISCAL = "44444444" };
            Export("RegistruImobilizariInceput", asset);
            // The final register lowers INV1's remaining value and adds INV2, bought on the
            // purchase date under the purchase's document number 200. Only INV2 is expected as an
            // AssetTransaction.
            Export("RegistruImobilizariFinal", asset with { VALRAM = 3500d }, asset with { NRINV = "INV2", DENUMIRE = "Imprimanta", DATA = purchase, VAL = 500d, VALRAM = 500d, NR = "200" });
            var movement = new { ID = 1d, DATA = pay, COD = "P2", UM = "KG", CANTITATE = 1d, NR = "1", COD_ART = "P2" };
            // Consumption and production rows drop COD_ART, while the transfer rows keep it and
            // use ID 9.
            Export("SituatieConsumuri", movement with { COD_ART = (string)null });
            Export("SituatieProductie", movement with { COD_ART = (string)null });
            Export("Transferuri", movement with { ID = 9d });
            Export("TransferuriDetalii", movement with { ID = 9d });
        }

        /// <summary>
        /// Runs the whole chain on the current exports, so each call imports again and sees any
        /// export a test has overwritten.
        /// </summary>
        private XDocument Generate(string headerComment)
        {
            XMLHeaderVM header = Header(headerComment);
            new SagaImporter().ImportData(header, (message, progress) => progress);
            string xml = Generator.Generate(header, (message, progress) => progress, false);
            // A null path fails the test, and the message lists every collected error to show why
            // generation stopped.
            Assert.True(xml != null, string.Join(Environment.NewLine, header.AllErrors.Select(e => e.ErrorMessage)));
            // PostProcess rewrites the file in place, and the test then loads that rewritten file.
            Generator.PostProcess(header, (message, progress) => progress, xml);
            return XDocument.Load(xml);
        }

        /// <summary>
        /// Matches on local names, so the namespace does not matter. Each matching element yields
        /// the value of its first descendant with the child name, or null when it has none, and
        /// that null still counts in the equality checks.
        /// </summary>
        private static IEnumerable<string> Values(XContainer doc, string element, string child)
        {
            return doc.Descendants().Where(e => e.Name.LocalName == element)
                      .Select(e => e.Descendants().FirstOrDefault(c => c.Name.LocalName == child)?.Value);
        }

        [Fact]
        public void SagaExports_GiveSpreadsheetsThatTheGeneratorTurnsIntoD406()
        {
            WriteExports();

            // The same exports produce the monthly, annual and on-request files one after another.
            // Each Generate imports again, which resets what the importer writes.
            XDocument monthly = Generate("L");
            // Compares in document order, so the customers must be written in export order.
            Assert.Equal(new[] { "22222222", "01DE333333333" }, Values(monthly, "Customer", "CustomerID"));
            Assert.Equal(new[] { "44444444" }, Values(monthly, "Supplier", "SupplierID"));
            Assert.Equal(new[] { "5121", "4111" }, Values(monthly, "Account", "AccountID"));
            Assert.Equal(6, Values(monthly, "Transaction", "TransactionID").Count());
            Assert.Contains("310309", Values(monthly, "TransactionLine", "TaxCode"));
            // Single fails if the sales section has anything but one invoice.
            XElement salesInvoice = monthly.Descendants().Single(e => e.Name.LocalName == "SalesInvoices").Descendants().Single(e => e.Name.LocalName == "Invoice");
            Assert.Equal(new[] { "P1" }, Values(salesInvoice, "InvoiceLine", "ProductCode"));
            XElement purchaseInvoice = monthly.Descendants().Single(e => e.Name.LocalName == "PurchaseInvoices").Descendants().Single(e => e.Name.LocalName == "Invoice");
            Assert.Equal(new[] { "P2" }, Values(purchaseInvoice, "InvoiceLine", "ProductCode"));
            Assert.Equal(2, monthly.Descendants().Count(e => e.Name.LocalName == "PaymentLine"));
            Assert.Equal(new[] { "P1", "P2" }, Values(monthly, "Product", "ProductCode"));
            // The tax table must contain 301301 among its codes.
            Assert.Contains("301301", Values(monthly, "TaxCodeDetails", "TaxCode"));

            // The annual file lists both register assets, but only the one acquired in the period
            // as a transaction.
            XDocument annual = Generate("A");
            Assert.Equal(new[] { "INV1", "INV2" }, Values(annual, "Asset", "AssetID"));
            Assert.Equal(new[] { "INV2" }, Values(annual, "AssetTransaction", "AssetID"));

            XDocument onRequest = Generate("C");
            Assert.Equal(new[] { "P2" }, Values(onRequest, "PhysicalStockEntry", "ProductCode"));
            Assert.Equal(new[] { "1800101123456", "01DE999888" }, Values(onRequest, "Owner", "OwnerID"));
            // Three stock movements are expected for "C" from the consumption, production and
            // transfer exports.
            Assert.Equal(3, onRequest.Descendants().Count(e => e.Name.LocalName == "StockMovement"));
        }

        /// <summary>
        /// A production row whose journal note debits a stock account: a production movement
        /// (subtype 20) of 40 beside the exports' purchase of 50, sale of 10 and transfer of 1.
        /// </summary>
        private void ExportProduction()
        {
            // Replaces the detailed journal with a single note, while the cumulative journal from
            // WriteExports stays.
            DateTime produced = new DateTime(2024, 3, 25);
            Export("RegistruJurnal", new { ID_NOTA = 5d, NDP = "500", DATA = produced, CONT_D = "345", CONT_C = "711", EXPLICATIE = "Productie P2" });
            Export("SituatieProductie", new { DATA = produced, UM = "KG", CANTITATE = 40d, NR = "500", COD_ART = "P2" });
        }

        [Fact]
        public void MovementOfGoods_UnderTheRomanianCulture_KeepsTheProductionMovement()
        {
            WriteExports();
            ExportProduction();
            // Under ro-RO, numbers are formatted with a decimal comma. The production movement
            // must still be found and written.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ro-RO");

            XDocument onRequest = Generate("C");

            // The four MovementType values in the order the movements are written, with the
            // production one among them.
            Assert.Equal(new[] { "10", "30", "20", "80" }, Values(onRequest, "StockMovement", "MovementType"));
        }

        [Fact]
        public void MovementOfGoods_ReceivedCountsPurchasesAndProduction_IssuedCountsSales()
        {
            WriteExports();
            ExportProduction();

            XDocument onRequest = Generate("C");

            // Purchases of 50 plus production of 40 give 90, and the sale gives 10. Each expected
            // total is one above that.
            Assert.Equal(new[] { "91" }, Values(onRequest, "MovementOfGoods", "TotalQuantityReceived"));
            Assert.Equal(new[] { "11" }, Values(onRequest, "MovementOfGoods", "TotalQuantityIssued"));
        }

        [Fact]
        public void AssetsAcquiredInTheYear_AreTransactionsAndAdditionsDepreciatedFromTheirValue()
        {
            WriteExports();
            // Asset acquired on the purchase date with VAL 500 and VALRAM 450.
            var asset = new { NRINV = "INV2", DENUMIRE = "Imprimanta", CONT = "2131", CONT_AM = "2813", DATA = new DateTime(2024, 3, 10), DATA_IES = (DateTime?)null, VAL = 500d, VALRAM = 450d, DURATA_N = 36d, Modernizari = 0d, NR = "200", FURNIZOR = "Furnizor SRL", COD_FISCAL = "44444444" };
            // INV3 copies INV2 but was acquired in May 2024, outside the March period yet within
            // the year. Both are expected as transactions.
            Export("RegistruImobilizariFinal", asset, asset with { NRINV = "INV3", DENUMIRE = "Server", DATA = new DateTime(2024, 5, 2), NR = "210" });

            XDocument annual = Generate("A");

            Assert.Equal(new[] { "INV2", "INV3" }, Values(annual, "AssetTransaction", "AssetID"));
            // Each addition equals the asset's VAL of 500.
            Assert.Equal(new[] { "500", "500" }, Values(annual, "Valuation", "AssetAddition"));
            // Depreciation for the period is VAL minus VALRAM: 500 - 450 = 50 for both assets.
            Assert.Equal(new[] { "50", "50" }, Values(annual, "Valuation", "DepreciationForPeriod"));
        }

        [Fact]
        public void AssetTransactions_UnderTheRomanianCulture_FindTheJournalEntryOfAFractionalSupply()
        {
            WriteExports();
            DateTime purchase = new DateTime(2024, 3, 10);
            // A supply value with a fraction, 500.5, which under ro-RO is written with a decimal
            // comma.
            Export("SituatieAprovizionari", new { NR = "200", DATA = purchase, VALOARE = 500.5d });
            // The matching journal note debits the asset account 2131 with the same 500.5. The
            // expected ID "2-200-2131-404.F1-" shows it was found.
            Export("RegistruJurnal", new { ID_NOTA = 2d, NDP = "200", DATA = purchase, CONT_D = "2131", CONT_C = "404.F1", SUMA = 500.5d, CATEGORIE = (string)null });
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ro-RO");

            XDocument annual = Generate("A");

            Assert.Equal(new[] { "2-200-2131-404.F1-" }, Values(annual, "AssetTransaction", "TransactionID"));
        }

        [Fact]
        public void GeneralLedgerEntries_WithNumericDocumentNumbers_AreWritten()
        {
            WriteExports();
            // NDP is written as a number cell instead of text. The expected ID still carries "300"
            // as the document number.
            Export("RegistruJurnalCumulat", new { ID_NOTA = 3d, NDP = 300d, DATA = new DateTime(2024, 3, 20), FEL_D = "Banca", CONT_D = "5121", CONT_C = "4111.C1", SUMA = 500d, EXPLICATIE = "Incasare 100", CATEGORIE = (string)null });

            XDocument monthly = Generate("L");

            Assert.Equal(new[] { "3-300-5121-4111.C1-" }, Values(monthly, "Transaction", "TransactionID"));
        }

        [Fact]
        public void GeneralLedgerEntries_WithNoEntries_TotalZero()
        {
            WriteExports();
            // One row with every cell empty stands for a journal without entries. TotalDebit must
            // still be written as 0.
            Export("RegistruJurnalCumulat", new { ID_NOTA = (double?)null, NDP = (string)null, DATA = (DateTime?)null, FEL_D = (string)null, CONT_D = (string)null, CONT_C = (string)null, SUMA = (double?)null, EXPLICATIE = (string)null, CATEGORIE = (string)null });

            XDocument monthly = Generate("L");

            Assert.Equal(new[] { "0" }, Values(monthly, "GeneralLedgerEntries", "TotalDebit"));
        }

        [Fact]
        public void InvoiceLines_WithoutAUnitPrice_AreStillWritten()
        {
            WriteExports();
            DateTime sale = new DateTime(2024, 3, 5), purchase = new DateTime(2024, 3, 10);
            // PRET is an empty cell on both the sale and the purchase line, and each line must
            // still appear.
            Export("SituatieVanzari", new { ID_IESIRE = 1d, NR_IESIRE = "100", DATA = sale, DENUMIRE = "Produs A", COD_FISCAL = "RO22222222", TARA = "RO", CONT = "707", CATEGORIE = (string)null, COD_ART = "P1", UM = "BUC", CANTITATE = 10d, PRET = (double?)null, VALOARE = 1000d, TVA = 190d, TVA_ART = 19d, TIP = (string)null, TEXT_SUPL = (string)null });
            Export("SituatieAprovizionari", new { ID_INTRARE = 2d, NR = "200", DATA = purchase, DENUMIRE = "Produs B", COD_FISCAL = "44444444", TARA = "RO", CONT = "371", CATEGORIE = (string)null, COD_ART = "P2", UM = "KG", CANTITATE = 50d, PRET = (double?)null, VALOARE = 500d, TVA = 95d, TVA_ART = 19d, TIP = (string)null, TEXT_SUPL = (string)null });

            XDocument monthly = Generate("L");

            Assert.Equal(new[] { "P1", "P2" }, Values(monthly, "InvoiceLine", "ProductCode"));
        }

        [Fact]
        public void TaxTable_KeepsTheTaxTypeOfAPurchaseLineWithoutASagaCode()
        {
            WriteExports();
            // The purchase journal entry now has document number 201, so the purchase line
            // numbered 200 has no matching journal code.
            Export("JurnalDeCumparari", new { NR = "201", DATA = new DateTime(2024, 3, 10), DENUMIRE = "Furnizor SRL", COD_FISC = "44444444", CONT = "371", TVA_ART = 19d, COD = "A19", TVAI = "0" });
            // A purchase line with TIP "N" and no VAT.
            Export("SituatieAprovizionari", new { ID_INTRARE = 2d, NR = "200", DATA = new DateTime(2024, 3, 10), DENUMIRE = "Produs B", COD_FISCAL = "44444444", TARA = "RO", CONT = "371", CATEGORIE = (string)null, COD_ART = "P2", UM = "KG", CANTITATE = 50d, PRET = 10d, VALOARE = 500d, TVA = 0d, TVA_ART = 0d, TIP = "N", TEXT_SUPL = (string)null });

            XDocument monthly = Generate("L");

            // Picks the one tax table entry whose TaxType is 300.
            XElement vat = monthly.Descendants().Where(e => e.Name.LocalName == "TaxTableEntry").Single(e => e.Elements().Any(c => c.Name.LocalName == "TaxType" && c.Value == "300"));
            // The entry must keep its tax type without gaining a "000000" code for the unmatched
            // line.
            Assert.DoesNotContain("000000", Values(vat, "TaxCodeDetails", "TaxCode"));
        }

        [Fact]
        public void TaxTable_EntriesAddedAtOnceFromSeveralThreads_AreKeptOnce()
        {
            // Twenty rounds make a race in the static table more likely to show.
            for (int round = 0; round < 20; round++)
            {
                // The table is static and shared, so it is cleared before each round and again
                // before the assert, where a failure would otherwise leave entries behind for
                // other tests.
                TaxTable.ClearTaxTable();
                // The barrier releases all eight threads together, so their AddTaxTableEntry calls
                // overlap.
                using var start = new Barrier(8);
                var threads = Enumerable.Range(0, 8).Select(_ => new Thread(() => { start.SignalAndWait(); TaxTable.AddTaxTableEntry("300", "310309"); })).ToList();

                threads.ForEach(thread => thread.Start());
                threads.ForEach(thread => thread.Join());

                // With an empty flat list, FixData returns only what the static table holds. Eight
                // adds of the same type and code must give one entry.
                var entries = new TaxTable().FixData(Header("L"), new List<FlatTaxTable>());
                TaxTable.ClearTaxTable();
                Assert.Single(entries);
            }
        }

        [Fact]
        public void OnRequest_EmptyCountryAndPriceCells_KeepTheOwnerAndTheStockEntry()
        {
            WriteExports();
            // An owner with an empty country cell must still be written.
            Export("Actionari", new { NUME = "Popescu", PRENUME = "Ion", CNP = "1800101123456", TARA_DOM = (string)null, LOCALITATE = "Bucuresti", ADRESA = "Str. D 4", CONT = "456.1" });
            // A stock row with an empty average price must still produce its entry.
            Export("SituatieStocuri", new { COD_ART = "P2", DENUMIRE = "Produs B", UM = "KG", CONT = "371", DEN_GEST = "Magazie", PRET_MEDIU = (double?)null, CANT_INIT = 0d, VAL_INIT = 0d, CANT_FIN = 50d, VALOARE = 500d });

            XDocument onRequest = Generate("C");

            Assert.Equal(new[] { "1800101123456" }, Values(onRequest, "Owner", "OwnerID"));
            Assert.Equal(new[] { "P2" }, Values(onRequest, "PhysicalStockEntry", "ProductCode"));
        }

        [Fact]
        public void CustomConverter_FilledClientList_IsNotCarriedIntoTheNextImport()
        {
            // A customer without a fiscal code, imported under a changed registration number.
            Export("Clienti", new { COD = "C1", DENUMIRE = "Client", COD_FISCAL = (string)null, ANALITIC = "4111.C1", TARA = "RO", LOCALITATE = "Cluj", ADRESA = "-" });
            XMLHeaderVM header = Header("L");
            header.RegistrationNumber = "RO12345678";
            new SagaImporter().ImportData(header, (message, progress) => progress);
            // The second import runs without a Clienti export, so no client list from the first
            // import should reach it.
            File.Delete(Path.Combine(_exports, "Clienti.xlsx"));

            new SagaImporter().ImportData(header, (message, progress) => progress);

            Assert.False(File.Exists(Path.Combine(_exports, "Clienti.xlsx")));
            // No error may mention A_CustomConverter after the second import.
            Assert.DoesNotContain(header.AllErrors, e => e.ErrorMessage.Contains("A_CustomConverter"));
        }

        [Fact]
        public void MissingExport_IsNamedAndTheOtherSectionsAreStillWritten()
        {
            // Only the client export exists, so every other export is missing.
            Export("Clienti", new { COD = "C1", DENUMIRE = "Client", COD_FISCAL = "RO22222222", ANALITIC = "4111.C1", TARA = "RO", LOCALITATE = "Cluj", ADRESA = "-" });
            XMLHeaderVM header = Header("L");

            new SagaImporter().ImportData(header, (message, progress) => progress);

            // The missing partner balance export is reported for the Customers section, by file
            // name.
            Assert.Contains(header.AllErrors, e => e.ErrorMessage.Contains("Customers") && e.ErrorMessage.Contains("BalantaParteneri.xlsx"));
            // Clienti.xlsx was present, so no message names it.
            Assert.DoesNotContain(header.AllErrors, e => e.ErrorMessage.Contains("Clienti.xlsx"));
            using ExcelEngine engine = new ExcelEngine();
            using FileStream stream = File.OpenRead(Path.Combine(_output, "CompanyHeaderStructure.xlsx"));
            // The company header spreadsheet is still written even though most exports are
            // missing.
            IWorksheet sheet = engine.Excel.Workbooks.Open(stream).Worksheets[0];
            // XlsIO indexes rows and columns from 1. The company name sits in row 2, column 2, and
            // the EOL-EOF terminator opens row 3.
            Assert.Equal("Firma Test SRL", sheet[2, 2].Value);
            Assert.Equal("EOL-EOF", sheet[3, 1].Value);
        }

        /// <summary>
        /// Each case lists opening debit, opening credit, closing debit and closing credit after
        /// FixData, with "-" for null. For "A" with all zeros, only the debit sides stay, as 0. For
        /// "B" with an opening debit of 5 and a zero close, the opening keeps both sides, but the
        /// closing keeps only debit 0.
        /// </summary>
        [Theory]
        [InlineData("A", 0, 0, 0, 0, "D:0|C:-|D:0|C:-")]
        [InlineData("A", 0, 0, 10, 0, "D:0|C:-|D:10|C:0")]
        [InlineData("P", 0, 0, 0, 10, "D:-|C:0|D:0|C:10")]
        [InlineData("B", 0, 0, 10, 0, "D:0|C:-|D:10|C:0")]
        [InlineData("B", 5, 0, 0, 0, "D:5|C:0|D:0|C:-")]
        public void GeneralLedgerAccounts_KeepTheBalanceSideOfTheAccountType(string type, double openD, double openC, double closeD, double closeC, string expected)
        {
            // The space in "5121 .01" must be removed, giving AccountID "5121.01".
            var account = new FlatGeneralLedgerAccount { AccountID = "5121 .01", AccountType = type, OpeningDebitBalance = openD, OpeningCreditBalance = openC, ClosingDebitBalance = closeD, ClosingCreditBalance = closeC };
            var customerAnalytic = new FlatGeneralLedgerAccount { AccountID = "4111.C1", AccountType = "A" };
            // These partner analytic accounts must be dropped, leaving only the one tested
            // account.
            var supplierAnalytic = new FlatGeneralLedgerAccount { AccountID = "401.F1", AccountType = "P" };

            // The assertions read the balances from the same objects afterwards, so FixData's
            // changes to them are what is being checked.
            var fixedAccounts = new GeneralLedgerAccounts().FixData(Header("L"), new List<FlatGeneralLedgerAccount> { account, customerAnalytic, supplierAnalytic });

            Assert.Equal(new[] { "5121.01" }, fixedAccounts.Select(a => a.AccountID));
            static string Side(string side, double? value) => side + ":" + (value?.ToString() ?? "-");
            Assert.Equal(expected, string.Join("|", Side("D", account.OpeningDebitBalance), Side("C", account.OpeningCreditBalance), Side("D", account.ClosingDebitBalance), Side("C", account.ClosingCreditBalance)));
        }

        /// <summary>
        /// Subclass that makes the protected tax code helpers of BaseWriter callable from the test.
        /// </summary>
        private class TaxCodes : BaseWriter<FlatModel>
        {
            public string Sales(string code) => ComputeSalesTaxCode(code);

            public string Purchase(string code, bool cashAccountingVAT) => ComputePurchaseTaxCode(code, cashAccountingVAT);
        }

        [Fact]
        public void TaxCodes_ComeFromTheMappers_AndCashAccountingVATHasItsOwnCodes()
        {
            var taxCodes = new TaxCodes();

            // Sales code L19 maps to 310309. Purchase A9 gives 301302, or 351302 with
            // cash-accounting VAT, and an unknown code gives "".
            Assert.Equal("310309", taxCodes.Sales("L19"));
            Assert.Equal("301302", taxCodes.Purchase("A9", false));
            Assert.Equal("351302", taxCodes.Purchase("A9", true));
            Assert.Equal("", taxCodes.Sales("X"));
        }

        [Theory]
        [InlineData("707", "RO22222222", 19d, "L19")]
        [InlineData("709", "RO22222222", 9d, "L9")]
        [InlineData("707", "RO99999999", 19d, "L19")]
        public void GetMatchingJurnalRow_FallsBackToLooserFilters(string account, string fiscalCode, double vatRate, string expectedCode)
        {
            // Journal rows: 100/707 at 19% coded L19, 100/704 at 9% coded L9, and 101/707 at 19%
            // coded L5.
            var journal = new DataTable();
            foreach (string column in new[] { "NR", "COD_FISC", "CONT", "COD" })
            {
                journal.Columns.Add(column, typeof(string));
            }
            journal.Columns.Add("TVA_ART", typeof(double));
            journal.Rows.Add("100", "RO22222222", "707", "L19", 19d);
            journal.Rows.Add("100", "RO22222222", "704", "L9", 9d);
            journal.Rows.Add("101", "RO22222222", "707", "L5", 19d);
            var sales = new DataTable();
            foreach (string column in new[] { "NR_IESIRE", "COD_FISCAL", "CONT" })
            {
                sales.Columns.Add(column, typeof(string));
            }
            sales.Columns.Add("TVA_ART", typeof(double));
            // The sale line to match, taken from the theory's account, fiscal code and VAT rate.
            DataRow line = sales.Rows.Add("100", fiscalCode, account, vatRate);

            // Exact match for 707 gives L19. For 709 at 9%, no row has the account, so the row
            // with the same number, fiscal code and rate, L9, is chosen. For an unknown fiscal
            // code, row 100/707 gives L19, and never the L5 row, whose number differs.
            DataRow match = new SalesInvoiceLine().GetMatchingJurnalRow(line, journal, JournalType.Iesiri);

            Assert.Equal(expectedCode, match["COD"]);
        }
    }
}

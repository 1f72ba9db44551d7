/*
 * Builds a throwaway folder of intermediate spreadsheets with the InfrastructureTestSheets
 * helpers, runs Generator.Generate and then Generator.PostProcess on it through Run, and checks
 * the XML that results. AssertHolds walks namespace-qualified element paths from the document
 * root, and Messages reads errors and information messages back from the view model's AllErrors.
 * Some tests skip generation and write XML by hand, so that PostProcess or Validator.Validate can
 * be tested on their own. Each test instance gets its own temporary folder, with output as its
 * "out" subfolder, and Dispose deletes both.
 */
using SAF_T.Core;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.Infrastructure;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Xunit;
using static SAF_T.Tests.InfrastructureTestSheets;

namespace SAF_T.Tests
{
    /// <summary>
    /// Generate and PostProcess over a folder of intermediate spreadsheets, as CreateXML runs them
    /// behind the licence check, then Validate. Generate sets the thread culture and the static
    /// invalid-value queues, so the class runs in the serial collection.
    /// </summary>
    [Collection("serial")]
    public class InfrastructureTests : IDisposable
    {
        /// <summary>
        /// The declaration's namespace in XName brace form, so Ns + "Account" builds a qualified
        /// name. The documents here use this as their default namespace, so a bare local name would
        /// match nothing.
        /// </summary>
        const string Ns = "{mfp:anaf:dgti:d406:declaratie:v1}";
        /// <summary>
        /// xUnit creates a new instance for every test case, so the GUID gives each case its own
        /// input folder, and repeated runs never see files left by earlier ones.
        /// </summary>
        readonly string input = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "saft-infrastructure-" + Guid.NewGuid().ToString("N"))).FullName;
        readonly string output;

        /// <summary>
        /// Output is nested inside input, so the single recursive delete in Dispose removes the
        /// generated XML too.
        /// </summary>
        public InfrastructureTests() => output = Directory.CreateDirectory(Path.Combine(input, "out")).FullName;

        public void Dispose() => Directory.Delete(input, true);

        /// <summary>
        /// Both paths point at this instance's folders. Only the PostProcess test turns ShrinkXML
        /// on.
        /// </summary>
        XMLHeaderVM Settings(bool shrink = false) => new XMLHeaderVM(false) { PathToInputFiles = input, PathWhereToSaveXMLFile = output, ExcelType = ".xlsx", ShrinkXML = shrink };

        /// <summary>
        /// Progress callbacks that return 0 ignore progress. PostProcess works on the path that
        /// Generate returns, so the two calls must run in this order.
        /// </summary>
        static string Run(XMLHeaderVM vm)
        {
            // Generate sets the thread culture, so the culture is saved here and restored in
            // finally, even when a call throws, so that it does not leak into later tests on the
            // same thread.
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                string file = Generator.Generate(vm, (m, p) => 0, true);
                Generator.PostProcess(vm, (m, p) => 0, file);
                return file;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Returns only the message texts of one ErrorType, in the order AllErrors holds them.
        /// </summary>
        static string[] Messages(XMLHeaderVM vm, ErrorType type) => vm.AllErrors.Where(e => e.ErrorType == type).Select(e => e.ErrorMessage).ToArray();

        /// <summary>
        /// "A/B=value": some element at that path under AuditFile has that text (its descendants'
        /// text in order; "" for an empty section). "A/B#n": exactly n elements at that path.
        /// </summary>
        static void AssertHolds(XDocument doc, string expectation)
        {
            // An expectation is in count mode whenever it contains '#' anywhere, so a "path=value"
            // whose value contains '#' would be read as a count.
            bool isCount = expectation.Contains('#');
            // Splitting into at most 2 parts lets the expected value itself contain '=' or '#'
            // after the first separator.
            string[] parts = expectation.Split(isCount ? '#' : '=', 2);
            // Starts from the root and steps only through direct children, one level per name. For
            // example, "Header/Company/Address/City" goes root → Header → Company → Address →
            // City, so a path that skips a level finds nothing.
            var elements = parts[0].Split('/').Aggregate(new[] { doc.Root }.AsEnumerable(), (current, name) => current.Elements(Ns + name)).ToList();
            // A missing section gives an empty list, so "#0" passes while "A=" fails. "A=" needs
            // the element to be present, with no text in any descendant.
            if (isCount)
                Assert.True(elements.Count == int.Parse(parts[1]), $"{expectation}: {elements.Count} found");
            else
                Assert.True(elements.Any(e => e.Value == parts[1]), $"{expectation}: found [{string.Join(", ", elements.Select(e => e.Value))}]");
        }

        /// <summary>
        /// Each header comment selects a different set of sections. Expectations ending in "="
        /// check that a section absent from that kind of file is still written as an empty
        /// container, for example Owners for "L" but GeneralLedgerAccounts for "C".
        /// </summary>
        [Theory]
        [InlineData("L",
            "Header/Company/Address/City=Bucuresti", "Header/SelectionCriteria/SelectionStartDate=2023-01-01", "Header/SelectionCriteria/OtherCriteria=Lunar",
            "MasterFiles/GeneralLedgerAccounts/Account/OpeningDebitBalance=100", "MasterFiles/GeneralLedgerAccounts/Account/OpeningCreditBalance=200",
            "MasterFiles/Customers/Customer/CompanyStructure/Address/City=Cluj", "MasterFiles/Customers/Customer/CompanyStructure/BankAccount/IBANNumber=RO49AAAA1B31007593840001",
            "MasterFiles/Suppliers/Supplier/ClosingCreditBalance=7", "MasterFiles/TaxTable/TaxTableEntry/TaxCodeDetails/TaxCode=310309",
            "MasterFiles/UOMTable/UOMTableEntry/UnitOfMeasure=BUC", "MasterFiles/AnalysisTypeTable/AnalysisTypeTableEntry/AnalysisID=CC1", "MasterFiles/Products/Product/ProductCode=P1",
            "GeneralLedgerEntries/Journal/Transaction/TransactionLine/CreditAmount/Amount=100", "GeneralLedgerEntries/TotalDebit=119",
            "SourceDocuments/SalesInvoices/TotalCredit=100", "SourceDocuments/SalesInvoices/Invoice#1", "SourceDocuments/SalesInvoices/Invoice/CustomerInfo/CustomerID=C1",
            "SourceDocuments/SalesInvoices/Invoice/InvoiceLine/DebitCreditIndicator=C", "SourceDocuments/SalesInvoices/Invoice/InvoiceDocumentTotals/TaxInformationTotals#2",
            "SourceDocuments/SalesInvoices/Invoice/InvoiceDocumentTotals/TaxInformationTotals/TaxCode=310301", "SourceDocuments/SalesInvoices/Invoice/ShipTo/Address/City=Cluj",
            "SourceDocuments/PurchaseInvoices/TotalDebit=100", "SourceDocuments/PurchaseInvoices/Invoice/SupplierInfo/SupplierID=F1", "SourceDocuments/PurchaseInvoices/Invoice/InvoiceLine/AccountID=371",
            "SourceDocuments/Payments/Payment/PaymentLine/PaymentLineAmount/Amount=119",
            "MasterFiles/Owners=", "MasterFiles/MovementTypeTable=", "MasterFiles/Assets=", "SourceDocuments/MovementOfGoods=")]
        [InlineData("C",
            "MasterFiles/MovementTypeTable/MovementTypeTableEntry/MovementType=10", "MasterFiles/Owners/Owner/CompanyStructure/Address/City=Iasi",
            "MasterFiles/PhysicalStock/PhysicalStockEntry/StockCharacteristics=CuloareRosuMarimeM",
            "SourceDocuments/MovementOfGoods/StockMovement/StockMovementLine/ShipFrom/Address/City=Brasov", "SourceDocuments/MovementOfGoods/TotalQuantityReceived=5",
            "MasterFiles/GeneralLedgerAccounts=", "MasterFiles/Customers=", "GeneralLedgerEntries=", "SourceDocuments/SalesInvoices=", "SourceDocuments/Payments=")]
        [InlineData("A",
            "MasterFiles/GeneralLedgerAccounts/Account/ClosingCreditBalance=250", "MasterFiles/Assets/Asset/AssetSupplier/SupplierID=F1",
            "MasterFiles/Assets/Asset/Valuations/Valuation/BookValueEnd=900",
            "SourceDocuments/AssetTransactions/AssetTransaction/AssetTransactionValuations/AssetTransactionValuation/AssetTransactionAmount=1000",
            "MasterFiles/Suppliers=", "MasterFiles/Products=", "SourceDocuments/PurchaseInvoices=", "SourceDocuments/MovementOfGoods=")]
        public void Generate_CompleteInput_WritesTheSectionsOfItsHeaderComment_AndTheFileIsValid(string headerComment, params string[] expected)
        {
            // Writes every sheet the generator reads, with the Header sheet carrying this header
            // comment.
            WriteCompleteInput(input, headerComment);
            var vm = Settings();

            string file = Run(vm);

            // The generated file must be written to PathWhereToSaveXMLFile, with a name that
            // starts with "saf-t-".
            Assert.Equal(output, Path.GetDirectoryName(file));
            Assert.StartsWith("saf-t-", Path.GetFileName(file));
            var doc = XDocument.Load(file);
            AssertHolds(doc, "Header/HeaderComment=" + headerComment);
            foreach (string expectation in expected)
                AssertHolds(doc, expectation);
            // Validate returns its messages as a sequence of strings, so an empty sequence means
            // the post-processed file passes validation.
            Assert.Empty(Validator.Validate(vm, file, (m, p) => 0));
            Assert.Empty(Messages(vm, ErrorType.Error));
        }

        [Theory]
        [InlineData("L", "SourceDocuments/SalesInvoices/Invoice/InvoiceLine#1", "SourceDocuments/SalesInvoices/Invoice/InvoiceLine/ShipTo/Address/City=Arad",
            "MasterFiles/Products/Product/Tax#2")]
        [InlineData("C", "SourceDocuments/MovementOfGoods/StockMovement/StockMovementLine#1",
            "SourceDocuments/MovementOfGoods/StockMovement/StockMovementLine/ShipFrom/Address/City=Arad")]
        public void Generate_RowsJoinedByKey_ReachOnlyTheirOwnLineOrProduct_AndKeepTheShippingPointOfALaterRow(string headerComment, params string[] expected)
        {
            WriteCompleteInput(input, headerComment);
            // Adds the extra key-joined rows on top of the complete input. The expectations below
            // require one invoice or stock line, with the Arad shipping point, and two Tax entries
            // on the product.
            WriteRowsJoinedByKey(input);

            var doc = XDocument.Load(Run(Settings()));

            foreach (string expectation in expected)
                AssertHolds(doc, expectation);
        }

        [Fact]
        public void Read_TypeWithoutItsOwnReader_FillsTheMappedColumns()
        {
            // A single AssetSuppliers row, read directly and without running the generator.
            Write(input, "AssetSuppliers", S("AssetSuppliers", "AssetID SupplierName City", "AssetID=A1;SupplierName=Furnizor SRL;City=Brasov"));

            // The generic reader fills the type through its Mappings table. The AssetID column
            // must arrive in ParentID, and City in PostalAddress.City.
            var supplier = ComplexTypeReader.Read<AuditFileMasterFilesAssetAssetSupplier>(Path.Combine(input, "AssetSuppliers.xlsx"), AuditFileMasterFilesAssetAssetSupplier.Mappings).Single();

            Assert.Equal("A1", supplier.ParentID);
            Assert.Equal("Brasov", supplier.PostalAddress.City);
        }

        [Theory]
        [InlineData("Suppliers", true)]
        [InlineData("Customers", false)]
        public void Generate_SectionFileMissingOrWithoutEolEof_GivesItsError_AndWritesTheOtherSections(string section, bool missing)
        {
            WriteCompleteInput(input, "L");
            // The error must quote this full path, whether the file was deleted or written without
            // its terminator.
            string path = Path.Combine(input, section + ".xlsx");
            if (missing)
                File.Delete(path);
            else
                Write(input, section, new Sheet { Name = section, Columns = CustomersColumns.Split(' '), Rows = new[] { "RegistrationNumber=RO1;CustomerID=C1;AccountID=4111" }, Terminated = false });
            var vm = Settings();

            string file = Run(vm);

            // Exactly one error: one bad section must not stop the others or produce follow-on
            // errors.
            string error = Assert.Single(Messages(vm, ErrorType.Error));
            Assert.StartsWith(section + " - ", error);
            Assert.Contains(path, error);
            if (!missing)
                Assert.Contains("EOL-EOF", error);
            var doc = XDocument.Load(file);
            // The failed section's container is absent, not empty. "#0" checks this, while the
            // sections that were read are still written.
            AssertHolds(doc, $"MasterFiles/{section}#0");
            AssertHolds(doc, "MasterFiles/GeneralLedgerAccounts/Account/AccountID=4111");
            AssertHolds(doc, "SourceDocuments/SalesInvoices/Invoice/InvoiceNo=F1");
        }

        [Fact]
        public void Generate_InvalidEnumValueInASheet_IsLeftOut_AndBecomesAnInfoMessage()
        {
            // Only the Header and GeneralLedgerAccounts sheets exist here; the header comment is
            // "A".
            Write(input, "Header", S("Header", HeaderColumns, HeaderRow("A")));
            // "Mixt" is the value expected to be rejected for AccountType. The row is otherwise
            // kept.
            Write(input, "GeneralLedgerAccounts", S("Accounts", GeneralLedgerAccountsColumns, "AccountID=4111;AccountType=Mixt;OpeningDebitBalance=#1;ClosingDebitBalance=#1"));
            var vm = Settings();

            string file = Run(vm);

            // The rejected value is reported once, as an information message that names the sheet,
            // column and value, and not as an error.
            string info = Assert.Single(Messages(vm, ErrorType.Information));
            Assert.Contains("GeneralLedgerAccounts - AccountType - Valoarea Mixt", info);
            var account = XDocument.Load(file).Descendants(Ns + "Account").Single();
            // The account element is still written, but without an AccountType child.
            Assert.Null(account.Element(Ns + "AccountType"));
        }

        [Fact]
        public void PostProcess_RemovesEmptyElements_KeepsSectionContainers_PairsStockCharacteristics_AndShrinks()
        {
            // Hand-written XML that holds an empty section, an Owner whose only content is empty,
            // and stock characteristics grouped by kind instead of paired.
            string file = Path.Combine(output, "saf-t.xml");
            File.WriteAllText(file, @"<AuditFile xmlns=""mfp:anaf:dgti:d406:declaratie:v1"">
  <MasterFiles>
    <Customers />
    <Owners><Owner><CompanyStructure><Address /></CompanyStructure></Owner></Owners>
    <PhysicalStock><PhysicalStockEntry><StockCharacteristics>
      <StockCharacteristic>A</StockCharacteristic><StockCharacteristic>B</StockCharacteristic>
      <StockCharacteristicValue>1</StockCharacteristicValue><StockCharacteristicValue>2</StockCharacteristicValue>
    </StockCharacteristics></PhysicalStockEntry></PhysicalStock>
  </MasterFiles>
</AuditFile>");
            var vm = Settings(shrink: true);

            Generator.PostProcess(vm, (m, p) => 0, file);

            Assert.Empty(Messages(vm, ErrorType.Error));
            string text = File.ReadAllText(file);
            // With ShrinkXML set, PostProcess writes the file without line breaks.
            Assert.DoesNotContain("\n", text);
            var doc = XDocument.Parse(text);
            // Customers was empty in the input and must survive as an empty section container.
            AssertHolds(doc, "MasterFiles/Customers=");
            // Owners must still be present, and no text is left anywhere beneath it.
            AssertHolds(doc, "MasterFiles/Owners=");
            // The two names and two values come out alternating, as name-value pairs in their
            // original order.
            Assert.Equal(new[] { "StockCharacteristic", "StockCharacteristicValue", "StockCharacteristic", "StockCharacteristicValue" },
                doc.Descendants(Ns + "StockCharacteristics").Single().Elements().Select(e => e.Name.LocalName));
            // The concatenated text "A1B2" confirms that each value follows its own name.
            AssertHolds(doc, "MasterFiles/PhysicalStock/PhysicalStockEntry/StockCharacteristics=A1B2");
        }

        [Fact]
        public void Validate_ElementOutOfItsPlace_GivesAnError()
        {
            string file = Path.Combine(output, "saf-t.xml");
            // Header placed after MasterFiles breaks the schema's element order, and the document
            // is otherwise nearly empty.
            File.WriteAllText(file, @"<AuditFile xmlns=""mfp:anaf:dgti:d406:declaratie:v1""><MasterFiles /><Header><AuditFileDateCreated>2023-01-31</AuditFileDateCreated></Header></AuditFile>");

            var errors = Validator.Validate(Settings(), file, (m, p) => 0).ToList();

            // Only requires some message that mentions Header, whatever other messages the sparse
            // document produces.
            Assert.Contains(errors, e => e.Contains("Header"));
        }
    }
}

/*
 * Drives the SDK class from a fresh temporary folder in each test, covering the constructor's
 * folder check, the header that Generate demands, and two routes from added sections to XML.
 * Generate writes intermediate spreadsheets into a new subfolder of the temp folder. Each test
 * then points an XMLHeaderVM at that subfolder and at the output folder, and passes it either to
 * the Generator's Generate and PostProcess or to CreateAuthorisedXML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.Infrastructure;
using Xunit;

namespace SAF_T.Tests
{
    /// <summary>
    /// Joins the "serial" collection, so xUnit never runs these tests at the same time as other
    /// tests in that collection.
    /// </summary>
    [Collection("serial")]
    public class SdkTests : IDisposable
    {
        private static readonly XNamespace D406 = "mfp:anaf:dgti:d406:declaratie:v1";
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own GUID-named root,
        /// and Dispose removes that root with everything under it.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "saft-sdk-" + Guid.NewGuid().ToString("N"));

        public SdkTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "temp"));
            Directory.CreateDirectory(Path.Combine(_root, "out"));
        }

        public void Dispose() => Directory.Delete(_root, true);

        private string Temp => Path.Combine(_root, "temp");

        private string Out => Path.Combine(_root, "out");

        private static int Progress(string message, int progress) => 0;

        /// <summary>
        /// Builds a new header on each read, so no test can see changes another test made to it.
        /// </summary>
        private static FlatHeader Header => new FlatHeader
        {
            TaxEntity = "Company",
            TaxAccountingBasis = "A",
            AuditFileVersion = "2.4.8",
            DefaultCurrencyCode = "RON",
            HeaderComment = "L",
            AuditFileCountry = "RO",
            SegmentIndex = "1",
            TotalSegmentsInSequence = "1"
        };

        [Fact]
        public void Constructor_RefusesAMissingTempFolder()
        {
            // Assert.Throws matches the exact type, so a subclass of Exception thrown here would
            // fail the test.
            var error = Assert.Throws<Exception>(() => new SDK.SDK(Path.Combine(_root, "missing"), Out));
            Assert.Equal("Director temporar invalid sau inexistent!", error.Message);
        }

        [Fact]
        public void Generate_WithoutHeader_Throws()
        {
            var error = Assert.Throws<Exception>(() => new SDK.SDK(Temp, Out).Generate());
            Assert.StartsWith("Inainte de a apela metoda Generate()", error.Message);
        }

        [Fact]
        public void AddedSections_AndEmptyTemplates_BecomeTheXml()
        {
            var sdk = new SDK.SDK(Temp, Out);
            sdk.AddHeader(Header);
            sdk.AddCustomers(new List<FlatCustomer>
            {
                new FlatCustomer { RegistrationNumber = "RO123", Name = "Client SRL", City = "Cluj", Country = "RO", CustomerID = "C1", AccountID = "4111", OpeningDebitBalance = 0, ClosingDebitBalance = 100 }
            });
            // This is a second AddCustomers call. The final assertion expects C1 alone, so nothing
            // from this list may reach the XML.
            sdk.AddCustomers(new List<FlatCustomer> { new FlatCustomer { Name = "Ignored", CustomerID = "C2", AccountID = "4111" } });

            sdk.Generate();

            // Generate refuses at the licence check; the spreadsheets it wrote before are the input.
            var folder = Directory.GetDirectories(Temp).Single();
            // Expects 23 spreadsheets in the one subfolder Generate created, and an empty output
            // folder, so the XML checked below can only come from the Generator call.
            Assert.Equal(23, Directory.GetFiles(folder, "*.xlsx").Length);
            Assert.Empty(Directory.GetFiles(Out));

            var vm = new XMLHeaderVM(false) { PathToInputFiles = folder, PathWhereToSaveXMLFile = Out, ExcelType = ".xlsx" };
            var xmlPath = Generator.Generate(vm, Progress, true);
            Generator.PostProcess(vm, Progress, xmlPath);

            // Only the customer from the first AddCustomers call is expected, with CustomerID C1.
            var customers = XDocument.Load(xmlPath).Descendants(D406 + "Customer").ToList();
            Assert.Equal("C1", customers.Single().Element(D406 + "CustomerID").Value);
        }

        [Fact]
        public void AuthorisedSteps_WriteTheTestCopy_AndTheValidationMessages()
        {
            var sdk = new SDK.SDK(Temp, Out);
            sdk.AddHeader(Header);
            sdk.Generate();
            // The "d406t" declaration type with validation turned on is what makes
            // CreateAuthorisedXML write the test copy and the messages file checked below.
            var vm = new XMLHeaderVM(false)
            {
                PathToInputFiles = Directory.GetDirectories(Temp).Single(),
                PathWhereToSaveXMLFile = Out,
                ExcelType = ".xlsx",
                DeclarationType = "d406t",
                IsValidatingXML = true
            };

            var count = SDK.SDK.CreateAuthorisedXML(vm, Progress);

            // The main XML is the saf-t file whose name does not end in -test. The test copy and
            // the messages file take the same name with a suffix added in place of ".xml".
            var xml = Directory.GetFiles(Out, "saf-t-*.xml").Single(f => !f.EndsWith("-test.xml"));
            var testCopy = XDocument.Load(xml.Replace(".xml", "-test.xml"));
            // The test copy must use the d406t namespace instead of the d406 one that the main
            // file's tests read.
            Assert.Equal("mfp:anaf:dgti:d406t:declaratie:v1", testCopy.Root.Name.NamespaceName);
            // Blank lines are dropped. Each remaining line holds the numeric error type and the
            // message, in the order GetSortedErrorsByPriority gives, and the number of lines must
            // equal the count CreateAuthorisedXML returned.
            var messages = File.ReadAllLines(xml.Replace(".xml", "-validation-messages.txt")).Where(l => l.Length > 0).ToList();
            Assert.Equal(count, messages.Count);
            Assert.Equal(vm.GetSortedErrorsByPriority().Select(e => $"{(int)e.ErrorType} | {e.ErrorMessage}"), messages);
        }
    }
}

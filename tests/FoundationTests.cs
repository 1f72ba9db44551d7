/*
 * Checks shared building blocks one at a time. These are the config.ini settings and the encrypted
 * heartbeat that decides whether a licence check is needed, the refusal of the licence call, XML
 * serialisation of the audit file through its proxy properties, and the ordering of status
 * messages. Each test builds its inputs in code and needs no input files.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using SAF_T.Common;
using SAF_T.Common.Helpers;
using SAF_T.Core;
using SAF_T.Core.Validations;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using Xunit;

namespace SAF_T.Tests
{
    /// <summary>
    /// Tests that touch process-wide state (config.ini in the current directory, the InvalidEnumValues
    /// queues, the current culture) run in this collection, one at a time.
    /// </summary>
    [CollectionDefinition("serial", DisableParallelization = true)]
    public class SerialCollection { }

    [Collection("serial")]
    public class FoundationTests
    {
        [Fact]
        public void Configuration_KeysSurviveANewInstance_AndHeartBeatDecidesAuthorisation()
        {
            // Starts from no config.ini so the first Configuration has no heartbeat; the finally
            // removes the file so later tests start clean.
            var path = Path.Combine(Directory.GetCurrentDirectory(), "config.ini");
            File.Delete(path);
            try
            {
                var config = new Configuration();
                Assert.True(config.IsAuthorisationRequired());

                config.SetConfigurationKey(ConfigKeys.PerformanceRowsThreshold, "500");
                // The heartbeat is stored encrypted as a yyyy-MM-dd-HH-mm-ss timestamp: one hour
                // ahead makes authorisation unnecessary, one hour back (below) makes it required
                // again.
                config.SetConfigurationKey(ConfigKeys.HeartBeat, CryptoHelper.Encrypt(DateTime.Now.AddHours(1).ToString("yyyy-MM-dd-HH-mm-ss")));
                // A new instance must see the keys set through the earlier one, so the values are
                // not only held in memory.
                var reread = new Configuration();
                Assert.Equal("500", reread.GetConfigurationKey(ConfigKeys.PerformanceRowsThreshold));
                Assert.False(reread.IsAuthorisationRequired());

                reread.SetConfigurationKey(ConfigKeys.HeartBeat, CryptoHelper.Encrypt(DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd-HH-mm-ss")));
                Assert.True(new Configuration().IsAuthorisationRequired());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task LicenceCheck_RefusesWhenTheServerCannotBeReached()
        {
            // The expected text is the same refusal the console test expects with exit code -7.
            var response = await HttpHelper.IsComputerAuthorised(ComputerHelper.GetComputerID(), null);

            Assert.False(response.IsAuthorised);
            Assert.Equal("Nu s-a putut conecta la server!", response.Message);
        }

        [Fact]
        public void AuditFile_SerializesInTheD406Namespace_AndLeavesOutInvalidProxyValues()
        {
            // The invalid-value queues are static, so they are cleared before and after to keep
            // entries from other tests out.
            InvalidEnumValues.ClearWrongEnumValuesQueues();
            var valid = new AuditFileMasterFilesAccount { AccountID = "401", AccountTypeProxy = "Pasiv" };
            // Activ-Pasiv is not an accepted account type and 31.02.2024 is no real date, so both
            // elements are left out of the XML and the values land in the queues.
            var invalid = new AuditFileMasterFilesAccount { AccountID = "5121", AccountTypeProxy = "Activ-Pasiv", AccountCreationDateProxy = "31.02.2024" };
            // taxId is never serialised: setting an unknown tax authority through the proxy alone
            // clears TaxAuthoritySpecified and queues the value.
            var taxId = new TaxIDStructure { TaxAuthorityProxy = "XYZ" };
            var file = new AuditFile { MasterFiles = new AuditFileMasterFiles { GeneralLedgerAccounts = new[] { valid, invalid } } };

            var writer = new StringWriter();
            new XmlSerializer(typeof(AuditFile)).Serialize(writer, file);
            var xml = XDocument.Parse(writer.ToString());

            // The root and the account elements are in this namespace, so every lookup must
            // qualify names with it.
            XNamespace d406 = "mfp:anaf:dgti:d406:declaratie:v1";
            Assert.Equal(d406 + "AuditFile", xml.Root.Name);
            var accounts = xml.Descendants(d406 + "Account").ToList();
            Assert.Equal("Pasiv", accounts[0].Element(d406 + "AccountType").Value);
            Assert.Null(accounts[1].Element(d406 + "AccountType"));
            Assert.Null(accounts[1].Element(d406 + "AccountCreationDate"));
            Assert.False(taxId.TaxAuthoritySpecified);
            Assert.Contains("Activ-Pasiv", InvalidEnumValues.InvalidAccountTypeValues);
            Assert.Contains(InvalidEnumValues.InvalidDates, d => d.Contains("31.02.2024"));
            Assert.Contains(InvalidEnumValues.InvalidTaxAuthorityTypeValues, v => v.Contains("XYZ"));
            InvalidEnumValues.ClearWrongEnumValuesQueues();
        }

        [Fact]
        public void AssetSupplier_WithoutNameIDOrAddress_HasNoData() => Assert.False(new AuditFileMasterFilesAssetAssetSupplier().HasData());

        [Fact]
        public void InvoiceLineDelivery_ItemsSetDirectly_AreWritten()
        {
            // Items is filled directly rather than through a typed property; a string item comes
            // out as a MovementReference element.
            var line = new InvoiceStructureInvoiceLine { Delivery = new InvoiceStructureInvoiceLineDelivery { Items = new object[] { "M1" } } };

            var writer = new StringWriter();
            new XmlSerializer(typeof(InvoiceStructureInvoiceLine)).Serialize(writer, line);

            Assert.Contains("<MovementReference>M1</MovementReference>", writer.ToString());
        }

        [Fact]
        public void SortedErrors_GoByKind_OrAnswerSuccessWhenEmpty()
        {
            var vm = new XMLHeaderVM(false);
            // With no messages the list is a single Success entry.
            Assert.Equal(ErrorType.Success, vm.GetSortedErrorsByPriority().Single().ErrorType);

            vm.AddStatusMessage("info", ErrorType.Info);
            vm.AddStatusMessage("warning", ErrorType.warning);
            vm.AddStatusMessage("validation", ErrorType.Validation);
            // An exception is recorded under its Message, here error.
            vm.AddErrorMessage(new InvalidOperationException("error"));
            vm.AddStatusMessage("export", ErrorType.ExportError);
            vm.AddStatusMessage("done", ErrorType.Success);

            // Order follows the kind, not the order added, and the Success entry added above is
            // not listed once other messages exist.
            Assert.Equal(new[] { "error", "export", "validation", "warning", "info" },
                         vm.GetSortedErrorsByPriority().Select(e => e.ErrorMessage));
        }
    }
}

/*
 * Builds the Payments section of the audit file from spreadsheet input and records what could not
 * be linked. ProcessAuditFile reads the payment rows, attaches payment lines whose ParentID equals
 * a payment's ID, and stores the result on the audit file. The static Read method turns one
 * worksheet into a payment container, pairing each payment row with its settlements and tax
 * totals. The static flags set in Read, the unmatched payment IDs and the line flag are shared
 * state; ClearWarnings resets the static ones, and AddMissingLinksMessages turns all of them into
 * status messages.
 */
using SAF_T.Core;
using SAF_T.Core.Extensions;
using SAF_T.Core.Mapping;
using SAF_T.Core.Mapping.Base;
using SAF_T.Core.Validations;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.Infrastructure.Extensions;
using SAF_T.Infrastructure.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace SAF_T.Infrastructure.Implementations
{
    class Payments : IProcessor
    {
        /// <summary>
        /// Added to the settlement and tax mappings so each of those rows carries the row's "ID"
        /// column in its ParentID, which is then joined against the payment ID.
        /// </summary>
        private static readonly KeyValuePair<String, String> primaryKeyMapping = new KeyValuePair<string, string>("ID", "ParentID");
        /// <summary>
        /// Static, so these values outlive one call; ClearWarnings resets them at the start of
        /// ProcessAuditFile.
        /// </summary>
        private static Boolean _stlmntsWithNoPayments;
        private static Boolean _taxInfosWithNoPayments;
        private static String _paymentsWithNoLinesList;
        /// <summary>
        /// Null means no payment lines were read; ClearWarnings does not reset it.
        /// </summary>
        private bool? _linesWithNoPayments;

        private static void ClearWarnings()
        {
            _stlmntsWithNoPayments = false;
            _taxInfosWithNoPayments = false;
            _paymentsWithNoLinesList = null;
        }

        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                // Runs first so that messages left over from an earlier run are not reported
                // again.
                ClearWarnings();
                InvalidEnumValues.CurrentFileProcessed = "Payments";
                // When this node is skipped, an empty Payments container is set, so the output
                // still has the node.
                if (Helper.ShouldSkipNode(GetType().Name, HeaderInfo.HeaderComment))
                {
                    File.SourceDocuments.Payments = new AuditFileSourceDocumentsPayments();
                    return;
                }

                var payments = ComplexTypeReader.Read<AuditFileSourceDocumentsPayments>(
                                        Path.Combine(HeaderInfo.PathToInputFiles, "Payments" + HeaderInfo.ExcelType))
                                        ?.FirstOrDefault();

                var paymentLines = PaymentStructurePaymentLine.ReadPaymentLines(HeaderInfo, "PaymentLine");

                IEnumerable<AuditFileSourceDocumentsPaymentsPayment> unmatchedPayments = null;
                if (payments != null)
                {
                    var matched = payments.Payment.Join(paymentLines.GroupByParentID(),
                        payment => payment.ID,
                        paymentLine => paymentLine.Key,
                        (payment, paymentLine) => CompletePayment(payment, paymentLine.ToArray()));

                    // Matched and unmatched are lazy, and both are built over the original Payment
                    // array. They are run again when enumerated.
                    unmatchedPayments = payments.Payment.Except(matched);

                    var allPayments = matched.ToList();
                    allPayments.AddRange(unmatchedPayments);

                    // The order changes: payments that have lines come first, in their original
                    // order, followed by those without lines.
                    payments.Payment = allPayments.ToArray();
                }

                File.SourceDocuments.Payments = payments ?? new AuditFileSourceDocumentsPayments();

                var unmatched = unmatchedPayments?.Select(a => a.ID);

                if (unmatched != null)
                {
                    // Joins the IDs with commas, e.g. "P1,P7". This is only reported when the
                    // result is non-empty.
                    _paymentsWithNoLinesList = string.Join(",", unmatched);
                }


                if (paymentLines != null && paymentLines.Any())
                {
                    if (payments != null && payments.Payment?.Any() == true)
                    {
                        // True when some line was attached to no payment, i.e. its ParentID
                        // matched no payment ID.
                        _linesWithNoPayments = paymentLines.Except(payments.Payment.Where(p => p.PaymentLine != null).SelectMany(p => p.PaymentLine)).Any();
                    }
                    else
                    {
                        // With no payments at all, every line that was read is orphaned.
                        _linesWithNoPayments = true;
                    }
                }

                AddMissingLinksMessages(HeaderInfo);

            }
            catch (Exception ex)
            {
                HeaderInfo.AddErrorMessage(ex, GetType());
                return;
            }
        }

        private AuditFileSourceDocumentsPaymentsPayment CompletePayment(AuditFileSourceDocumentsPaymentsPayment payment, AuditFileSourceDocumentsPaymentsPaymentPaymentLine[] paymentLines)
        {
            payment.PaymentLine = paymentLines;
            return payment;
        }

        public static IEnumerable<AuditFileSourceDocumentsPayments> Read(
     Syncfusion.XlsIO.IWorksheet worksheet,
     int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var result = new List<AuditFileSourceDocumentsPayments>();
            // With one row or fewer there is no data beneath the header, so an empty list is
            // returned.
            if (lastRowIndex <= 1)
            {
                return result;
            }
            // Rows 1–2 give the single container object whose own fields sit above the payment
            // rows.
            AuditFileSourceDocumentsPayments payments = worksheet.ExportData<AuditFileSourceDocumentsPayments>
                (1, 1, 2, lastColumnIndex, AuditFileSourceDocumentsPayments.Mappings).First();

            List<AuditFileSourceDocumentsPaymentsPayment> paymentEntries = worksheet.ExportData<AuditFileSourceDocumentsPaymentsPayment>
               (firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex,
               AuditFileSourceDocumentsPaymentsPayment.Mappings);

            // Settlement columns start at column 13 and tax columns at column 20, read from the
            // same rows as the payment entries.
            List<AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement> allSettlements = worksheet.ExportData<AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement>
                (firstRowIndex, 13, lastRowIndex, lastColumnIndex,
                AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement.Mappings.Concat(primaryKeyMapping));

            List<TaxInformationStructure> taxInfos = worksheet.ExportData<TaxInformationStructure>
                (firstRowIndex, 20, lastRowIndex, lastColumnIndex,
                TaxInformationStructure.Mappings.Concat(primaryKeyMapping));

            allSettlements.RemoveDuplicates();
            paymentEntries.RemoveDuplicates();

            // Two left joins. Each entry is paired with every settlement whose ParentID equals its
            // ID, or with null. Each pair is then paired with the tax group keyed by that ID, or
            // with null. For example, an entry with two settlement rows and one tax group yields
            // two payments, each carrying that tax list. An entry with neither yields one payment
            // with a null settlement and null taxes.
            payments.Payment = paymentEntries
                                .GroupJoin(allSettlements,
                                            entry => entry.ID,
                                            settlement => settlement.ParentID,
                                            (entry, groupedSettlements) => new { entry, groupedSettlements })
                                .SelectMany(a => a.groupedSettlements.DefaultIfEmpty(), (a, gstlmnt) => new { a, gstlmnt })
                                .GroupJoin(taxInfos.GroupByParentID(),
                                             a => a.a.entry.ID,
                                             taxInfo => taxInfo.Key,
                                             (a, groupedTaxInfo) => new { a, groupedTaxInfo })
                                .SelectMany(a => a.groupedTaxInfo.DefaultIfEmpty(), (a, gtaxInfo) =>
                                   a.a.a.entry.CompletePaymentStructure(a.a.a.entry, a.a.gstlmnt, gtaxInfo?.ToList()))
                                .ToArray();

            result.Add(payments);

            IEnumerable<AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement> entryPaymentSettlements = allSettlements.Where(s => s.HasData());
            IEnumerable<AuditFileSourceDocumentsPaymentsPaymentPaymentSettlement> paymentSettlements = payments?.Payment?.Where(p => p.PaymentSettlement != null)?.Select(i => i.PaymentSettlement);

            // True if a settlement row with data ended up in no payment, meaning its ID matched no
            // payment entry.
            _stlmntsWithNoPayments = entryPaymentSettlements.Except(paymentSettlements).Any();

            IEnumerable<TaxInformationStructure> taxInfosAfterImport = taxInfos.Where(t => t.HasData());
            IEnumerable<TaxInformationStructure> taxInfosInPayment = payments?.Payment?.Where(p => p.PaymentDocumentTotals?.TaxInformationTotals != null)?.SelectMany(i => i.PaymentDocumentTotals.TaxInformationTotals);

            // The same check for tax rows: any tax row with data that is attached to no payment
            // sets the flag.
            _taxInfosWithNoPayments = taxInfosAfterImport.Except(taxInfosInPayment).Any();

            return result;
        }

        private void AddMissingLinksMessages(XMLHeaderVM HeaderInfo)
        {
            // A payment without lines is reported as an Error and lists the IDs. The three orphan
            // cases below are Warnings, because those rows are left out of the generated XML.
            if (!String.IsNullOrEmpty(_paymentsWithNoLinesList))
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip Payment care nu sunt legate de nici un PaymentLine prin coloana de legatura ID! " +
                    "Lista de Id-uri este urmatoarea: " + _paymentsWithNoLinesList + "  ", DataModel.ViewModels.ErrorType.Error, GetType());
            }

            if (_linesWithNoPayments == true)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip PaymentLine care nu sunt legate de un Payment prin coloana de legatura ParentID! Aceste intrari nu vor fi prezente in XML-ul generat!", type: DataModel.ViewModels.ErrorType.Warning, xmlNode: "PaymentLine");
            }

            if (_stlmntsWithNoPayments)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip PaymentSettlement care nu sunt legate de un Payment prin coloana de legatura ID! Aceste intrari nu vor fi prezente in XML-ul generat!", DataModel.ViewModels.ErrorType.Warning, GetType());
            }

            if (_taxInfosWithNoPayments)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip TaxInformationTotals care nu sunt legate de un Payment prin coloana de legatura ID! Aceste intrari nu vor fi prezente in XML-ul generat!", DataModel.ViewModels.ErrorType.Warning, GetType());
            }
        }
    }
}

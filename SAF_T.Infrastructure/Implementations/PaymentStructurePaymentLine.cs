/*
 * Reads payment lines from a spreadsheet and attaches each line's Analysis and TaxInformation
 * rows, which sit on the same sheet and are linked to a line by its LineID. ReadPaymentLines
 * clears two static warning flags, hands the file to ComplexTypeReader, then reports the flags as
 * informational messages. Read is where the flags get set, so they are shared, non-thread-safe
 * state between a read and the report that follows it.
 */
using SAF_T.Core;
using SAF_T.Core.Extensions;
using SAF_T.Core.Validations;
using SAF_T.DataModel;
using SAF_T.Infrastructure.Extensions;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SAF_T.Infrastructure.Implementations
{
    internal class PaymentStructurePaymentLine
    {
        /// <summary>
        /// Set by Read when a data-bearing row could not be attached to any payment line; reset by
        /// ClearWarnings.
        /// </summary>
        private static bool _analysisWithNoPaymentLines;
        private static bool _taxInfosWithNoPaymentLines;

        /// <summary>
        /// Used to read the "LineID" column into ParentID on analysis and tax rows, so they can be
        /// grouped by the line they belong to.
        /// </summary>
        private static readonly KeyValuePair<string, string> primaryKeyMapping = new KeyValuePair<string, string>("LineID", "ParentID");

        private static void ClearWarnings()
        {
            _analysisWithNoPaymentLines = false;
            _taxInfosWithNoPaymentLines = false;
        }

        public static List<AuditFileSourceDocumentsPaymentsPaymentPaymentLine> ReadPaymentLines(XMLHeaderVM HeaderInfo, string FileName)
        {
            try
            {
                ClearWarnings();
                InvalidEnumValues.CurrentFileProcessed = FileName;
                // A skipped node yields an empty list, not null, and reports no link warnings.
                if (Helper.ShouldSkipNode(FileName, HeaderInfo.HeaderComment, "")) return new List<AuditFileSourceDocumentsPaymentsPaymentPaymentLine>();

                var paymentLines = ComplexTypeReader.Read<AuditFileSourceDocumentsPaymentsPaymentPaymentLine>(
                    Path.Combine(HeaderInfo.PathToInputFiles, FileName + HeaderInfo.ExcelType), null);
                
                AddMissingLinksMessages(HeaderInfo);

                return paymentLines.ToList();
            }
            catch (Exception ex)
            {
                // On any failure the error is recorded on the header and null is returned, so
                // callers must tell null apart from an empty list.
                HeaderInfo.AddErrorMessage(ex, typeof(PaymentStructurePaymentLine));
                return null;
            }
        }

        public static IEnumerable<AuditFileSourceDocumentsPaymentsPaymentPaymentLine> Read(IWorksheet worksheet,
            int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var paymentLines = new List<AuditFileSourceDocumentsPaymentsPaymentPaymentLine>();

            // When lastRowIndex is 1 or less, this returns an empty list and leaves both flags
            // unchanged.
            if (lastRowIndex > 1)
            {
                var paymentLinesList = worksheet.ExportData<AuditFileSourceDocumentsPaymentsPaymentPaymentLine>(firstRowIndex,
                    firstColumnIndex, lastRowIndex, lastColumnIndex, AuditFileSourceDocumentsPaymentsPaymentPaymentLine.Mappings);

                var analysis = worksheet.ExportData<AnalysisStructure>(firstRowIndex,
                    firstColumnIndex, lastRowIndex, lastColumnIndex, AnalysisStructure.Mappings.Concat(primaryKeyMapping));

                var taxInformation = worksheet.ExportData<TaxInformationStructure>(firstRowIndex,
                    firstColumnIndex, lastRowIndex, lastColumnIndex, TaxInformationStructure.InvoiceLineMappings.Concat(primaryKeyMapping));

                // Duplicates are removed before the join, so only the surviving line objects
                // receive analysis and tax rows.
                paymentLinesList.RemoveDuplicates();

                // These left outer joins give one result per line; a line with no matching group
                // gets null and keeps its existing Analysis and TaxInformation.
                var paymentLinesReadyToBeAdded = 
                    from line in paymentLinesList
                    join analys in analysis.GroupByParentID() on line.LineID equals analys.Key into groupedAnalysis
                    from ganalysis in groupedAnalysis.DefaultIfEmpty()
                    join tax in taxInformation.GroupByParentID() on line.LineID equals tax.Key into groupedTax
                    from gTax in groupedTax.DefaultIfEmpty()
                    select CompletePaymentLine(line, ganalysis?.ToList(), gTax?.ToList());

                // The query must be materialized here, because CompletePaymentLine sets the arrays
                // on the lines that the checks below inspect.
                paymentLines.AddRange(paymentLinesReadyToBeAdded.ToList());

                // Rows with data that did not end up in any line's array are orphans. For example,
                // an analysis row whose ParentID is "7", with no line whose LineID is "7", sets
                // the flag.
                _analysisWithNoPaymentLines = analysis.Where(a => a.HasData()).Except(paymentLinesList.Where(l => l.Analysis != null).SelectMany(l => l.Analysis)).Any();
                _taxInfosWithNoPaymentLines = taxInformation.Where(t => t.HasData()).Except(paymentLinesList.Where(l => l.TaxInformation != null).SelectMany(l => l.TaxInformation)).Any();
            }

            return paymentLines;
        }

        private static AuditFileSourceDocumentsPaymentsPaymentPaymentLine CompletePaymentLine(AuditFileSourceDocumentsPaymentsPaymentPaymentLine line, List<AnalysisStructure> analysis, List<TaxInformationStructure> taxInfo)
        {
            // Rows without data are dropped. A group made only of empty rows still replaces the
            // array with an empty one.
            if (analysis != null) line.Analysis = analysis.Where(a => a.HasData()).ToArray();
            if (taxInfo != null) line.TaxInformation = taxInfo.Where(a => a.HasData()).ToArray();

            return line;
        }

        private static void AddMissingLinksMessages(XMLHeaderVM HeaderInfo)
        {
            // Both messages are of Information type and say the unlinked rows will be missing from
            // the generated XML.
            if (_analysisWithNoPaymentLines)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip Analysis care nu sunt legate de un PaymentLine prin coloana de legatura LineID! Aceste intrari nu vor fi prezente in XML-ul generat!",
                    DataModel.ViewModels.ErrorType.Information, "PaymentLine");
            }
            if (_taxInfosWithNoPaymentLines)
            {
                HeaderInfo.AddStatusMessage("Exista intrari de tip TaxInformation care nu sunt legate de un PaymentLine prin coloana de legatura LineID! Aceste intrari nu vor fi prezente in XML-ul generat!",
                    DataModel.ViewModels.ErrorType.Information, "PaymentLine");
            }
        }
    }
}

/*
 * Builds the general-ledger section of an audit file from a workbook with Journals, Transactions,
 * TransactionLines and Totals sheets. Each sheet is read into a flat list of records, and the
 * records are then nested: lines, with their analysis and tax rows, go under transactions by
 * TransactionID, and transactions go under journals by JournalID. The static Read method does the
 * reading and linking and records in static flags whether any rows failed to link.
 * ProcessAuditFile resets those flags, loads the section through ComplexTypeReader, then turns
 * each flag still set into an informational status message. Exceptions are caught and logged on
 * the header instead of propagating.
 */
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SAF_T.Core;
using SAF_T.Core.Extensions;
using SAF_T.DataModel.ViewModels;
using SAF_T.Infrastructure.Extensions;
using SAF_T.Infrastructure.Interfaces;
using SAF_T.Core.Validations;

namespace SAF_T.Infrastructure.Implementations
{
	class GeneralLedgerEntries : IProcessor
	{
		/// <summary>
		/// The static Read method sets these flags and AddMissingLinksMessages reports them.
		/// Because they are static, they keep their values between calls until ClearWarnings resets
		/// them.
		/// </summary>
		private static bool _hasTransactionsWithNoLines;
		private static bool _hasTransactionsWithNoJournals;
		private static bool _hasLinesWithNoTransactions;
		private static bool _hasAnalysisesWithNoLines;
		private static bool _hasTaxInfosWithNoLines;
		private static bool _hasJournalsWithNoTransactions;

		private void ClearWarnings()
        {
			_hasTransactionsWithNoLines = false;
			_hasTransactionsWithNoJournals = false;
			_hasLinesWithNoTransactions = false;
			_hasAnalysisesWithNoLines = false;
			_hasTaxInfosWithNoLines = false;
			_hasJournalsWithNoTransactions = false;
        }

		public void ProcessAuditFile(DataModel.XMLHeaderVM HeaderInfo, AuditFile File)
		{
			try
            {
				// Reset before reading so that flags left over from an earlier file are not
				// reported for this one.
				ClearWarnings();
				InvalidEnumValues.CurrentFileProcessed = nameof(GeneralLedgerEntries);

				// When the header comment marks this node as skipped, no sheets are read, and an
				// empty section is stored so GeneralLedgerEntries is still not null.
				if (Helper.ShouldSkipNode(this.GetType().Name, HeaderInfo.HeaderComment))
				{
					File.GeneralLedgerEntries = new AuditFileGeneralLedgerEntries();
					return;
				}

				// The file name is the class name plus ExcelType; for example, an ExcelType of
				// ".xlsx" gives GeneralLedgerEntries.xlsx.
				var path = Path.Combine(HeaderInfo.PathToInputFiles, nameof(GeneralLedgerEntries) + HeaderInfo.ExcelType);
				// Only the first record read is used, and an empty result falls back to an empty
				// section.
				File.GeneralLedgerEntries = ComplexTypeReader.Read<AuditFileGeneralLedgerEntries>(path).FirstOrDefault() ?? new AuditFileGeneralLedgerEntries();

				// Must run after the read, because the read is where the link flags get set.
				AddMissingLinksMessages(HeaderInfo);
			}
			catch(Exception ex)
            {
				// If the exception happens before the assignment above, GeneralLedgerEntries keeps
				// whatever value it had before.
				HeaderInfo.AddErrorMessage(ex, this.GetType());
            }
		}

		/// <summary>
		/// Returns a list with one element: the Totals record, which also carries the whole
		/// journal, transaction and line tree.
		/// </summary>
		public static IEnumerable<AuditFileGeneralLedgerEntries> Read(IWorkbook workbook, string filePath)
		{
			List<AuditFileGeneralLedgerEntries> generalLedgers = new List<AuditFileGeneralLedgerEntries>();

			var journals = ReadJournals(workbook, filePath);
			var transactions = ReadTransactions(workbook, filePath);
			var transactionLines = ReadTransactionLines(workbook, filePath);

			var totals = ReadTotals(workbook, filePath);

			// The Join is deferred, so each enumeration (Except, ToList) runs it again.
			// CompleteTransaction sets the lines on the same instance and returns it, so repeated
			// runs keep the same objects. If several transactions share a TransactionID, each of
			// them gets the same line array.
			var linkedTransactions = transactions.Join(transactionLines.GroupByParentID(), tran => tran.TransactionID, tranLine => tranLine.Key, (tran, tranLine) => CompleteTransaction(tran, tranLine.ToArray()));
			// Transactions with no matching line group stay in the output with TransactionLine as
			// it was read.
			var notLinkedTransactions = transactions.Except(linkedTransactions);
			_hasTransactionsWithNoLines = notLinkedTransactions.Any();

			var allTransactions = linkedTransactions.ToList();
			allTransactions.AddRange(notLinkedTransactions);

			// The same linking is done at journal level, using allTransactions so that
			// transactions without lines still attach to their journal.
			var linkedJournals = journals.Join(allTransactions.GroupByParentID(), jrnl => jrnl.JournalID, tran => tran.Key, (jrnl, tran) => CompleteJournal(jrnl, tran.ToArray()));
			var notLinkedJournals = journals.Except(linkedJournals);
			_hasJournalsWithNoTransactions = notLinkedJournals.Any();

			var allJournals = linkedJournals.ToList();
			allJournals.AddRange(notLinkedJournals);

			totals.Journal = allJournals.ToArray();
			generalLedgers.Add(totals);

			// Everything that ended up nested is flattened here. An input transaction missing from
			// this tree had a JournalID that matched no journal, and an input line missing from it
			// had a parent that matched no transaction. The two flags below record these cases.
			var joinedTransactionsWithJournals = allJournals.Where(j => j.Transaction != null).SelectMany(j => j.Transaction);
			var joinedTransactionLineWithTransaction = allTransactions.Where(t => t.TransactionLine != null).SelectMany(t => t.TransactionLine);
			_hasTransactionsWithNoJournals = transactions.Except(joinedTransactionsWithJournals).Any();
			_hasLinesWithNoTransactions = transactionLines.Except(joinedTransactionLineWithTransaction).Any();

			return generalLedgers;
		}

        private static List<AuditFileGeneralLedgerEntriesJournal> ReadJournals(IWorkbook workbook, string filePath)
        {
            // The sheet is looked up by a fixed name. displaySheetName is passed to
            // ComplexTypeReader only for its messages.
            var journalsSheet = workbook.Worksheets["Journals"];
            string displaySheetName = filePath + ", sheet-ul Journals";
            var journals = new List<AuditFileGeneralLedgerEntriesJournal>();

            int lastRowIndex = ComplexTypeReader.GetLastRowIndex(journalsSheet, displaySheetName);
            // Row 1 is the header row, so lastRowIndex > 1 means there is at least one data row;
            // otherwise the list stays empty.
            if (lastRowIndex > 1)
            {
				var journalsData = journalsSheet.ExportData<AuditFileGeneralLedgerEntriesJournal>(1, 1, lastRowIndex, ComplexTypeReader.GetLastColumnIndex(journalsSheet, displaySheetName));
				journals.AddRange(journalsData);
            }

			return journals;
        }

		private static List<AuditFileGeneralLedgerEntriesJournalTransaction> ReadTransactions(IWorkbook workbook, string filePath)
        {
            var transactionsSheet = workbook.Worksheets["Transactions"];
            string displaySheetName = filePath + ", sheet-ul Transactions";
            var transactions = new List<AuditFileGeneralLedgerEntriesJournalTransaction>();

            int lastRowIndex = ComplexTypeReader.GetLastRowIndex(transactionsSheet, displaySheetName);
            if (lastRowIndex > 1)
            {
                // Transactions use the type's own Mappings to match columns to properties.
                var transactionsDatas = transactionsSheet.ExportData<AuditFileGeneralLedgerEntriesJournalTransaction>(1, 1, lastRowIndex, ComplexTypeReader.GetLastColumnIndex(transactionsSheet, displaySheetName), AuditFileGeneralLedgerEntriesJournalTransaction.Mappings);
                transactions.AddRange(transactionsDatas);
            }

            return transactions;
        }

        private static List<AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine> ReadTransactionLines(IWorkbook workbook, string filePath)
        {
            var transactionLinesSheet = workbook.Worksheets["TransactionLines"];
            string displaySheetName = filePath + ", sheet-ul TransactionLines";

            int lastRowIndex = ComplexTypeReader.GetLastRowIndex(transactionLinesSheet, displaySheetName);
			int lastColumnIndex = ComplexTypeReader.GetLastColumnIndex(transactionLinesSheet, displaySheetName);
            var transactionLines = new List<AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine>();

            // Analysis and tax columns share a sheet with the lines. This extra mapping copies
            // each row's LineID into ParentID so that GroupByParentID can key those rows to their
            // line.
            var additionalMapping = new KeyValuePair<string, string>("LineID", "ParentID");

            if (lastRowIndex > 1)
            {
                var transactionLinesDatas = transactionLinesSheet.ExportData<AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine>(1, 1, lastRowIndex, lastColumnIndex, AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine.Mappings);
                // The same rows are exported three times, once for each type. Every sheet row
                // therefore yields an analysis object and a tax object, even where those columns
                // are blank.
                var analysis = transactionLinesSheet.ExportData<AnalysisStructure>(1, 1, lastRowIndex, lastColumnIndex, AnalysisStructure.Mappings.Concat(additionalMapping));
                var taxInformation = transactionLinesSheet.ExportData<TaxInformationStructure>(1, 1, lastRowIndex, lastColumnIndex, TaxInformationStructure.Mappings.Concat(additionalMapping));

                // Duplicates are removed only from the lines; analysis and tax rows are not
                // deduplicated.
                transactionLinesDatas.RemoveDuplicates();
                // Two left outer joins. When a line has no analysis or no tax rows, DefaultIfEmpty
                // yields a null group, so the line is still kept. For example, line L1 with two
                // analysis rows and no tax rows becomes CompleteTransactionLine(L1, [a1, a2],
                // null).
                var linkedTransactionLines = transactionLinesDatas.GroupJoin(analysis.GroupByParentID(), line => line.LineID, analysis => analysis.Key, (line, groupAnalysis) => new { line, groupAnalysis })
                    .SelectMany(x => x.groupAnalysis.DefaultIfEmpty(), (x, ganalysis) => new { x, ganalysis })
                    .GroupJoin(taxInformation.GroupByParentID(), xa => xa.x.line.LineID, taxinfo => taxinfo.Key, (xa, groupedTaxInfo) => new { xa, groupedTaxInfo })
                    .SelectMany(z => z.groupedTaxInfo.DefaultIfEmpty(), (z, gtaxinfo) =>
                    {
                        var line = z.xa.x.line;
                        var analysises = z.xa.ganalysis?.ToList();
                        var taxInfos = gtaxinfo?.ToList();

                        return CompleteTransactionLine(line, analysises, taxInfos);
                    });

                // AddRange enumerates the deferred query, and that is what assigns Analysis and
                // TaxInformation. The checks below depend on this step running first.
                transactionLines.AddRange(linkedTransactionLines);
                // Only analysis rows with data are compared. Blank ones, which every line without
                // analysis columns produces, would otherwise always count as unlinked.
                _hasAnalysisesWithNoLines = analysis.Where(a => a.HasData()).Except(transactionLinesDatas.Where(t => t.Analysis != null).SelectMany(t => t.Analysis)).Any();
                _hasTaxInfosWithNoLines = taxInformation.Where(t => t.HasData()).Except(transactionLinesDatas.Where(t => t.TaxInformation != null).SelectMany(t => t.TaxInformation)).Any();
            }

            return transactionLines;
        }

		private static AuditFileGeneralLedgerEntriesJournal CompleteJournal(AuditFileGeneralLedgerEntriesJournal journal, AuditFileGeneralLedgerEntriesJournalTransaction[] transactions)
        {
			journal.Transaction = transactions;
			return journal;
        }

		private static AuditFileGeneralLedgerEntriesJournalTransaction CompleteTransaction(AuditFileGeneralLedgerEntriesJournalTransaction transaction, AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine[] transactionLines)
        {
			transaction.TransactionLine = transactionLines;
			return transaction;
        }

        private static AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine CompleteTransactionLine(AuditFileGeneralLedgerEntriesJournalTransactionTransactionLine line, List<AnalysisStructure> analysises, List<TaxInformationStructure> taxInfos)
        {
            // Debit is chosen when it is non-zero, or when it has data and credit is zero;
            // otherwise credit is chosen. Examples: debit 100 and credit 20 gives debit; debit 0
            // and credit 50 gives credit; debit and credit both null gives the credit branch with
            // Item null.
            if(line.DebitAmount?.HasData() == true && AmountIsZero(line.CreditAmount) || !AmountIsZero(line.DebitAmount))
            {
                line.Item = line.DebitAmount;
                line.ItemSpecified = true;
                line.ItemElementName = ItemChoiceType4.DebitAmount;
            }
            else
            {
                line.Item = line.CreditAmount;
                line.ItemSpecified = true;
                line.ItemElementName = ItemChoiceType4.CreditAmount;
            }

            // A null list leaves Analysis as it was read. Otherwise, blank analysis rows are
            // dropped.
            if (analysises != null)
            {
                line.Analysis = analysises.Where(a => a.HasData()).ToArray();
            }

            if (taxInfos != null)
            {
                line.TaxInformation = taxInfos.Where(t => t.HasData()).ToArray();
            }

            return line;
        }

        private static bool AmountIsZero(AmountStructure amount)
        {
            // Zero only when both fields are zero. For example, Amount 0 with CurrencyAmount 5
            // counts as non-zero.
            return amount == null || (amount.Amount == decimal.Zero && amount.CurrencyAmount == decimal.Zero);
        }

        private static AuditFileGeneralLedgerEntries ReadTotals(IWorkbook workbook, string filePath)
        {
            var totalsSheet = workbook.Worksheets["Totals"];
            string displaySheetName = filePath + ", sheet-ul Totals";

            int lastRowIndex = ComplexTypeReader.GetLastRowIndex(totalsSheet, displaySheetName);
            if (lastRowIndex > 1)
            {
                // Only rows 1–2 and columns 1–3 are exported, that is the header and one data row
                // of three columns. Any later rows are ignored.
                return totalsSheet.ExportData<AuditFileGeneralLedgerEntries>(1, 1, 2, 3, AuditFileGeneralLedgerEntries.Mappings).First();
            }

            return new AuditFileGeneralLedgerEntries();
        }

        /// <summary>
        /// Each flag adds one informational message. The messages for transactions without
        /// journals, lines without transactions, and orphan analysis or tax rows also say that
        /// those entries will not appear in the generated XML.
        /// </summary>
        private void AddMissingLinksMessages(DataModel.XMLHeaderVM HeaderInfo)
		{
			if (_hasJournalsWithNoTransactions)
			{
				HeaderInfo.AddStatusMessage("Exista intrari de tip Journal pe sheet-ul Journals care nu sunt legate de nici un Transaction de pe sheet-ul Transactions prin coloana de legatura JournalID!", ErrorType.Information, GetType());
			}

			if (_hasTransactionsWithNoLines)
			{
				HeaderInfo.AddStatusMessage("Exista intrari de tip Transaction pe sheet-ul Transactions care nu sunt legate de nici un TransactionLine de pe sheet-ul TransactionLines prin coloana de legatura TransactionID!", ErrorType.Information, GetType());
			}

			if (_hasTransactionsWithNoJournals)
			{
				HeaderInfo.AddStatusMessage("Exista intrari de tip Transaction pe sheet-ul Transactions care nu sunt legate de un Journal de pe sheet-ul Journals prin coloana de legatura JournalID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Information, GetType());
			}

			if (_hasLinesWithNoTransactions)
			{
				HeaderInfo.AddStatusMessage("Exista intrari de tip TransactionLine pe sheet-ul TransactionLines care nu sunt legate de un Transaction de pe sheet-ul Transactions prin coloana de legatura TransactionID! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Information, GetType());
			}

			if (_hasAnalysisesWithNoLines)
			{
				HeaderInfo.AddStatusMessage("Exista intrari de tip Analysis care nu sunt legate de un TransactionLine prin coloana de legatura LineID pe sheet-ul TransactionLines! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Information, GetType());
			}

			if (_hasTaxInfosWithNoLines)
			{
				HeaderInfo.AddStatusMessage("Exista intrari de tip TaxInformation care nu sunt legate de un TransactionLine prin coloana de legatura LineID pe sheet-ul TransactionLines! Aceste intrari nu vor fi prezente in XML-ul generat!", ErrorType.Information, GetType());
			}
		}
	}
}

/*
 * Builds the general ledger entries section from spreadsheet exports of an accounting program.
 * LoadData reads the cumulative and detailed journals, partner lists, sales and purchase
 * situations and journals. It expands each journal header row into debit and credit lines by its
 * FEL_D document kind, storing headers in DataSet table 0 and lines in table 1, linked by a
 * computed transaction ID. MapData and FixData turn both tables into flat models with one journal
 * and totals, which WriteDataToExcel puts on four template sheets. LoadData must run first, since
 * tax-code warnings go through the static header info it stores.
 */
using SAF_T.Core;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace SAF_T.SagaProvider.Implementations
{
	/// <summary>
	/// Implements the base writer's load, map, fix and write steps for FlatGeneralLedgerEntries;
	/// every lookup helper below works on DataTables built inside LoadData.
	/// </summary>
	public class GeneralLedgerEntries : BaseWriter<FlatGeneralLedgerEntries>, IWriter
	{
		/// <summary>
		/// Set by each non-skipped LoadData call and read by TryGetTaxCodeFromJournal to report
		/// warnings; being static, it is shared by all instances, so the most recent LoadData call
		/// decides where warnings go.
		/// </summary>
		private static XMLHeaderVM _headerInfo;

		/// <summary>
		/// Returns null when the node is skipped or an input file is missing; otherwise a DataSet
		/// with the header table at index 0 and the lines table at index 1, the order MapData
		/// expects.
		/// </summary>
		public override DataSet LoadData(XMLHeaderVM headerInfo)
		{
			if (SAF_T.Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, string.Empty))
			{
				return null;
			}
			_headerInfo = headerInfo;

			// Every listed export must exist in the client directory with the configured
			// extension; IntrariValuta is optional and checked separately below.
			var message = Helper.CheckMandatoryFileExists(headerInfo.PathToSagaClientDirectory, new List<string> { "RegistruJurnalCumulat", "RegistruJurnal",
				"Clienti", "Furnizori", "SituatieVanzari", "SituatieAprovizionari", "SituatieAprovizionariPrecedenta",
				"JurnalDeCumparari", "JurnalDeVanzari", "Intrari" }, headerInfo.ExcelType, this);
			if (!string.IsNullOrEmpty(message))
			{
				headerInfo.AddStatusMessage(message, ErrorType.Error);
				return null;
			}

			// All sheets are read into DataTables inside this block, so nothing after the engine
			// is disposed needs an open workbook.
			using (ExcelEngine excelEngine = new ExcelEngine())
			{
				IApplication application = excelEngine.Excel;
				application.DefaultVersion = ExcelVersion.Xlsx;

				DataTable exportedTransactions = GetData(headerInfo, application, "RegistruJurnalCumulat");
				// NDP is given the text transaction ID at the end of each iteration, so it is a
				// text column even when every document number in the export is a number.
				DataTable generalLedgerTransactions = exportedTransactions.Clone();
				// The type is changed on the empty clone before Load copies the rows in, because a
				// DataColumn's type cannot be changed once it holds data.
				generalLedgerTransactions.Columns["NDP"].DataType = typeof(string);
				generalLedgerTransactions.Load(exportedTransactions.CreateDataReader());
				var detailedGeneralLedgerTransactions = GetData(headerInfo, application, "RegistruJurnal");
				var clients = GetData(headerInfo, application, "Clienti");
				var suppliers = GetData(headerInfo, application, "Furnizori");
				var salesJournal = GetData(headerInfo, application, "SituatieVanzari");
				var purchasesJournal = GetData(headerInfo, application, "SituatieAprovizionari");
				var prevPurchasesJournal = GetData(headerInfo, application, "SituatieAprovizionariPrecedenta");
				var purchasesBookJournal = GetData(headerInfo, application, "JurnalDeCumparari");
				var salesBookJournal = GetData(headerInfo, application, "JurnalDeVanzari");

				// Keyed by the partner's analytic account so CONT_D/CONT_C values can be looked up
				// directly. ToDictionary throws if the same ANALITIC appears twice across clients
				// and suppliers. Keys are the cell objects, so lookups with account strings match
				// only where the ANALITIC cell was read as text.
				var tradingPartners = clients.AsEnumerable().Concat(suppliers.AsEnumerable()).ToDictionary(row => row["ANALITIC"], row => new TradingPartner(row["COD_FISCAL"], row["TARA"]));

				IEnumerable<DataRow> entries = GetData(headerInfo, application, "Intrari").AsEnumerable();
				// Currency entries are appended only when their export exists; both sets feed
				// vatEntries.
				if (System.IO.File.Exists(Path.Combine(headerInfo.PathToSagaClientDirectory, $"IntrariValuta{headerInfo.ExcelType}")))
					entries = entries.Concat(GetData(headerInfo, application, "IntrariValuta").AsEnumerable());
				// Document numbers of entries flagged TVAI = 1; an INTRARI header whose NDP is in
				// this list passes true as the appliesCashAccountingVAT argument of its detail
				// lines.
				var vatEntries = entries.Where(row => row["TVAI"].ToString() == "1").Select
					(row => row["NR_INTRARE"].ToString()).ToList();

				DataSet dataSet = new DataSet();
				// Adds partner and journal columns to the header table and makes it table 0; the
				// loop below fills CustomerID and SupplierID for each row.
				SetupGeneralLedgerEntriesTransactionTable(generalLedgerTransactions, clients, suppliers, dataSet);

				AddRowNumber(generalLedgerTransactions);

				// The lines table is added second, so it becomes table 1.
				DataTable generalLedgerTransactionLines = BuildGeneralLedgerEntriesTransactionLinesTables(dataSet);
				// lineID runs across the whole export, so every generated line gets a distinct
				// LineID; recordID restarts per header in branches that count detail lines and is
				// fixed at 1 and 2 for simple debit/credit pairs.
				int lineID = 0, recordID = 0;
				foreach (DataRow genLedgerTransactionRow in generalLedgerTransactions.Rows)
				{
					var fel_d = genLedgerTransactionRow["FEL_D"].ToString();
					var transactionId = genLedgerTransactionRow["NDP"].ToString();
					var creditAccount = genLedgerTransactionRow["CONT_C"].ToString();
					var debitAccount = genLedgerTransactionRow["CONT_D"].ToString();
					var categorie = genLedgerTransactionRow["CATEGORIE"].ToString();
					// The computed ID is written as NR on every line created for this header and
					// replaces NDP at the end of the iteration, which is what links lines to their
					// header.
					var uniqueTransactionID = ComputeTransactionID(genLedgerTransactionRow["ID_NOTA"].ToString(), transactionId, debitAccount, creditAccount, categorie);
					DataRow[] transactionDetailLines;
					// FEL_D is compared upper-cased, so the kind may appear in any case; kinds not
					// listed reach default and produce no lines, though NDP is still replaced.
					switch (fel_d.ToUpper())
					{
						case "INTRARI":
							// Compared with the raw document number, before NDP is replaced at the
							// end of the iteration.
							bool hasReverseVat = vatEntries.Contains(transactionId);
							PopulateTradingPartnerIDs(tradingPartners, genLedgerTransactionRow, headerInfo, debitAccount, creditAccount, JournalType.Intrari);
							transactionDetailLines = purchasesJournal.Select($"NR = '{transactionId}'");
							recordID = 0;
							// Example: an INTRARI row with debit 371 and credit 401.00005 takes
							// this path; each matching situation line yields a debit line carrying
							// its VAT and a credit line without tax, with RecordIDs 1,2 then 3,4
							// and so on.
							if (HasMultipleDetailLines(JournalType.Intrari, debitAccount, creditAccount))
							{
								TradingPartner supplier;
								// The supplier is found through the credit account; if it is
								// unknown, the fiscal code comparison below never matches, because
								// a cell's ToString is never null, and no lines are produced.
								tradingPartners.TryGetValue(genLedgerTransactionRow["CONT_C"].ToString(), out supplier);
								var filteredTransactionDetailLines = transactionDetailLines.Where(line => line["Cont"].ToString() == debitAccount && line["CATEGORIE"].ToString() == categorie && line["COD_FISCAL"].ToString() == supplier?.CodFiscal?.ToString()).ToArray();

								for (int i = 0; i < filteredTransactionDetailLines.Length; i++)
								{
									GenerateDetailLine(generalLedgerTransactionLines, purchasesBookJournal, genLedgerTransactionRow,
										filteredTransactionDetailLines[i], tradingPartners, uniqueTransactionID, ++recordID, ++lineID,
										JournalType.Intrari, DebitOrCredit.Debit, hasTaxAmount: true, hasReverseVat);

									GenerateDetailLine(generalLedgerTransactionLines, purchasesBookJournal, genLedgerTransactionRow,
										filteredTransactionDetailLines[i], tradingPartners, uniqueTransactionID, ++recordID, ++lineID,
										JournalType.Intrari, DebitOrCredit.Credit, hasTaxAmount: false, hasReverseVat);
								}
							}
							else
							{
								// Reached for a 401.x debit against 609: situation lines are
								// filtered by the credit account, amounts are negated, and tax
								// sits on the credit side.
								if (IsDiscount(JournalType.Intrari, debitAccount, creditAccount))
								{
									TradingPartner supplier;
									tradingPartners.TryGetValue(genLedgerTransactionRow["CONT_D"].ToString(), out supplier);
									var filteredTransactionDetailLines = transactionDetailLines.Where(line => line["Cont"].ToString() == creditAccount && line["CATEGORIE"].ToString() == categorie && line["COD_FISCAL"].ToString() == supplier?.CodFiscal?.ToString()).ToArray();
									recordID = 0;
									for (int i = 0; i < filteredTransactionDetailLines.Length; i++)
									{
										GenerateDetailLine(generalLedgerTransactionLines, purchasesBookJournal, genLedgerTransactionRow, filteredTransactionDetailLines[i],
											tradingPartners, uniqueTransactionID, ++recordID, ++lineID, JournalType.Intrari, DebitOrCredit.Debit, hasTaxAmount: false, appliesCashAccountingVAT: false, discount: true);

										GenerateDetailLine(generalLedgerTransactionLines, purchasesBookJournal, genLedgerTransactionRow,
											filteredTransactionDetailLines[i], tradingPartners, uniqueTransactionID, ++recordID, ++lineID,
											JournalType.Intrari, DebitOrCredit.Credit, hasTaxAmount: true, appliesCashAccountingVAT: false, discount: true);
									}
									// Leaves the switch so the single-pair path below is not also
									// run for a discount.
									break;
								}

								// The debit line uses only situation lines tied to this note
								// through ID_INTRARE, while the credit line below receives every
								// line of the document; both take the header SUMA as amount and
								// derive tax info from the header accounts.
								var interimTransactionDetailLines = transactionDetailLines.Where(line => line["ID_INTRARE"].ToString() == genLedgerTransactionRow["ID_NOTA"].ToString()).ToArray();
								GenerateDetailLine(genLedgerTransactionRow, interimTransactionDetailLines, generalLedgerTransactionLines, purchasesBookJournal,
									tradingPartners, uniqueTransactionID, 1, ++lineID, JournalType.Intrari, DebitOrCredit.Debit);

								GenerateDetailLine(genLedgerTransactionRow, transactionDetailLines, generalLedgerTransactionLines, purchasesBookJournal,
									tradingPartners, uniqueTransactionID, 2, ++lineID, JournalType.Intrari, DebitOrCredit.Credit);
							}

							break;

						case "IESIRI":
						case "EXPORT":
							// Preset here; PopulateTradingPartnerIDs then writes both partner
							// columns from the accounts.
							genLedgerTransactionRow["SupplierID"] = "0";
							// EXPORT is handled as Iesiri from here on, so tax codes are looked up
							// through the sales path.
							PopulateTradingPartnerIDs(tradingPartners, genLedgerTransactionRow, headerInfo, debitAccount, creditAccount, JournalType.Iesiri);
							transactionDetailLines = salesJournal.Select($"NR_IESIRE = '{transactionId}'");
							recordID = 0;

							if (HasMultipleDetailLines(JournalType.Iesiri, debitAccount, creditAccount))
							{
								// Sales lines are filtered by the credit account and category
								// only; unlike the purchase case, the partner's fiscal code is not
								// compared.
								var filteredTransactionDetailLines = transactionDetailLines.Where(line => line["Cont"].ToString() == creditAccount && line["CATEGORIE"].ToString() == categorie).ToList();
								for (int i = 0; i < filteredTransactionDetailLines.Count; i++)
								{
									GenerateDetailLine(generalLedgerTransactionLines, salesBookJournal, genLedgerTransactionRow,
										filteredTransactionDetailLines[i], tradingPartners, uniqueTransactionID, ++recordID, ++lineID,
										JournalType.Iesiri, DebitOrCredit.Debit, hasTaxAmount: false, appliesCashAccountingVAT: false);

									GenerateDetailLine(generalLedgerTransactionLines, salesBookJournal, genLedgerTransactionRow,
										filteredTransactionDetailLines[i], tradingPartners, uniqueTransactionID, ++recordID, ++lineID,
										JournalType.Iesiri, DebitOrCredit.Credit, hasTaxAmount: true, appliesCashAccountingVAT: false);
								}
							}
							else
							{
								// Same split as for purchases, matched through ID_IESIRE.
								var interimTransactionDetailLines = transactionDetailLines.Where(line => line["ID_IESIRE"].ToString() == genLedgerTransactionRow["ID_NOTA"].ToString()).ToArray();
								GenerateDetailLine(genLedgerTransactionRow, interimTransactionDetailLines, generalLedgerTransactionLines, salesBookJournal,
									tradingPartners, uniqueTransactionID, 1, ++lineID, JournalType.Iesiri, DebitOrCredit.Debit);

								GenerateDetailLine(genLedgerTransactionRow, transactionDetailLines, generalLedgerTransactionLines, salesBookJournal,
									tradingPartners, uniqueTransactionID, 2, ++lineID, JournalType.Iesiri, DebitOrCredit.Credit);
							}

							break;
						case "AMORTIZARE":
							PopulateTradingPartnerIDs(tradingPartners, genLedgerTransactionRow, headerInfo, debitAccount, creditAccount, JournalType.Amortizare);
							// Detail rows come from the detailed journal; each matching row yields
							// a debit and a credit line with its own SUMA and EXPLICATIE, while
							// tax info depends only on the header accounts.
							var detailedGeneralLedgerLinesFilter = GetDetailedGeneralLedgerLinesFilter(genLedgerTransactionRow, transactionId, debitAccount, creditAccount, categorie);
							var detailedGeneralLedgerLines = detailedGeneralLedgerTransactions.Select(detailedGeneralLedgerLinesFilter);
							recordID = 0;
							foreach (var detailedGeneralLedgerLine in detailedGeneralLedgerLines)
							{
								GenerateDetailLine(genLedgerTransactionRow, detailedGeneralLedgerLine, generalLedgerTransactionLines, tradingPartners,
									uniqueTransactionID, ++recordID, ++lineID, JournalType.Amortizare, DebitOrCredit.Debit);

								GenerateDetailLine(genLedgerTransactionRow, detailedGeneralLedgerLine, generalLedgerTransactionLines, tradingPartners,
									uniqueTransactionID, ++recordID, ++lineID, JournalType.Amortizare, DebitOrCredit.Credit);
							}
							break;

						// Handled like AMORTIZARE, but JournalType.Inchidere gives a 4426 credit
						// account the 380200 tax code.
						case "INCHIDERE":
							PopulateTradingPartnerIDs(tradingPartners, genLedgerTransactionRow, headerInfo, debitAccount, creditAccount, JournalType.Inchidere);
							detailedGeneralLedgerLinesFilter = GetDetailedGeneralLedgerLinesFilter(genLedgerTransactionRow, transactionId, debitAccount, creditAccount, categorie);
							detailedGeneralLedgerLines = detailedGeneralLedgerTransactions.Select(detailedGeneralLedgerLinesFilter);
							recordID = 0;
							foreach (var detailedGeneralLedgerLine in detailedGeneralLedgerLines)
							{
								GenerateDetailLine(genLedgerTransactionRow, detailedGeneralLedgerLine, generalLedgerTransactionLines, tradingPartners,
									uniqueTransactionID, ++recordID, ++lineID, JournalType.Inchidere, DebitOrCredit.Debit);

								GenerateDetailLine(genLedgerTransactionRow, detailedGeneralLedgerLine, generalLedgerTransactionLines, tradingPartners,
									uniqueTransactionID, ++recordID, ++lineID, JournalType.Inchidere, DebitOrCredit.Credit);
							}
							break;

						case "TVA - PLATA":
							PopulateTradingPartnerIDs(tradingPartners, genLedgerTransactionRow, headerInfo, debitAccount, creditAccount, JournalType.TVA_plata);
							// Looks first in the current purchase situation and falls back to the
							// previous period's one when the document is not found there.
							transactionDetailLines = purchasesJournal.Select($"NR = '{transactionId}'");
							if (transactionDetailLines.Length == 0)
							{
								transactionDetailLines = prevPurchasesJournal.Select($"NR = '{transactionId}'");
							}

							// With TVA_plata, a 4426 debit line gets one tax entry per tax code
							// found in these situation lines, so this is where settled VAT is
							// split by code.
							GenerateDetailLine(genLedgerTransactionRow, transactionDetailLines, generalLedgerTransactionLines, purchasesBookJournal,
								tradingPartners, uniqueTransactionID, 1, ++lineID, JournalType.TVA_plata, DebitOrCredit.Debit);

							GenerateDetailLine(genLedgerTransactionRow, transactionDetailLines, generalLedgerTransactionLines, purchasesBookJournal,
								tradingPartners, uniqueTransactionID, 2, ++lineID, JournalType.TVA_plata, DebitOrCredit.Credit);
							break;

						case "SALARII":
							// Handled like AMORTIZARE, under JournalType.Salarii.
							PopulateTradingPartnerIDs(tradingPartners, genLedgerTransactionRow, headerInfo, debitAccount, creditAccount, JournalType.Salarii);
							detailedGeneralLedgerLinesFilter = GetDetailedGeneralLedgerLinesFilter(genLedgerTransactionRow, transactionId, debitAccount, creditAccount, categorie);
							detailedGeneralLedgerLines = detailedGeneralLedgerTransactions.Select(detailedGeneralLedgerLinesFilter);
							recordID = 0;
							foreach (var detailedGeneralLedgerLine in detailedGeneralLedgerLines)
							{
								GenerateDetailLine(genLedgerTransactionRow, detailedGeneralLedgerLine, generalLedgerTransactionLines, tradingPartners,
									uniqueTransactionID, ++recordID, ++lineID, JournalType.Salarii, DebitOrCredit.Debit);

								GenerateDetailLine(genLedgerTransactionRow, detailedGeneralLedgerLine, generalLedgerTransactionLines, tradingPartners,
									uniqueTransactionID, ++recordID, ++lineID, JournalType.Salarii, DebitOrCredit.Credit);
							}
							break;

						case "BANCA":
						case "DECONTURI":
							PopulateTradingPartnerIDs(tradingPartners, genLedgerTransactionRow, headerInfo, debitAccount, creditAccount, JournalType.Altceva_decat_iesiri);
							// A plain pair from the header row: SUMA on each side, tax info from
							// the account prefixes under the generic journal type.
							GenerateDetailLine(genLedgerTransactionRow, generalLedgerTransactionLines, tradingPartners,
								uniqueTransactionID, 1, ++lineID, DebitOrCredit.Debit);

							GenerateDetailLine(genLedgerTransactionRow, generalLedgerTransactionLines, tradingPartners,
								uniqueTransactionID, 2, ++lineID, DebitOrCredit.Credit);
							break;

						case "BANCA - VALUTA":
						case "":
							PopulateTradingPartnerIDs(tradingPartners, genLedgerTransactionRow, headerInfo, debitAccount, creditAccount, JournalType.Altceva_decat_iesiri);
							// Uses the array overload with no detail lines and no journal, under
							// JournalType.Inchidere; unlike BANCA, a 4426 credit account here gets
							// tax code 380200. An empty FEL_D lands here too.
							GenerateDetailLine(genLedgerTransactionRow, Array.Empty<DataRow>(), generalLedgerTransactionLines, null, tradingPartners, uniqueTransactionID, 1, ++lineID,
								JournalType.Inchidere, DebitOrCredit.Debit);

							GenerateDetailLine(genLedgerTransactionRow, Array.Empty<DataRow>(), generalLedgerTransactionLines, null, tradingPartners, uniqueTransactionID, 2, ++lineID,
								JournalType.Inchidere, DebitOrCredit.Credit);
							break;

						case "CASA":
							PopulateTradingPartnerIDs(tradingPartners, genLedgerTransactionRow, headerInfo, debitAccount, creditAccount, JournalType.Altceva_decat_iesiri);
							GenerateDetailLine(genLedgerTransactionRow, generalLedgerTransactionLines, tradingPartners,
								uniqueTransactionID, 1, ++lineID, DebitOrCredit.Debit);

							GenerateDetailLine(genLedgerTransactionRow, generalLedgerTransactionLines, tradingPartners,
								uniqueTransactionID, 2, ++lineID, DebitOrCredit.Credit);
							break;

						case "DIVERSE":
							PopulateTradingPartnerIDs(tradingPartners, genLedgerTransactionRow, headerInfo, debitAccount, creditAccount, JournalType.Altceva_decat_iesiri);
							GenerateDetailLine(genLedgerTransactionRow, generalLedgerTransactionLines, tradingPartners,
								uniqueTransactionID, 1, ++lineID, DebitOrCredit.Debit);

							GenerateDetailLine(genLedgerTransactionRow, generalLedgerTransactionLines, tradingPartners,
								uniqueTransactionID, 2, ++lineID, DebitOrCredit.Credit);
							break;

						default:
							break;
					}

					// Replaced only after this header's lines are built: during processing NDP
					// still holds the document number, which the 612 tax rule reads, while
					// GetArendaTax searches NDP of header rows as the loop has left them.
					genLedgerTransactionRow["NDP"] = uniqueTransactionID;
				}

				return dataSet;
			}
		}

		/// <summary>
		/// Returns an empty list for a null or empty DataSet; otherwise one
		/// FlatGeneralLedgerEntries holding both tables, mapped by the base MapData under the names
		/// {class}Transactions and {class}TransactionLines.
		/// </summary>
		public override List<FlatGeneralLedgerEntries> MapData(XMLHeaderVM headerInfo, DataSet data)
		{
			if (data == null || data.Tables.Count == 0)
			{
				return new List<FlatGeneralLedgerEntries>();
			}


			// The totals are the sum of header SUMA values rounded to 2 decimals, 0 when there are
			// no headers. Debit and credit are set equal because each header is written as a
			// balanced debit/credit pair. For example, headers of 100.005 and 50 give 150.00 for
			// both totals; decimal rounding goes to even by default.
			var sum = data.Tables?[0]?.Compute("SUM(SUMA)", string.Empty);
			var totalDebit = Math.Round(sum == DBNull.Value ? 0 : Convert.ToDecimal(sum), 2);
			// NumberOfEntries counts header rows, not generated lines.
			var flatGeneralLedgerEntriesTotal = new FlatGeneralLedgerEntriesTotals()
			{
				NumberOfEntries = data.Tables?[0]?.Rows?.Count.ToString(),
				TotalDebit = totalDebit,
				TotalCredit = totalDebit,
			};

			// A single journal covers all entries; its ID is JID followed by the two-digit month
			// and two-digit year of the end date.
			var flatGeneralLedgerEntriesJournal = new FlatGeneralLedgerEntriesJournal()
			{
				Type = "Toate",
				JournalID = $"JID{headerInfo.EndDate:MMyy}",
				Description = $"Registru Jurnal {headerInfo.EndDate:MMyy}"
			};

			// Table 0 holds headers and table 1 lines, as built by LoadData.
			var flatGeneralLedgerEntriesTransactions = MapData<FlatGeneralLedgerEntriesTransaction>(data.Tables[0], $"{GetType().Name}Transactions");
			var flatGeneralLedgerEntriesTransactionLines = MapData<FlatGeneralLedgerEntriesTransactionLine>(data.Tables[1], $"{GetType().Name}TransactionLines");

			return new List<FlatGeneralLedgerEntries>() {
				new FlatGeneralLedgerEntries()
				{
					FlatGeneralLedgerEntriesTotals = flatGeneralLedgerEntriesTotal,
					FlatGeneralLedgerEntriesJournals = new List<FlatGeneralLedgerEntriesJournal>()  { flatGeneralLedgerEntriesJournal },
					FlatGeneralLedgerEntriesTransactions = flatGeneralLedgerEntriesTransactions,
					FlatGeneralLedgerEntriesTransactionLines = flatGeneralLedgerEntriesTransactionLines
				} };
		}

		/// <summary>
		/// Updates only the first model: each transaction gets the journal ID set in MapData and
		/// Period/PeriodYear from the end date, with Period carrying no leading zero (month 3 gives
		/// "3").
		/// </summary>
		public override List<FlatGeneralLedgerEntries> FixData(XMLHeaderVM headerInfo, List<FlatGeneralLedgerEntries> models)
		{
			FlatGeneralLedgerEntries model = models.FirstOrDefault();
			if (model != null)
			{
				model.FlatGeneralLedgerEntriesTransactions.ForEach(transaction =>
				{
					transaction.JournalID = model.FlatGeneralLedgerEntriesJournals[0].JournalID;
					transaction.Period = headerInfo.EndDate.Month.ToString();
					transaction.PeriodYear = headerInfo.EndDate.Year.ToString();
				});
			}
			return models;
		}

		/// <summary>
		/// Copies the four template sheets in the order WriteDataToExcel fills them: journals,
		/// transactions, lines, totals.
		/// </summary>
		protected override void CopyTemplateSheetsToDestinationWorkbook(IWorkbook sourceWorkbook, IWorkbook destWorkbook)
		{
			destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[0]);
			destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[1]);
			destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[2]);
			destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[3]);
		}

		protected override void WriteDataToExcel(List<FlatGeneralLedgerEntries> models, IWorkbook workbook)
		{
			FlatGeneralLedgerEntries generalLedgerEntriesData = models.FirstOrDefault();
			if (generalLedgerEntriesData != null)
			{
				WriteDataToExcelSheet(generalLedgerEntriesData.FlatGeneralLedgerEntriesJournals, workbook.Worksheets[0]);
				WriteDataToExcelSheet(generalLedgerEntriesData.FlatGeneralLedgerEntriesTransactions, workbook.Worksheets[1]);
				WriteDataToExcelSheet(generalLedgerEntriesData.FlatGeneralLedgerEntriesTransactionLines, workbook.Worksheets[2]);
				// Totals are wrapped in a one-item list because the sheet writer takes a list.
				WriteDataToExcelSheet(new List<FlatGeneralLedgerEntriesTotals>() { generalLedgerEntriesData.FlatGeneralLedgerEntriesTotals }, workbook.Worksheets[3]);
			}
		}

		/// <summary>
		/// Reads the first worksheet of {filename}{ExcelType} from the client directory, so
		/// ExcelType acts as the file extension. Column names come from the first row and
		/// Syncfusion detects column types. FileShare.ReadWrite lets the file be read while another
		/// program holds it open for writing. A missing file makes the FileStream constructor
		/// throw, which is why LoadData checks mandatory files first.
		/// </summary>
		private DataTable GetData(XMLHeaderVM headerInfo, IApplication application, string filename)
		{
			using (FileStream fileStream = new FileStream(Path.Combine(headerInfo.PathToSagaClientDirectory, $"{filename}{headerInfo.ExcelType}"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				IWorkbook workbook = application.Workbooks.Open(fileStream);
				IWorksheet worksheet = workbook.Worksheets[0];
				var dataTable = worksheet.ExportDataTable(1, 1, worksheet.Rows.Length, worksheet.Columns.Length, ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes);
				workbook.Close();
				return dataTable;
			}
		}

		/// <summary>
		/// Numbers existing rows 1..n in table order, the order the main loop walks; the
		/// autoincrement settings only matter for rows added later.
		/// </summary>
		private void AddRowNumber(DataTable generalLedgerTransactionsTable)
		{
			// Add and auto increment RowNumber
			generalLedgerTransactionsTable.Columns.Add("RowNumber", typeof(Int32));
			generalLedgerTransactionsTable.Columns["RowNumber"].AutoIncrement = true;
			generalLedgerTransactionsTable.Columns["RowNumber"].AutoIncrementSeed = 1;
			generalLedgerTransactionsTable.Columns["RowNumber"].AutoIncrementStep = 1;

			for (int i = 0; i < generalLedgerTransactionsTable.Rows.Count; i++)
			{
				generalLedgerTransactionsTable.Rows[i]["RowNumber"] = i + 1;
			}
		}

		/// <summary>
		/// CustomerID and SupplierID take the type of COD_FISCAL in the client and supplier
		/// exports; PopulateTradingPartnerIDs later stores encoded IDs or "0" in them.
		/// </summary>
		private static void SetupGeneralLedgerEntriesTransactionTable(DataTable generalLedgerTransactionsTable, DataTable clientTable, DataTable supplierTable, DataSet dataSet)
		{
			// Create General Leadger Transactions
			_ = generalLedgerTransactionsTable.Columns.Add("JournalID", typeof(string));
			_ = generalLedgerTransactionsTable.Columns.Add("CustomerID", clientTable.Columns["COD_FISCAL"].DataType);
			_ = generalLedgerTransactionsTable.Columns.Add("SupplierID", supplierTable.Columns["COD_FISCAL"].DataType);
			dataSet.Tables.Add(generalLedgerTransactionsTable);
		}

		/// <summary>
		/// The first seven columns are in the order GenerateDetailLine passes values to Rows.Add;
		/// the amount and tax columns after them are filled by name.
		/// </summary>
		private static DataTable BuildGeneralLedgerEntriesTransactionLinesTables(DataSet dataSet)
		{
			var generalLedgerTransactionLines = dataSet.Tables.Add("GeneralLedgerEntriesTransactionLines");
			_ = generalLedgerTransactionLines.Columns.Add("NR", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("LineID", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("RecordID", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("CONT", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("CustomerID", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("SupplierID", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("EXPLICATIE", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("DebitAmount", typeof(decimal));
			_ = generalLedgerTransactionLines.Columns.Add("DebitCurrencyCode", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("DebitCurrencyAmount", typeof(decimal));
			_ = generalLedgerTransactionLines.Columns.Add("CreditAmount", typeof(decimal));
			_ = generalLedgerTransactionLines.Columns.Add("CreditCurrencyCode", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("CreditCurrencyAmount", typeof(decimal));
			_ = generalLedgerTransactionLines.Columns.Add("TaxType", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("TaxCode", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("TaxAmount", typeof(decimal));
			_ = generalLedgerTransactionLines.Columns.Add("TaxCurrencyCode", typeof(string));
			_ = generalLedgerTransactionLines.Columns.Add("TaxCurrencyAmount", typeof(decimal));
			return generalLedgerTransactionLines;
		}

		private void PopulateTradingPartnerIDs(Dictionary<object, TradingPartner> tradingPartnerData, DataRow genLedgerTransactionRow,
			XMLHeaderVM headerInfo, string debitAccount, string creditAccount, JournalType journalType)
		{
			TradingPartner supplier = null, customer = null;
			// 401. and 404. accounts identify suppliers and 4111. accounts customers; a match on
			// the credit side overwrites one found on the debit side.
			if (debitAccount.StartsWith("401.") || debitAccount.StartsWith("404."))
			{
				tradingPartnerData.TryGetValue(debitAccount, out supplier);
			}
			else if (debitAccount.StartsWith("4111."))
			{
				tradingPartnerData.TryGetValue(debitAccount, out customer);
			}

			if (creditAccount.StartsWith("401.") || creditAccount.StartsWith("404."))
			{
				tradingPartnerData.TryGetValue(creditAccount, out supplier);
			}
			else if (creditAccount.StartsWith("4111."))
			{
				tradingPartnerData.TryGetValue(creditAccount, out customer);
			}

			var supplierCodFiscal = supplier?.CodFiscal?.ToString();
			var supplierTara = supplier?.Tara?.ToString();
			var customerCodFiscal = customer?.CodFiscal?.ToString();
			var customerTara = customer?.Tara?.ToString();

			// Whichever side stays unknown is filled with the reporting company itself. When both
			// are unknown, the company is the supplier for sales and the customer for every other
			// journal type, and the other side becomes "0". Example: a known 4111.00012 debit
			// against 707 gives that customer and the company as supplier.
			if (string.IsNullOrEmpty(customerCodFiscal) && string.IsNullOrEmpty(supplierCodFiscal))
			{
				if (journalType == JournalType.Iesiri)
				{
					supplierCodFiscal = headerInfo.RegistrationNumber;
					supplierTara = headerInfo.Country;
				}
				else
				{
					customerCodFiscal = headerInfo.RegistrationNumber;
					customerTara = headerInfo.Country;
				}
			}
			else if (string.IsNullOrEmpty(customerCodFiscal))
			{
				customerCodFiscal = headerInfo.RegistrationNumber;
				customerTara = headerInfo.Country;
			}
			else if (string.IsNullOrEmpty(supplierCodFiscal))
			{
				supplierCodFiscal = headerInfo.RegistrationNumber;
				supplierTara = headerInfo.Country;
			}

			// These names differ in case from CustomerID/SupplierID; DataTable column lookup falls
			// back to a case-insensitive match, so they write the columns added in
			// SetupGeneralLedgerEntriesTransactionTable.
			genLedgerTransactionRow["CustomerId"] = string.IsNullOrEmpty(customerCodFiscal) ? "0" : Helper.EncodeCompanyID(customerCodFiscal, customerTara);
			genLedgerTransactionRow["SupplierId"] = string.IsNullOrEmpty(supplierCodFiscal) ? "0" : Helper.EncodeCompanyID(supplierCodFiscal, supplierTara);
		}

		/// <summary>
		/// Chooses tax entries for one side of a header row from the synthetic account, the part of
		/// CONT_D or CONT_C before the first dot. Each entry is a tax type, code and amount; most
		/// accounts yield one fixed entry with amount 0. For 4426 the list can be empty when no
		/// code or unclassified VAT is found, and PopulateTaxInfos then leaves the line's tax
		/// columns unset. The header table is passed so dividend and rent tax can be read from
		/// other header rows.
		/// </summary>
		private List<(string taxType, string taxCode, object taxAmount)> ComputeDetailLineTaxInfo(DataRow genLedgerTransactionRow, DebitOrCredit debitOrCredit, JournalType journalType, DataRow[] transactionDetailLines = null, DataTable journalTable = null, DataTable generalLedgerEntriesTransactionsTable = null)
		{
			string column = debitOrCredit == DebitOrCredit.Debit ? "CONT_D" : "CONT_C";
			string accountCompleteID = genLedgerTransactionRow[column].ToString();
			string accountID = accountCompleteID?.Split('.')?[0];
			List<(string taxType, string taxCode, object taxAmount)> taxInfo = new List<(string taxType, string taxCode, object taxAmount)>();
			switch (accountID)
			{
				// On the credit side the amount is that of the matching 446.4 row found by
				// GetDividendTax; the debit side carries 0.
				case "457":

					if (debitOrCredit == DebitOrCredit.Debit)
					{
						taxInfo.Add((taxType: "604",
										taxCode: "604010",
										taxAmount: 0));
					}
					else if (debitOrCredit == DebitOrCredit.Credit)
					{
						taxInfo.Add((taxType: "604",
										taxCode: "604010",
										taxAmount: GetDividendTax(generalLedgerEntriesTransactionsTable, accountCompleteID)));
					}
					else
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					break;
				case "4423":
					if (debitOrCredit == DebitOrCredit.Debit)
					{
						taxInfo.Add((taxType: "301",
										taxCode: "000000",
										taxAmount: 0));
					}
					else if (debitOrCredit == DebitOrCredit.Credit)
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					else
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					break;
				case "4427":
					if (debitOrCredit == DebitOrCredit.Debit)
					{
						taxInfo.Add((taxType: "300",
										taxCode: "380200",
										taxAmount: 0));
					}
					else if (debitOrCredit == DebitOrCredit.Credit)
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					else
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					break;
				case "4426":

					// Each situation line's TVA is grouped by code. Codes from TryGetTaxCode go to
					// taxCodes; codes found only through the purchase journal go to
					// paymentTaxCodes, converted to payment codes when the credit account is
					// 4428.TP; lines with no code add to the unclassified total.
					if (debitOrCredit == DebitOrCredit.Debit && journalType == JournalType.TVA_plata)
					{
						var taxCodes = new Dictionary<string, decimal>();
						var paymentTaxCodes = new Dictionary<string, decimal>();
						decimal unclassifiedTaxAmount = 0;
						string creditAccountCompleteId = genLedgerTransactionRow["CONT_C"].ToString();
						for (int i = 0; i < transactionDetailLines.Length; i++)
						{
							var transactionDetailLine = transactionDetailLines[i];
							// Against 4428.TP the deducted amount counts as 0, so codes are still
							// listed but carry no amount.
							var vatDeductible =
							creditAccountCompleteId == "4428.TP"
							? 0 : Convert.ToDecimal(transactionDetailLine["TVA"]);

							string taxCode;
							if (TryGetTaxCode(transactionDetailLine, out taxCode))
							{
								if (taxCodes.ContainsKey(taxCode))
								{
									taxCodes[taxCode] += vatDeductible;
								}
								else
								{
									taxCodes.Add(taxCode, vatDeductible);
								}
							}
							else if (TryGetTaxCodeFromJournal(journalTable, transactionDetailLine, journalType, false, out taxCode))
							{
								if (creditAccountCompleteId == "4428.TP")
								{
									// Codes outside the three mapped ones become an empty string
									// and are grouped under that empty key.
									taxCode = ConvertTaxCodeToPaymentTaxCode(taxCode);
								}

								if (paymentTaxCodes.ContainsKey(taxCode))
								{
									paymentTaxCodes[taxCode] += vatDeductible;
								}
								else
								{
									paymentTaxCodes.Add(taxCode, vatDeductible);
								}
							}
							else
							{
								unclassifiedTaxAmount += Convert.ToDecimal(transactionDetailLine["TVA"]);
							}
						}

						// Example: two lines with TVA 19 and 5 sharing a direct code, plus a line
						// of TVA 9 with no code, give that code with 24 and 380101 with 9. The
						// first entry becomes the line's own tax, the rest extra rows.
						foreach (KeyValuePair<string, decimal> taxCodeKvp in taxCodes)
						{
							taxInfo.Add((taxType: "300",
											taxCode: taxCodeKvp.Key,
											taxAmount: taxCodeKvp.Value));
						}

						foreach (KeyValuePair<string, decimal> taxCodeKvp in paymentTaxCodes)
						{
							taxInfo.Add((taxType: "300",
											taxCode: taxCodeKvp.Key,
											taxAmount: taxCodeKvp.Value));
						}

						// Only a positive unclassified total adds the 380101 entry; a zero or
						// negative total adds nothing.
						if (unclassifiedTaxAmount > 0)
						{
							taxInfo.Add((taxType: "300",
											taxCode: "380101",
											taxAmount: creditAccountCompleteId == "4428.TP" ? 0 : unclassifiedTaxAmount));
						}
					}
					else if (debitOrCredit == DebitOrCredit.Credit && journalType == JournalType.Intrari)
					{
						var taxCodes = new HashSet<string>();
						for (int i = 0; i < transactionDetailLines.Length; i++)
						{
							var transactionDetailLine = transactionDetailLines[i];
							string taxCode;
							if (TryGetTaxCode(transactionDetailLine, out taxCode))
							{
								if (!taxCodes.Contains(taxCode))
								{
									taxCodes.Add(taxCode);
								}
							}
						}

						foreach (var taxCode in taxCodes)
						{
							taxInfo.Add((taxType: "300",
											taxCode: taxCode,
											taxAmount: 0));
						}
					}
					else if (debitOrCredit == DebitOrCredit.Credit && journalType == JournalType.Inchidere)
					{
						taxInfo.Add((taxType: "300",
										taxCode: "380200",
										taxAmount: 0));
					}
					else
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					break;
				// Every path for 4428 yields the neutral 000/000000 entry.
				case "4428":
					if (accountCompleteID == "4428" && debitOrCredit == DebitOrCredit.Debit)
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					else if (accountCompleteID.ToLower() == "4428.tp" && debitOrCredit == DebitOrCredit.Debit)
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					else
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					break;
				// Each of these accounts maps to one fixed tax type with code 000000 and amount 0,
				// whichever side it is on.
				case "4315":
					taxInfo.Add((taxType: "412",
									taxCode: "000000",
									taxAmount: 0));
					break;
				case "4316":
					taxInfo.Add((taxType: "432",
									taxCode: "000000",
									taxAmount: 0));
					break;
				case "436":

					taxInfo.Add((taxType: "480",
									taxCode: "000000",
									taxAmount: 0));
					break;
				case "444":
					taxInfo.Add((taxType: "602",
									taxCode: "000000",
									taxAmount: 0));
					break;
				// Only 446.4 (604/604010) and 446.ARENDA, matched case-insensitively (619), get a
				// specific type; other 446 analytics are neutral.
				case "446":
					if (accountCompleteID == "446.4" && debitOrCredit == DebitOrCredit.Debit)
					{
						taxInfo.Add((taxType: "604",
										taxCode: "604010",
										taxAmount: 0));
					}
					else if (accountCompleteID == "446.4" && debitOrCredit == DebitOrCredit.Credit)
					{
						taxInfo.Add((taxType: "604",
										taxCode: "604010",
										taxAmount: 0));
					}
					else if (accountCompleteID.ToUpper() == "446.ARENDA" && debitOrCredit == DebitOrCredit.Debit)
					{
						taxInfo.Add((taxType: "619",
										taxCode: "000000",
										taxAmount: 0));
					}
					else if (accountCompleteID.ToUpper() == "446.ARENDA" && debitOrCredit == DebitOrCredit.Credit)
					{
						taxInfo.Add((taxType: "619",
										taxCode: "000000",
										taxAmount: 0));
					}
					else
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					break;
				case "612":

					// A 612 debit against a 401 account takes its tax amount from the matching
					// 446.ARENDA row that GetArendaTax finds for this document number and that
					// account.
					if (debitOrCredit == DebitOrCredit.Debit)
					{
						// 612 = 401
						var creditAccountCompleteId = genLedgerTransactionRow["CONT_C"].ToString();
						var creditAccountId = creditAccountCompleteId?.Split('.')?[0];
						if (creditAccountId == "401")
						{
							var docNr = genLedgerTransactionRow["NDP"].ToString();
							taxInfo.Add((taxType: "619",
											taxCode: "000000",
											taxAmount: GetArendaTax(generalLedgerEntriesTransactionsTable, docNr, creditAccountCompleteId)));
						}
						else
						{
							taxInfo.Add((taxType: "000",
											taxCode: "000000",
											taxAmount: 0));
						}
					}
					else if (debitOrCredit == DebitOrCredit.Credit)
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					else
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					break;
				// 447.0, 4481.0 and 4481.1 get fixed types on either side; other analytics of
				// these accounts are neutral.
				case "447":
					if (accountCompleteID == "447.0")
					{
						taxInfo.Add((taxType: "810",
										taxCode: "000000",
										taxAmount: 0));
					}
					else
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					break;
				case "4481":
					if (accountCompleteID == "4481.0")
					{
						taxInfo.Add((taxType: "910",
										taxCode: "000000",
										taxAmount: 0));
					}
					else if (accountCompleteID == "4481.1")
					{
						taxInfo.Add((taxType: "912",
										taxCode: "000000",
										taxAmount: 0));
					}
					else
					{
						taxInfo.Add((taxType: "000",
										taxCode: "000000",
										taxAmount: 0));
					}
					break;
				default:
					taxInfo.Add((taxType: "000",
									taxCode: "000000",
									taxAmount: 0));
					break;
			}

			return taxInfo;
		}

		/// <summary>
		/// Maps three codes to their counterparts by changing the fourth digit from 3 to 1 (301301
		/// gives 301101); any other code gives an empty string.
		/// </summary>
		private string ConvertTaxCodeToPaymentTaxCode(string taxCode)
		{
			switch (taxCode)
			{
				case "301301":
					return "301101";

				case "301302":
					return "301102";

				case "301303":
					return "301103";

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Builds one line from one situation line: VALOARE, negated for discounts, goes on the
		/// chosen side and DENUMIRE becomes the explanation. Unlike the other overloads, the tax
		/// type comes from the line's TIP column rather than from the account, and the tax amount
		/// is the line's TVA only when hasTaxAmount is set.
		/// </summary>
		private void GenerateDetailLine(DataTable generalLedgerEntriesTransactionLinesTable, DataTable journalTable, DataRow genLedgerTransactionRow, DataRow transactionDetailLine, Dictionary<object, TradingPartner> tradingPartnerData, string transactionId,
			int recordId, int lineId, JournalType journalType, DebitOrCredit debitOrCredit,
			bool hasTaxAmount, bool appliesCashAccountingVAT, bool discount = false)
		{
			string column = debitOrCredit == DebitOrCredit.Debit ? "CONT_D" : "CONT_C";

			string accountCompleteID = genLedgerTransactionRow[column].ToString();
			var amount = transactionDetailLine["VALOARE"];
			if (discount)
			{
				// Convert.ToDecimal throws on DBNull, so a discount line needs a VALOARE value.
				amount = Convert.ToDecimal(amount) * (-1);
			}

			var details = transactionDetailLine["DENUMIRE"].ToString();

			// Rows.Add fills NR, LineID, RecordID, CONT, CustomerID, SupplierID and EXPLICATIE in
			// column order; other columns start null and are set by name below. Partner IDs are
			// copied from the header row as PopulateTradingPartnerIDs left them.
			DataRow newRow = generalLedgerEntriesTransactionLinesTable.Rows.Add(transactionId,
				 lineId,
				 recordId,
				 Helper.EncodeAccountID(accountCompleteID),
				 genLedgerTransactionRow["CustomerID"],
				 genLedgerTransactionRow["SupplierID"],
				 details ?? "");
			// The column name is built from the enum value's name, so Debit writes DebitAmount and
			// Credit writes CreditAmount, leaving the other side null. Amounts are in RON, so the
			// currency amount equals the amount.
			newRow[$"{debitOrCredit}Amount"] = amount;
			newRow[$"{debitOrCredit}CurrencyCode"] = "RON";
			newRow[$"{debitOrCredit}CurrencyAmount"] = amount;

			string taxCode = null;
			string taxcode1, taxcode2;
			// A code read directly from the situation line wins; the journal lookup is tried only
			// when that fails.
			if (TryGetTaxCode(transactionDetailLine, out taxcode1))
			{
				taxCode = taxcode1;
			}
			else if (TryGetTaxCodeFromJournal(journalTable, transactionDetailLine, journalType, appliesCashAccountingVAT, out taxcode2))
			{
				taxCode = taxcode2;
			}

			// TIP equal to N in any case gives type 000; any other TIP, including empty, gives
			// 300.
			newRow["TaxType"] = transactionDetailLine["TIP"].ToString().ToUpper() == "N" ? "000" : "300";
			newRow["TaxCode"] = taxCode;

			// Each type/code pair written on a line is registered in TaxTable with the partner's
			// country.
			AddTaxTableEntry(genLedgerTransactionRow, tradingPartnerData, column, newRow["TaxType"].ToString(), newRow["TaxCode"].ToString());

			if (hasTaxAmount)
			{
				var taxAmount = transactionDetailLine["TVA"];
				newRow["TaxAmount"] = taxAmount;
				newRow["TaxCurrencyCode"] = "RON";
				newRow["TaxCurrencyAmount"] = taxAmount;
			}
			else
			{
				newRow["TaxAmount"] = 0;
				newRow["TaxCurrencyCode"] = "RON";
				newRow["TaxCurrencyAmount"] = 0;
			}
		}

		/// <summary>
		/// Builds one line for the whole header: amount is the header SUMA, explanation its
		/// EXPLICATIE, and tax entries come from ComputeDetailLineTaxInfo with the situation lines
		/// and journal passed in. Used by the single-pair INTRARI/IESIRI paths, TVA - PLATA and
		/// BANCA - VALUTA.
		/// </summary>
		private void GenerateDetailLine(DataRow genLedgerTransactionRow, DataRow[] transactionDetailLines, DataTable generalLedgerEntriesTransactionLinesTable, DataTable journalTable, Dictionary<object, TradingPartner> tradingPartnerData, string transactionId,
			int recordId, int lineId, JournalType journalType, DebitOrCredit debitOrCredit)
		{
			string column = debitOrCredit == DebitOrCredit.Debit ? "CONT_D" : "CONT_C";
			var taxInfos = ComputeDetailLineTaxInfo(genLedgerTransactionRow, debitOrCredit, journalType, transactionDetailLines, journalTable, genLedgerTransactionRow.Table);

			string accountCompleteID = genLedgerTransactionRow[column].ToString();
			var amount = genLedgerTransactionRow["SUMA"];
			DataRow lineItem = generalLedgerEntriesTransactionLinesTable.Rows.Add(transactionId,
				lineId,
				recordId,
				Helper.EncodeAccountID(accountCompleteID),
				genLedgerTransactionRow["CustomerID"],
				genLedgerTransactionRow["SupplierID"],
				$"{genLedgerTransactionRow["EXPLICATIE"]}");
			lineItem[$"{debitOrCredit}Amount"] = amount;
			lineItem[$"{debitOrCredit}CurrencyCode"] = "RON";
			lineItem[$"{debitOrCredit}CurrencyAmount"] = amount;
			PopulateTaxInfos(genLedgerTransactionRow, generalLedgerEntriesTransactionLinesTable, tradingPartnerData, lineId, taxInfos, column, lineItem);
		}

		/// <summary>
		/// Builds one line from a detailed journal row for AMORTIZARE, INCHIDERE and SALARII:
		/// amount and explanation come from that row, account and partners from the header. No
		/// situation lines or journal are passed, so tax entries depend only on the header account
		/// and journal type.
		/// </summary>
		private void GenerateDetailLine(DataRow genLedgerTransactionRow, DataRow detailedGeneralLedgerTransactionRow, DataTable generalLedgerEntriesTransactionLinesTable, Dictionary<object, TradingPartner> tradingPartnerData, string transactionId,
			int recordId, int lineId, JournalType journalType, DebitOrCredit debitOrCredit)
		{
			string column = debitOrCredit == DebitOrCredit.Debit ? "CONT_D" : "CONT_C";

			var taxInfos = ComputeDetailLineTaxInfo(genLedgerTransactionRow, debitOrCredit, journalType, Array.Empty<DataRow>(), null, genLedgerTransactionRow.Table);
			string accountCompleteID = genLedgerTransactionRow[column].ToString();
			var amount = detailedGeneralLedgerTransactionRow["SUMA"];
			DataRow lineItem = generalLedgerEntriesTransactionLinesTable.Rows.Add(transactionId,
				lineId,
				recordId,
				Helper.EncodeAccountID(accountCompleteID),
				genLedgerTransactionRow["CustomerID"],
				genLedgerTransactionRow["SupplierID"],
				$"{detailedGeneralLedgerTransactionRow["EXPLICATIE"]}");
			lineItem[$"{debitOrCredit}Amount"] = amount;
			lineItem[$"{debitOrCredit}CurrencyCode"] = "RON";
			lineItem[$"{debitOrCredit}CurrencyAmount"] = amount;

			PopulateTaxInfos(genLedgerTransactionRow, generalLedgerEntriesTransactionLinesTable, tradingPartnerData, lineId, taxInfos, column, lineItem);
		}

		/// <summary>
		/// Builds one line for BANCA, DECONTURI, CASA and DIVERSE from the header row alone, with
		/// tax entries computed under the generic journal type.
		/// </summary>
		private void GenerateDetailLine(DataRow genLedgerTransactionRow, DataTable generalLedgerEntriesTransactionLinesTable, Dictionary<object, TradingPartner> tradingPartnerData, string transactionId,
			int recordId, int lineId, DebitOrCredit debitOrCredit)
		{
			string column = debitOrCredit == DebitOrCredit.Debit ? "CONT_D" : "CONT_C";

			var taxInfos = ComputeDetailLineTaxInfo(genLedgerTransactionRow, debitOrCredit, JournalType.Altceva_decat_iesiri, Array.Empty<DataRow>(), null, genLedgerTransactionRow.Table);
			string accountCompleteID = genLedgerTransactionRow[column].ToString();
			var amount = genLedgerTransactionRow["SUMA"];
			DataRow lineItem = generalLedgerEntriesTransactionLinesTable.Rows.Add(transactionId,
				lineId,
				recordId,
				Helper.EncodeAccountID(accountCompleteID),
				genLedgerTransactionRow["CustomerID"],
				genLedgerTransactionRow["SupplierID"],
				$"{genLedgerTransactionRow["EXPLICATIE"]}");
			lineItem[$"{debitOrCredit}Amount"] = amount;
			lineItem[$"{debitOrCredit}CurrencyCode"] = "RON";
			lineItem[$"{debitOrCredit}CurrencyAmount"] = amount;

			PopulateTaxInfos(genLedgerTransactionRow, generalLedgerEntriesTransactionLinesTable, tradingPartnerData, lineId, taxInfos, column, lineItem);
		}


		/// <summary>
		/// &amp;&amp; binds tighter than ||, so this holds for an Intrari header crediting a
		/// 401./404. account unless the debit is exactly 4426, 4428.TP or 612, or for an
		/// Iesiri/Export header debiting a 4111. account unless the credit is 4427. Example: Iesiri
		/// with 4111.0001 = 4427 is false, so that VAT part of a sale becomes one header-level
		/// pair.
		/// </summary>
		private static bool HasMultipleDetailLines(JournalType journalType, string debitAccount, string creditAccount)
		{
			return (creditAccount?.StartsWith("401.") == true
				|| creditAccount.StartsWith("404.")
				) && journalType == JournalType.Intrari && debitAccount != "4426" && debitAccount != "4428.TP" && debitAccount != "612"
				|| debitAccount?.StartsWith("4111.") == true
				&& (journalType == JournalType.Iesiri || journalType == JournalType.Export) && creditAccount != "4427";
		}

		/// <summary>
		/// A 401.x debit against 609 never satisfies HasMultipleDetailLines, which is why LoadData
		/// tests this in its else branch.
		/// </summary>
		private static bool IsDiscount(JournalType journalType, string debitAccount, string creditAccount)
		{
			return (journalType == JournalType.Intrari && debitAccount?.StartsWith("401.") == true && creditAccount == "609");
		}

		/// <summary>
		/// The first tax entry is written on the line itself; each further entry is added as an
		/// extra row with an empty NR and the same LineID, carrying only tax columns. An empty list
		/// leaves the line's tax columns null.
		/// </summary>
		private static void PopulateTaxInfos(DataRow genLedgerTransactionRow, DataTable generalLedgerEntriesTransactionLinesTable, Dictionary<object, TradingPartner> tradingPartnerData, int lineId, List<(string taxType, string taxCode, object taxAmount)> taxInfos, string accountColumn, DataRow row)
		{
			if (taxInfos.Count > 0)
			{
				PopulateTaxInfo(genLedgerTransactionRow, tradingPartnerData, accountColumn, row, taxInfos[0]);
			}

			for (int i = 1; i < taxInfos.Count; i++)
			{
				var rowToUpdate = generalLedgerEntriesTransactionLinesTable.Rows.Add(string.Empty, lineId);
				PopulateTaxInfo(genLedgerTransactionRow, tradingPartnerData, accountColumn, rowToUpdate, taxInfos[i]);
			}
		}

		/// <summary>
		/// TaxCurrencyAmount copies TaxAmount because every amount is in RON; the pair is then
		/// registered in TaxTable.
		/// </summary>
		private static void PopulateTaxInfo(DataRow genLedgerTransactionRow, Dictionary<object, TradingPartner> tradingPartnerData, string accountColumn, DataRow row, (string taxType, string taxCode, object taxAmount) taxInfo)
		{
			row["TaxType"] = taxInfo.taxType;
			row["TaxCode"] = taxInfo.taxCode;
			row["TaxAmount"] = taxInfo.taxAmount;
			row["TaxCurrencyCode"] = "RON";
			row["TaxCurrencyAmount"] = row["TaxAmount"];
			AddTaxTableEntry(genLedgerTransactionRow, tradingPartnerData, accountColumn, row["TaxType"].ToString(), row["TaxCode"].ToString());
		}

		/// <summary>
		/// Finds the journal row matching the situation line and derives the code from its COD:
		/// sales codes for Iesiri, purchase codes otherwise, with the cash-accounting flag. A
		/// warning goes through _headerInfo only when a journal row was found but gave no code; a
		/// missing journal row returns false without a message.
		/// </summary>
		private bool TryGetTaxCodeFromJournal(DataTable journalTable, DataRow transactionDetailRow, JournalType journalType, bool appliesCashAccountingVAT, out string taxcode)
		{
			taxcode = null;
			var journalRow = GetMatchingJurnalRow(transactionDetailRow, journalTable, journalType);
			if (journalRow != null)
			{
				taxcode = journalType == JournalType.Iesiri ? ComputeSalesTaxCode(journalRow["COD"].ToString()) : ComputePurchaseTaxCode(journalRow["COD"].ToString(), appliesCashAccountingVAT);
			}

			if (string.IsNullOrEmpty(taxcode))
			{
				if (journalRow != null)
					_headerInfo.AddStatusMessage($"GeneralLedgerEntries: Nu se poate determina TaxCode-ul pentru inregistrarea din registru jurnal: COD: {journalRow["COD"]} DATA: {journalRow["DATA"]} NR: {journalRow["NR"]} DENUMIRE: {journalRow["DENUMIRE"]}", ErrorType.Warning);
			}
			return !string.IsNullOrEmpty(taxcode);
		}

		/// <summary>
		/// Looks up the first journal row whose NR equals the header's NDP and outputs its value
		/// for column, or null when there is no row; the result tells whether a row was found.
		/// </summary>
		private bool TryGetDataFromJournal(DataTable journalTable, DataRow genLedgerTransactionRow, string column, out object value)
		{
			var journalRow = journalTable.Select($"NR = '{genLedgerTransactionRow["NDP"]}'").FirstOrDefault();
			value = journalRow?[column];
			return journalRow != null;
		}


		/// <summary>
		/// Example: with headers 117 = 457.1 and 457.1 = 446.4 of SUMA 80, the credit line of 457.1
		/// gets tax amount 80. Only the first matching row counts; with none the amount is 0.
		/// </summary>
		private object GetDividendTax(DataTable generalLedgerEntriesTransactionsTable, string account)
		{
			var dividend = generalLedgerEntriesTransactionsTable
				.Select($"CONT_D = '{account}' AND CONT_C = '446.4'")
				.FirstOrDefault();

			return dividend == null ? 0 : dividend["SUMA"];
		}

		/// <summary>
		/// Picks the first header row moving this account to 446.ARENDA whose NDP contains
		/// -{document}-{account}-446.ARENDA-, so the match is against NDP as the main loop has left
		/// it at this point; with no match the amount is 0.
		/// </summary>
		private object GetArendaTax(DataTable generalLedgerEntriesTransactionsTable, string nrDoc, string account)
		{
			var arenda = generalLedgerEntriesTransactionsTable
				.Select($"CONT_D = '{account}' AND CONT_C = '446.ARENDA'")
				.Where(line => line["NDP"].ToString().Contains($"-{nrDoc}-{account}-446.ARENDA-"))
				.FirstOrDefault();

			return arenda == null ? 0 : arenda["SUMA"];
		}

		/// <summary>
		/// Builds a DataTable.Select filter for the detailed journal: empty values become IS NULL
		/// tests, since a DBNull cell reads as an empty string; accounts may match either the CONT
		/// or the ID_CONT column; ID_NOTA must match as well. Example: document 15, 6811 = 2813
		/// with no category gives NDP = '15' AND (CONT_D = '6811' OR ID_CONT_D = '6811') AND
		/// (CONT_C = '2813' OR ID_CONT_C = '2813') AND CATEGORIE is NULL AND the ID_NOTA test.
		/// </summary>
		private static string GetDetailedGeneralLedgerLinesFilter(DataRow genLedgerTransactionRow, string nrDoc, string debitAccount, string creditAccount, string categorie)
		{
			string qNr = string.IsNullOrEmpty(nrDoc) ? "NDP is NULL" : $"NDP = '{nrDoc}'";
			string qDebitAccount = string.IsNullOrEmpty(debitAccount) ? "CONT_D is NULL" : $"(CONT_D = '{debitAccount}' OR ID_CONT_D = '{debitAccount}')";
			string qCreditAccount = string.IsNullOrEmpty(creditAccount) ? "CONT_C is NULL" : $"(CONT_C = '{creditAccount}' OR ID_CONT_C = '{creditAccount}')";
			string qCategorie = string.IsNullOrEmpty(categorie) ? "CATEGORIE is NULL" : $"CATEGORIE = '{categorie}'";

			return $"{qNr} AND {qDebitAccount} AND {qCreditAccount} AND {qCategorie} AND ID_NOTA = '{genLedgerTransactionRow["ID_NOTA"]}'";
		}

		/// <summary>
		/// Looks up the partner by the line's own account and registers the type/code with that
		/// partner's country, using RO when the account is not a known partner or has no country.
		/// </summary>
		private static void AddTaxTableEntry(DataRow genLedgerTransactionRow, Dictionary<object, TradingPartner> tradingPartnerData, string accountColumn, string taxType, string taxCode)
		{
			TradingPartner tradingPartner = null;
			tradingPartnerData?.TryGetValue(genLedgerTransactionRow[accountColumn].ToString(), out tradingPartner);
			var countryValue = tradingPartner?.Tara?.ToString();
			var countryCode = !string.IsNullOrWhiteSpace(countryValue) ? countryValue : "RO";
			TaxTable.AddTaxTableEntry(taxType, taxCode, countryCode);
		}
	}
}

/*
 * Turns a general-ledger export plus customer, supplier, purchase and sales spreadsheets into
 * journal, transaction and transaction-line tables, then into flat models written to a four-sheet
 * workbook. LoadData reads the files, builds the partner VAT maps and the journal id map, and
 * hands the filtered lines to ProcesTransactionsAndDetailLines, which sends each journal to one
 * grouping strategy. Every strategy keeps a split only when all its groups net to zero, adds a
 * transaction row, and passes the lines to ProcessTransactionDetailLines for ids, accounts, debit
 * or credit and VAT. LoadData sets the static _headerInfo that the VAT helpers report through, and
 * one lineId counter runs by ref through every strategy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;
using Syncfusion.XlsIO;

namespace SAF_T.TIP.Implementations
{
    /// <summary>
    /// Supplies the load, map, fix and workbook overrides for the FlatGeneralLedgerEntries model,
    /// plus private helpers that serve only LoadData. The class holds no instance state. Its single
    /// field is the static _headerInfo, and every other value, including the shared lineId counter,
    /// moves between helpers as parameters.
    /// </summary>
    public class GeneralLedgerEntries:BaseWriter<FlatGeneralLedgerEntries>, ITipWriter
    {
        /// <summary>
        /// Static, so each LoadData run overwrites it. The VAT helpers report their warnings
        /// through it.
        /// </summary>
        private static XMLHeaderVM _headerInfo;
        /// <summary>
        /// Returns three tables named Journals, Transactions and TransactionDetailLines, in that
        /// order, or null when the node is switched off or an input file is absent. Along the way
        /// it loads five spreadsheets, builds partner VAT maps keyed by trimmed id, drops GL lines
        /// lacking a journal id or created time, numbers the journals, and pins MTL and FUNDING to
        /// one fixed supplier. It then builds journals and transactions from the same filtered
        /// lines. Journals whose lines cannot be balanced are left out and reported as warnings in
        /// headerInfo.
        /// </summary>
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            // The node can be switched off through the header comment, and returning null then
            // leads to empty output in MapData.
            if (Helper.ShouldSkipNode(this.GetType().Name,headerInfo.HeaderComment))
            {
                return null;
            }
            // The static field must be set before any grouping runs. ComputeTradingPartnerIds,
            // AllocateVat and the VAT allocation routines read _headerInfo rather than a
            // parameter, both for the company registration number and for their warnings.
            _headerInfo = headerInfo;

            // All five inputs are checked up front, including SalesAndRebillJournals, which is
            // only opened much later by the invoice-number step. GetData builds each path as the
            // directory plus the name plus headerInfo.ExcelType, so this list must use the same
            // bare names that GetData is called with.
            string errorMessage = Helper.CheckMandatoryFileExists(headerInfo.PathToTipClientDirectory, new List<string> { "GLE", "Customers", "Suppliers", "PurchaseLines", "SalesAndRebillJournals" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                headerInfo.AddStatusMessage(errorMessage, ErrorType.Error);
                // A missing input file stops the whole load. The error goes to the status messages
                // instead of being thrown.
                return null;
            }

            // The engine is disposed at the end of this block. Its application object is passed
            // down to ProcesTransactionsAndDetailLines, where the invoice-number step reads one
            // more file, so every GetData call has to happen before the block ends.
            using (ExcelEngine excelEngine = new ExcelEngine())
            {
                IApplication application = excelEngine.Excel;
                application.DefaultVersion = ExcelVersion.Xlsx;
                // Worksheet 0 of the GL file is read with column names only, without
                // DetectColumnTypes, unlike the partner and purchase files. The result comes back
                // as a new table sorted on journal id, then created time.
                DataTable generalLedgerTransactionDetailLines = GetData(headerInfo, application, "GLE", false, 0, "Journal Id, Created Date Time");

                // A customers, suppliers or purchase lines file with no valid row gives an empty
                // table.
                DataTable customers = Helper.Filter(GetData(headerInfo, application, "Customers", detectColumns: true), Customers.IsLegitCustomerRow);
                // Columns are renamed by position, so the customers export must keep id, VAT and
                // country in columns 1, 3 and 5.
                customers.Columns[1].ColumnName = "CustomerId";
                customers.Columns[3].ColumnName = "VAT";
                customers.Columns[5].ColumnName = "Country";
                // Suppliers are filtered like customers, but their columns are not renamed. The
                // supplier map below reads them by position instead, with the id in column 1, VAT
                // in column 3 and country in column 5, so the suppliers export must keep that
                // layout.
                DataTable suppliers = Helper.Filter(GetData(headerInfo, application, "Suppliers", detectColumns: true), Suppliers.IsLegitSupplierRow);
                // Copy gives a separate DataTable with the same schema and rows. The purchase
                // lines are passed through every grouping strategy, but only AllocateVat queries
                // them, with a Select filter on invoice number and base amount, and only for
                // MSD_AP_DISTRIBUTION transactions.
                DataTable purchaseInvoiceLines = GetData(headerInfo, application, "PurchaseLines", detectColumns: true).Copy();
                // The distinct copy over id, VAT and country removes exact duplicates before
                // ToDictionary. Two customer rows with the same id but different VAT or country
                // would still throw.
                var clientsVatInfo = new DataView(customers).ToTable(true, "CustomerId", "VAT", "Country") //distinct
                                            .AsEnumerable()
                                            .ToDictionary(
                                                row => row[0]?.ToString().Trim(),
                                                row => new TradingPartner(row[1], row[2]));

                // No distinct step here, so a supplier id that appears twice makes ToDictionary
                // throw.
                var suppliersVatInfo = suppliers.AsEnumerable()
                                           .ToDictionary(
                                                row => row[1]?.ToString().Trim(),
                                                row => new TradingPartner(row[3], row[5]));

                // Lines without a journal id or created time are dropped from all later
                // processing. If none remain, CopyToDataTable throws.
                DataTable distinctTransactionsTypes = generalLedgerTransactionDetailLines.Select("[Journal Id] IS NOT NULL AND [Created Date Time] IS NOT NULL").CopyToDataTable();

                // The map is built from the filtered lines, so a journal whose lines all lack an
                // id or time gets no entry and no Journals row. Every later journalIDsMap lookup
                // uses ids taken from these same lines. The exception is the invoice-number step,
                // which looks up SALES_JOURNAL and REBILL_JOURNAL by name.
                Dictionary<string, string> journalIDsMap = BuildjournalIDsMap(headerInfo, distinctTransactionsTypes);
                // MTL and FUNDING lines get a fixed vendor number, so the transactions built from
                // them resolve to the supplier added just below.
                foreach (DataRow detailLine in distinctTransactionsTypes.Select("[Journal Id]='MTL' OR [Journal Id]='FUNDING'"))
                {
                    // Writing into the filtered copy leaves the loaded GL table unchanged. The
                    // constant must stay identical to the key added to suppliersVatInfo below,
                    // because ComputeTradingPartnerIds finds the supplier by this trimmed vendor
                    // number once MTL and FUNDING are grouped by sequence number.
                    detailLine.SetField("vendor number", "NL852911889B01");
                }
                // Add throws if the suppliers file already contains this key.
                suppliersVatInfo.Add("NL852911889B01",new TradingPartner("NL852911889B01","NL"));


                // ProcessJournals sees every filtered line. Each journal therefore gets a Journals
                // row even when its lines later fail to balance and are left out of the
                // transaction tables.
                DataTable generalLedgerJournalsProcessedTable = ProcessJournals(distinctTransactionsTypes, journalIDsMap);
                (DataTable generalLedgerTransactionProcessedTable, DataTable generalLedgerTransactionDetailLinesProcessedTable) = ProcesTransactionsAndDetailLines(headerInfo, application,
                                                                                                                                      distinctTransactionsTypes,
                                                                                                                                      clientsVatInfo, suppliersVatInfo, journalIDsMap,
                                                                                                                                      purchaseInvoiceLines);
                
                // The names label the tables, but MapData reads them by index. The order of the
                // three tables in the DataSet initializer below is what ties journals to index 0,
                // transactions to 1 and lines to 2.
                generalLedgerJournalsProcessedTable.TableName = "Journals";
                generalLedgerTransactionProcessedTable.TableName = "Transactions";
                generalLedgerTransactionDetailLinesProcessedTable.TableName = "TransactionDetailLines";
                return new DataSet { Tables = { generalLedgerJournalsProcessedTable, generalLedgerTransactionProcessedTable, generalLedgerTransactionDetailLinesProcessedTable } };
            }

        }
        /// <summary>
        /// Builds one Journals row per distinct Journal Id in the lines. The id is the mapped JID
        /// value. The origin description is the raw id joined with the distinct origin descriptions
        /// of its lines, and the type is that joined text with spaces removed and cut to 9
        /// characters. For example, journal MTL whose lines carry "Manual" and "Auto Post" gives
        /// the origin description "MTL-Manual-Auto Post". Its type is "Manual-Au".
        /// </summary>
        private DataTable ProcessJournals(DataTable generalLedgerTransactionDetailLines, Dictionary<string, string> journalIDsMap)
        {
            // The table only supplies the schema for NewRow, and the new rows are never added to
            // it. CopyToDataTable at the end builds the returned table from the projected rows.
            // CopyToDataTable throws on an empty sequence, which cannot happen here because
            // LoadData's own CopyToDataTable already required at least one line.
            DataTable journalsTable = new DataTable();

            journalsTable.Columns.Add("Journal Id", typeof(string));
            journalsTable.Columns.Add("Journal Type", typeof(string));
            journalsTable.Columns.Add("Journal Origin Description", typeof(string));
            return generalLedgerTransactionDetailLines.AsEnumerable()
                                                            .GroupBy(row => row["Journal Id"]) //just a group by to get disrinct rows based on Journal Id column
                                                            .Select(group =>
                                                            {
                                                                DataRow newRow = journalsTable.NewRow();
                                                                //since Journals is not 1:1 mapped to GL file, we have to "fake/create" these journals
                                                                string journalDescription = string.Join("-", group.Select(r => r["Journal Origin Description"]?.ToString() ?? string.Empty).Distinct());
                                                                string journalType = journalDescription.Replace(" ", string.Empty);
                                                                // The lookup cannot miss, because the map was built
                                                                // from the same filtered table these groups come
                                                                // from. Group keys are boxed strings, and ToString
                                                                // turns them back into the map key.
                                                                newRow["Journal Id"] = journalIDsMap[group.Key.ToString()];
                                                                // A blank origin description contributes an empty
                                                                // string. A journal whose lines have "Manual" and a
                                                                // blank description therefore gets "MTL-Manual-",
                                                                // with a trailing separator.
                                                                newRow["Journal Origin Description"] = $"{group.Key}-{journalDescription}";
                                                                // Spaces are removed and the type is cut to 9
                                                                // characters. "Sales Journal" becomes
                                                                // "SalesJournal", then "SalesJour".
                                                                newRow["Journal Type"] = journalType.Substring(0, Math.Min(journalType.Length, 9));
                                                                return newRow;
                                                            })
                                                            .CopyToDataTable();
        }

        /// <summary>
        /// Splits the filtered GL lines by Journal Id into seven sets, one per GL-based grouping
        /// strategy. It then runs the strategies in a fixed order against the same two output
        /// tables and one lineId counter. Any journal not named in the explicit lists and not
        /// starting with "ALL " falls into the date-based set. SALES_JOURNAL and REBILL_JOURNAL are
        /// excluded from every set drawn from the GL lines, and the invoice-number step rebuilds
        /// them from the SalesAndRebillJournals file instead.
        /// </summary>
        private (DataTable generalLedgerTransactionProcessed, DataTable generalLedgerTransactionDetailLinesProcessed) ProcesTransactionsAndDetailLines(XMLHeaderVM headerInfo, IApplication application, DataTable generalLedgerTransactionDetailLines,
                                                                                                                                                     Dictionary<string, TradingPartner> clientsVatInfo, Dictionary<string, TradingPartner> suppliersVatInfo,
                                                                                                                                                     Dictionary<string, string> journalIDsMap,
                                                                                                                                                     DataTable purchaseInvoiceLines)
        {
            // The transaction table has a fixed schema, independent of the GL columns. Its
            // customer number and vendor number columns hold the raw partner keys that
            // ComputeTradingPartnerIds reads.
            DataTable generalLedgerTransactionProcessedTable = BuildGeneralLedgerTransactionsTable();
            // The detail table starts as a copy of the GL schema with output columns added. This
            // is what lets the GL overload of ProcessTransactionDetailLines import source rows
            // directly with ImportRow.
            DataTable generalLedgerTransactionDetailLinesProcessedTable = BuildGeneralLedgerTransactionDetailLinesTable(generalLedgerTransactionDetailLines);

            //Process journals based on values
            IEnumerable<DataRow> journalsBasedOnValues = generalLedgerTransactionDetailLines.AsEnumerable()
                                                                .Where(detailLine => detailLine["Journal Id"].ToString() != "BALANCE_RESTATEMENT"
                                                                    && detailLine["Journal Id"].ToString() != "BANKER_TRANSFER"
                                                                    && detailLine["Journal Id"].ToString() != "I/CO_MGT_SERVICES"
                                                                    && detailLine["Journal Id"].ToString() != "ICO_ADD_REV"
                                                                    && detailLine["Journal Id"].ToString() != "ICO_ADDITION"
                                                                    && detailLine["Journal Id"].ToString() != "MSD_AP_DISTRIBUTION"
                                                                    && detailLine["Journal Id"].ToString() != "MSD_AP_PAYMENT"
                                                                    && detailLine["Journal Id"].ToString() != "MSD_AP_RACCR"
                                                                    && detailLine["Journal Id"].ToString() != "MSD_AP_RACCR_REV"
                                                                    && detailLine["Journal Id"].ToString() != "REBILL_JOURNAL"
                                                                    && detailLine["Journal Id"].ToString() != "REMEASUREMENT"
                                                                    && detailLine["Journal Id"].ToString() != "SALES_JOURNAL"
                                                                    && detailLine["Journal Id"].ToString() != "TRANSLATION"
                                                                    && detailLine["Journal Id"].ToString() != "TS_PROCEEDS"
                                                                    && detailLine["Journal Id"].ToString() != "WORKSHOP_ALLOCATION"
                                                                    && detailLine["Journal Id"].ToString() != "WORKSHOP_RECLASS"
                                                                    && detailLine["Journal Id"].ToString() != "MTL"
                                                                    && detailLine["Journal Id"].ToString() != "FUNDING"
                                                                    && !detailLine["Journal Id"].ToString().ToUpper().StartsWith("ALL "));

            //"ALL " journals that have no customer accounts are grouped by dates, like the journals based on values
            IEnumerable<object> journalsThatHaveNoCustomersNorSuppliersAccounts =
                generalLedgerTransactionDetailLines.AsEnumerable()
                                                    .Where(detailLine => detailLine["Journal Id"].ToString().StartsWith("ALL "))
                                                    .GroupBy(row => row["Journal Id"])
                                                    .Where(group => group.All(detailLine => !IsCustomerGLAccount(detailLine["GL Account"]?.ToString())))
                                                    .Select(group => group.Key);
            // Journal names are joined into one OR filter. Apostrophes are doubled so a name
            // containing a quote does not break the expression.
            DataRow[] transactionDetailLinesWithNoCustomersNorSuppliersAccounts = generalLedgerTransactionDetailLines.Select(
                "[Journal Id]='" + string.Join("' or [Journal Id]='", journalsThatHaveNoCustomersNorSuppliersAccounts.Select(journal => journal.ToString().Replace("'", "''"))) + "'");

            // Concat keeps the query deferred: the long filter above and the "ALL " selection are
            // only evaluated when ProcessJournalsBasedOnDates enumerates it. No-customer "ALL "
            // journals thus go through the same date fallbacks as ordinary journals.
            journalsBasedOnValues = journalsBasedOnValues.Concat(transactionDetailLinesWithNoCustomersNorSuppliersAccounts);

            // MSD_AP_DISTRIBUTION and MSD_AP_PAYMENT go to line-description grouping.
            // MSD_AP_DISTRIBUTION is also one of the two journals whose lines later receive VAT
            // allocation, and that allocation reads the same Journal Line Description as an
            // invoice number.
            var transactionDetailLinesBasedOnJournalLineDescription = generalLedgerTransactionDetailLines.AsEnumerable()
                                                                                .Where(detailLine => detailLine["Journal Id"].ToString() == "MSD_AP_DISTRIBUTION"
                                                                                                    || detailLine["Journal Id"].ToString() == "MSD_AP_PAYMENT");
            // Only BANKER_TRANSFER is grouped by consecutive line pairs.
            var transactionDetailLinesBasedOnGLAccountPair = generalLedgerTransactionDetailLines.AsEnumerable()
                                                                                .Where(detailLine => detailLine["Journal Id"].ToString() == "BANKER_TRANSFER");
            // MTL and FUNDING are in this set, so each of their sequence groups takes as its
            // vendor the first vendor number found among its lines. That is the value written in
            // LoadData.
            var transactionDetailLinesBasedOnSequenceNo = generalLedgerTransactionDetailLines.AsEnumerable()
                                                                                .Where(detailLine => detailLine["Journal Id"].ToString() == "I/CO_MGT_SERVICES"
                                                                                                        || detailLine["Journal Id"].ToString() == "ICO_ADD_REV"
                                                                                                        || detailLine["Journal Id"].ToString() == "ICO_ADDITION"
                                                                                                        || detailLine["Journal Id"].ToString() == "MSD_AP_RACCR"
                                                                                                        || detailLine["Journal Id"].ToString() == "MSD_AP_RACCR_REV"
                                                                                                        || detailLine["Journal Id"].ToString() == "WORKSHOP_ALLOCATION"
                                                                                                        || detailLine["Journal Id"].ToString() == "WORKSHOP_RECLASS"
                                                                                                        || detailLine["Journal Id"].ToString() == "REMEASUREMENT"
                                                                                                        || detailLine["Journal Id"].ToString() == "MTL"
                                                                                                        || detailLine["Journal Id"].ToString() == "FUNDING"
                                                                                                        || detailLine["Journal Id"].ToString() == "TRANSLATION");
            // BALANCE_RESTATEMENT alone is grouped by its UDAK/Rebill ID column.
            var transactionDetailLinesBasedOnRebillId = generalLedgerTransactionDetailLines.AsEnumerable()
                                                                                .Where(detailLine => detailLine["Journal Id"].ToString() == "BALANCE_RESTATEMENT");
            // TS_PROCEEDS alone is grouped by User Field 2, and only its transactions go through
            // AllocateVatForTSProceedsJournal.
            var transactionDetailLinesBasedOnUserField2 = generalLedgerTransactionDetailLines.AsEnumerable()
                                                                                .Where(detailLine => detailLine["Journal Id"].ToString() == "TS_PROCEEDS");
            // The complement of the no-customer "ALL " journals. An "ALL " journal lands here once
            // any of its lines sits on one of the accounts listed in IsCustomerGLAccount, and it
            // is then split by customer or VAT number. Except compares the boxed ids by value,
            // because string overrides Equals.
            IEnumerable<object> journalsBasedOncustomerOrVatRegistrationNumber = 
                                            generalLedgerTransactionDetailLines
                                            .AsEnumerable()
                                            .Where(detailLine => detailLine["Journal Id"].ToString().StartsWith("ALL "))
                                            .Select(detailLine => detailLine["Journal Id"])
                                            .Distinct()
                                            .Except(journalsThatHaveNoCustomersNorSuppliersAccounts);
            // Like the earlier filter, this builds one OR expression over the chosen journal ids,
            // with apostrophes doubled, and returns the matching rows as an array.
            DataRow[] transactionDetailLinesBasedOncustomerOrVatRegistrationNumber = generalLedgerTransactionDetailLines.Select(
                "[Journal Id]='" + string.Join("' or [Journal Id]='", journalsBasedOncustomerOrVatRegistrationNumber.Select(journal => journal.ToString().Replace("'", "''"))) + "'");

            //Process journals based on dates
            int lineId = 1;
            // lineId is passed by ref through every grouping step, so LineID keeps counting across
            // all journals and stays unique in the output.
            List<(string, GroupingType)> transactionsInvalid = ProcessJournalsBasedOnDates(clientsVatInfo, suppliersVatInfo,
                                                                                            generalLedgerTransactionProcessedTable, generalLedgerTransactionDetailLinesProcessedTable,
                                                                                            journalsBasedOnValues,
                                                                                            journalIDsMap, ref lineId,
                                                                                            purchaseInvoiceLines);
            // Strategies append to the same tables in this order: dates, line description, account
            // pairs, sequence number, rebill id, User Field 2, customer or VAT number, invoice
            // number. Transaction rows and LineID values follow that order. Each step adds its own
            // list of journals it could not balance.
            transactionsInvalid.AddRange(ProcessJournalsBasedOnJournalLineDescription(clientsVatInfo, suppliersVatInfo,
                                                                                            generalLedgerTransactionProcessedTable, generalLedgerTransactionDetailLinesProcessedTable,
                                                                                            transactionDetailLinesBasedOnJournalLineDescription,
                                                                                            journalIDsMap, ref lineId,
                                                                                            purchaseInvoiceLines));
            transactionsInvalid.AddRange(ProcessJournalsBasedOnGLAccountPair(clientsVatInfo, suppliersVatInfo,
                                                                                            generalLedgerTransactionProcessedTable, generalLedgerTransactionDetailLinesProcessedTable,
                                                                                            transactionDetailLinesBasedOnGLAccountPair,
                                                                                            journalIDsMap, ref lineId,
                                                                                            purchaseInvoiceLines));
            transactionsInvalid.AddRange(ProcessJournalsBasedOnSequenceNo(clientsVatInfo, suppliersVatInfo,
                                                                                            generalLedgerTransactionProcessedTable, generalLedgerTransactionDetailLinesProcessedTable,
                                                                                            transactionDetailLinesBasedOnSequenceNo,
                                                                                            journalIDsMap, ref lineId,
                                                                                            purchaseInvoiceLines));
            transactionsInvalid.AddRange(ProcessJournalsBasedOnRebillId(clientsVatInfo, suppliersVatInfo,
                                                                                             generalLedgerTransactionProcessedTable, generalLedgerTransactionDetailLinesProcessedTable,
                                                                                             transactionDetailLinesBasedOnRebillId,
                                                                                             journalIDsMap, ref lineId,
                                                                                             purchaseInvoiceLines));
            transactionsInvalid.AddRange(ProcessJournalsBasedOnUserField2(clientsVatInfo, suppliersVatInfo,
                                                                                             generalLedgerTransactionProcessedTable, generalLedgerTransactionDetailLinesProcessedTable,
                                                                                             transactionDetailLinesBasedOnUserField2,
                                                                                             journalIDsMap, ref lineId,
                                                                                             purchaseInvoiceLines));
            transactionsInvalid.AddRange(ProcessJournalsBasedOnCustomerOrVatNumer(clientsVatInfo, suppliersVatInfo,
                                                                                             generalLedgerTransactionProcessedTable, generalLedgerTransactionDetailLinesProcessedTable,
                                                                                             transactionDetailLinesBasedOncustomerOrVatRegistrationNumber,
                                                                                             journalIDsMap, ref lineId,
                                                                                             purchaseInvoiceLines));
            // The invoice-number step opens the SalesAndRebillJournals file through application,
            // so this call has to stay inside the ExcelEngine block in LoadData. It receives no
            // purchase lines and uses the sales-file overload of ProcessTransactionDetailLines.
            transactionsInvalid.AddRange(ProcessJournalsBasedOnInvoiceNumber(headerInfo, application,
                                                                                             clientsVatInfo, suppliersVatInfo,
                                                                                             generalLedgerTransactionProcessedTable, generalLedgerTransactionDetailLinesProcessedTable, generalLedgerTransactionDetailLines,
                                                                                             journalIDsMap,
                                                                                             ref lineId));

            // Journals whose lines could not be balanced are reported, but their lines are left
            // out of the output.
            if(transactionsInvalid.Any())
            {
                // One warning is issued per failed pair of journal and grouping, named by its raw
                // journal id. GetDescription turns the grouping into the column name the user can
                // check.
                foreach(var transaction in transactionsInvalid)
                {
                    headerInfo.AddStatusMessage($"Unable to group the detail lines on journal {transaction.Item1} by {GetDescription(transaction.Item2)} into transactions. These detail lines will have to be added manually to the GeneralLedgerEntries.xlsx file",
                                                ErrorType.Warning);
                }
            }


            // Both tables now hold only journals whose split balanced. A journal listed as invalid
            // contributes no transaction and no line.
            return (generalLedgerTransactionProcessedTable, generalLedgerTransactionDetailLinesProcessedTable);
        }
        /// <summary>
        /// Handles "ALL " journals that touch a customer GL account. For each journal it first
        /// tries customer number. If any line has a VAT registration number, it then tries VAT
        /// number, and VAT number again after moving offsetting blank-VAT lines. Last comes
        /// customer number after moving offsetting blank-customer lines. The first split in which
        /// every group nets to zero is written. Moves write to the source rows and stay in place
        /// even when the journal ends up reported as invalid.
        /// </summary>
        private List<(string,GroupingType)> ProcessJournalsBasedOnCustomerOrVatNumer(
                                             Dictionary<string, TradingPartner> clientsVatInfo, Dictionary<string, TradingPartner> suppliersVatInfo, 
                                             DataTable generalLedgerTransactionsProcessedTable, DataTable generalLedgerTransactionDetailLinesProcessedTable, IEnumerable<DataRow> generalLedgerTransactionDetailLines,
                                             Dictionary<string, string> journalIDsMap,
                                             ref int lineId,
                                             DataTable purchaseInvoiceLines)
        {
            List<(string, GroupingType)> transactionsInvalid = new List<(string, GroupingType)>();
            // Journals are taken in order of first appearance, and each is handled on its own, so
            // an invalid journal does not stop the next.
            foreach (var journal in generalLedgerTransactionDetailLines.Select(detailLine => detailLine["Journal Id"].ToString()).Distinct())
            {
                // ToList fixes the journal's rows in one list, so the balancing steps below can
                // edit cells and regroup the same rows.
                var transactionDetailLines = generalLedgerTransactionDetailLines.Where(detailLine => detailLine["Journal Id"].ToString() == journal).ToList();
                // The key is the raw cell, so all blank customer numbers (DBNull) fall into one
                // group. Each group's date is the day part of its first line's created time, and
                // period, year and description also come from the first line. For example, lines
                // C1 +100, C1 -100, blank +40 and blank -40 give two groups, both zero, and two
                // transactions.
                var splittedBasedOnCustomerNo = transactionDetailLines.GroupBy(detailLine => detailLine["customer number"])
                                                                      .Select(group => new
                                                                      {
                                                                          Key = group.Key,
                                                                          sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                          date = DateTime.Parse(group.First()["Created Date Time"].ToString()).Date,
                                                                          pp = group.First()["Posting Period"],
                                                                          py = group.First()["Posting Year"],
                                                                          description = group.First()["GL Account Name"],
                                                                          lines = group.ToList()
                                                                      })
                                                                      .ToList();
                // A grouping is accepted only when every group nets to zero. Each group then
                // becomes one transaction whose id carries the group key.
                if (splittedBasedOnCustomerNo.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnCustomerNo)
                    {
                        DataRow generalLedgerTransactionBasedOnCustomerNo = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransactionBasedOnCustomerNo["Journal Id"] = journalIDsMap[journal];
                        generalLedgerTransactionBasedOnCustomerNo["Created Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnCustomerNo["Posted Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnCustomerNo["Posting Period"] = transaction.pp;
                        generalLedgerTransactionBasedOnCustomerNo["Posting Year"] = transaction.py;
                        generalLedgerTransactionBasedOnCustomerNo["customer number"] = transaction.Key;
                        generalLedgerTransactionBasedOnCustomerNo["Description"] = transaction.description;
                        // Runs after customer number is set, since it reads that key from the
                        // transaction row to fill CustomerId and SupplierId.
                        ComputeTradingPartnerIds(generalLedgerTransactionBasedOnCustomerNo, clientsVatInfo, suppliersVatInfo);
                        // The id is the mapped journal id, a dash and the customer number. The
                        // blank-customer group gets an id ending in a dash, because DBNull
                        // converts to an empty string.
                        string transactionId = ComputeTransactionIdBasedOnKeys(generalLedgerTransactionBasedOnCustomerNo, transaction.Key.ToString());
                        generalLedgerTransactionBasedOnCustomerNo["TransactionID"] = transactionId;
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransactionBasedOnCustomerNo);
                        // These are "ALL " journals, so ProcessTransactionDetailLines keeps its
                        // default VAT values on every line and the purchase lines go unused.
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                   generalLedgerTransactionBasedOnCustomerNo,
                                                                   journal, ref lineId,
                                                                   purchaseInvoiceLines);
                    }
                    // continue skips every later attempt for this journal once a split has been
                    // written.
                    continue;
                }

                // If any line carries a VAT registration number, the journal is first tried split
                // by that number.
                if (transactionDetailLines.Any(detailLine => !string.IsNullOrEmpty(detailLine["VAT registration number"]?.ToString())))
                {
                    // Same projection as the customer split, but keyed on the VAT number. The
                    // transaction's customer is the customer number of the group's first line,
                    // which may be blank.
                    var splittedBasedOnVatRegistrationNumber = transactionDetailLines.GroupBy(detailLine => detailLine["VAT registration number"])
                                                                      .Select(group => new
                                                                      {
                                                                          Key = group.Key,
                                                                          sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                          date = DateTime.Parse(group.First()["Created Date Time"].ToString()).Date,
                                                                          pp = group.First()["Posting Period"],
                                                                          py = group.First()["Posting Year"],
                                                                          customer = group.First()["customer number"],
                                                                          description = group.First()["GL Account Name"],
                                                                          lines = group.ToList()
                                                                      })
                                                                      .ToList();
                    if (splittedBasedOnVatRegistrationNumber.All(transaction => transaction.sum == 0))
                    {
                        foreach (var transaction in splittedBasedOnVatRegistrationNumber)
                        {
                            DataRow generalLedgerTransactionBasedOnVatRegistrationNumber = generalLedgerTransactionsProcessedTable.NewRow();
                            generalLedgerTransactionBasedOnVatRegistrationNumber["Journal Id"] = journalIDsMap[journal];
                            generalLedgerTransactionBasedOnVatRegistrationNumber["Created Date Time"] = transaction.date;
                            generalLedgerTransactionBasedOnVatRegistrationNumber["Posted Date Time"] = transaction.date;
                            generalLedgerTransactionBasedOnVatRegistrationNumber["Posting Period"] = transaction.pp;
                            generalLedgerTransactionBasedOnVatRegistrationNumber["Posting Year"] = transaction.py;
                            // The customer comes from the group's first line, not from the key, so
                            // CustomerId is still resolved through the customer map.
                            generalLedgerTransactionBasedOnVatRegistrationNumber["customer number"] = transaction.customer;
                            generalLedgerTransactionBasedOnVatRegistrationNumber["Description"] = transaction.description;
                            ComputeTradingPartnerIds(generalLedgerTransactionBasedOnVatRegistrationNumber, clientsVatInfo, suppliersVatInfo);
                            // Here the VAT registration number, not the customer number, goes into
                            // the id.
                            string transactionId = ComputeTransactionIdBasedOnKeys(generalLedgerTransactionBasedOnVatRegistrationNumber, transaction.Key.ToString());
                            generalLedgerTransactionBasedOnVatRegistrationNumber["TransactionID"] = transactionId;
                            generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransactionBasedOnVatRegistrationNumber);
                            ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                       generalLedgerTransactionBasedOnVatRegistrationNumber,
                                                                       journal, ref lineId,
                                                                       purchaseInvoiceLines);
                        }
                        continue;
                    }
                    else
                    {
                        // A line with no VAT number and an amount exactly opposite to an
                        // unbalanced group's sum is moved into that group. For example, a group
                        // summing to 100 takes a blank line of -100. Each blank line is used at
                        // most once.
                        var linesWithoutVatRegistrationNumber = transactionDetailLines.Where(detailLine => string.IsNullOrEmpty(detailLine["VAT registration number"].ToString())).ToList();
                        foreach (var transaction in splittedBasedOnVatRegistrationNumber)
                        {
                            if(transaction.sum == 0)
                            {
                                //this is a split of this transaction...leave the transaction as it is.
                                continue;
                            }
                            //this transaction will have multiple lines with the same TransactionID
                            var detailLine = linesWithoutVatRegistrationNumber.FirstOrDefault(line => Convert.ToDecimal(line[" Primary Amount "]) + transaction.sum == 0);
                            if(detailLine != null)
                            {
                                // Removal only affects the candidate list. The row stays in
                                // transactionDetailLines, where its new VAT number moves it to
                                // another group.
                                linesWithoutVatRegistrationNumber.Remove(detailLine);
                                // This writes to the source row, so the regrouping below sees the
                                // new key.
                                detailLine["VAT registration number"] = transaction.Key;
                            }
                        }

                        // Regrouping re-reads the edited cells. In the example above, the 250.00
                        // group gains the -250.00 line and nets to zero. The blank-VAT group loses
                        // that line and disappears if it had no other lines.
                        splittedBasedOnVatRegistrationNumber = transactionDetailLines.GroupBy(detailLine => detailLine["VAT registration number"])
                                                                      .Select(group => new
                                                                      {
                                                                          Key = group.Key,
                                                                          sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                          date = DateTime.Parse(group.First()["Created Date Time"].ToString()).Date,
                                                                          pp = group.First()["Posting Period"],
                                                                          py = group.First()["Posting Year"],
                                                                          customer = group.First()["customer number"],
                                                                          description = group.First()["GL Account Name"],
                                                                          lines = group.ToList()
                                                                      })
                                                                      .ToList();
                        // Only a fully balanced regrouping is written. Otherwise control falls
                        // through to the customer-number repair, with the VAT edits left on the
                        // rows.
                        if (splittedBasedOnVatRegistrationNumber.All(transaction => transaction.sum == 0))
                        {
                            foreach (var transaction in splittedBasedOnVatRegistrationNumber)
                            {
                                DataRow generalLedgerTransactionBasedOnVatRegistrationNumber = generalLedgerTransactionsProcessedTable.NewRow();
                                generalLedgerTransactionBasedOnVatRegistrationNumber["Journal Id"] = journalIDsMap[journal];
                                generalLedgerTransactionBasedOnVatRegistrationNumber["Created Date Time"] = transaction.date;
                                generalLedgerTransactionBasedOnVatRegistrationNumber["Posted Date Time"] = transaction.date;
                                generalLedgerTransactionBasedOnVatRegistrationNumber["Posting Period"] = transaction.pp;
                                generalLedgerTransactionBasedOnVatRegistrationNumber["Posting Year"] = transaction.py;
                                generalLedgerTransactionBasedOnVatRegistrationNumber["customer number"] = transaction.customer;
                                generalLedgerTransactionBasedOnVatRegistrationNumber["Description"] = transaction.description;
                                ComputeTradingPartnerIds(generalLedgerTransactionBasedOnVatRegistrationNumber, clientsVatInfo, suppliersVatInfo);
                                string transactionId = ComputeTransactionIdBasedOnKeys(generalLedgerTransactionBasedOnVatRegistrationNumber, transaction.Key.ToString());
                                generalLedgerTransactionBasedOnVatRegistrationNumber["TransactionID"] = transactionId;
                                generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransactionBasedOnVatRegistrationNumber);
                                ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                           generalLedgerTransactionBasedOnVatRegistrationNumber,
                                                                           journal, ref lineId,
                                                                           purchaseInvoiceLines);
                            }
                            continue;
                        }
                    }
                }

                // Same balancing step on customer number: a blank-customer line whose amount
                // offsets an unbalanced group is given that group's customer.
                var linesWithoutCustomerNumber = transactionDetailLines.Where(detailLine => string.IsNullOrEmpty(detailLine["customer number"].ToString())).ToList();
                // Uses the customer split computed at the start. Amounts have not changed since,
                // so its sums still hold even after VAT numbers were rewritten.
                foreach (var transaction in splittedBasedOnCustomerNo)
                {
                    if(transaction.sum == 0)
                    {
                        //this is a split of this transaction...leave the transaction as it is.
                        continue;
                    }

                    //this transaction will have multiple lines with the same TransactionID
                    var detailLine = linesWithoutCustomerNumber.FirstOrDefault(line => Convert.ToDecimal(line[" Primary Amount "]) + transaction.sum == 0);
                    if (detailLine != null)
                    {
                        // Each blank-customer line is offered to at most one group.
                        linesWithoutCustomerNumber.Remove(detailLine);
                        // The new customer number is copied with the row into the output. On a
                        // customer GL account, ComputeAccount then builds the line's AccountID
                        // from this customer as well.
                        detailLine["customer number"] = transaction.Key;
                    }
                }

                // Regrouped after the updates. Only a fully balanced result is written, otherwise
                // the journal is reported as invalid.
                splittedBasedOnCustomerNo = transactionDetailLines.GroupBy(detailLine => detailLine["customer number"])
                                                                      .Select(group => new
                                                                      {
                                                                          Key = group.Key,
                                                                          sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                          date = DateTime.Parse(group.First()["Created Date Time"].ToString()).Date,
                                                                          pp = group.First()["Posting Period"],
                                                                          py = group.First()["Posting Year"],
                                                                          description = group.First()["GL Account Name"],
                                                                          lines = group.ToList()
                                                                      })
                                                                      .ToList();
                // The regrouped split is accepted only when every customer group nets to zero.
                if (splittedBasedOnCustomerNo.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnCustomerNo)
                    {
                        DataRow generalLedgerTransactionBasedOnCustomerNo = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransactionBasedOnCustomerNo["Journal Id"] = journalIDsMap[journal];
                        generalLedgerTransactionBasedOnCustomerNo["Created Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnCustomerNo["Posted Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnCustomerNo["Posting Period"] = transaction.pp;
                        generalLedgerTransactionBasedOnCustomerNo["Posting Year"] = transaction.py;
                        generalLedgerTransactionBasedOnCustomerNo["customer number"] = transaction.Key;
                        generalLedgerTransactionBasedOnCustomerNo["Description"] = transaction.description;
                        ComputeTradingPartnerIds(generalLedgerTransactionBasedOnCustomerNo, clientsVatInfo, suppliersVatInfo);
                        string transactionId = ComputeTransactionIdBasedOnKeys(generalLedgerTransactionBasedOnCustomerNo, transaction.Key.ToString());
                        generalLedgerTransactionBasedOnCustomerNo["TransactionID"] = transactionId;
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransactionBasedOnCustomerNo);
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                   generalLedgerTransactionBasedOnCustomerNo,
                                                                   journal, ref lineId,
                                                                   purchaseInvoiceLines);
                    }
                    continue;
                }

                // The journal is reported once with this grouping type, and none of its lines
                // reach the output.
                transactionsInvalid.Add((journal,GroupingType.CustomerOrVatNumer));
            }
            return transactionsInvalid;
        }

        /// <summary>
        /// Groups TS_PROCEEDS lines by User Field 2 within each journal sequence, keeping
        /// system-generated lines apart. When some group is unbalanced, a system-generated line of
        /// the same sequence whose amount exactly offsets it is moved into that group. Remaining
        /// system-generated lines form one extra transaction keyed "forex gain or loss". The
        /// journal is written only if all groups, the extra one included, net to zero.
        /// </summary>
        private List<(string,GroupingType)> ProcessJournalsBasedOnUserField2(
                                            Dictionary<string,TradingPartner> clientsVatInfo, Dictionary<string, TradingPartner> suppliersVatInfo, 
                                            DataTable generalLedgerTransactionsProcessedTable, DataTable generalLedgerTransactionDetailLinesProcessedTable, EnumerableRowCollection<DataRow> generalLedgerTransactionDetailLines,
                                            Dictionary<string, string> journalIDsMap,
                                            ref int lineId,
                                            DataTable purchaseInvoiceLines)
        {
            List<(string, GroupingType)> transactionsInvalid = new List<(string,GroupingType)>();
            foreach (var journal in generalLedgerTransactionDetailLines.Select(detailLine => detailLine["Journal Id"].ToString()).Distinct())
            {
                // ToList gives a mutable list, so matched lines can be removed from it below.
                var transactionDetailLines = generalLedgerTransactionDetailLines.Where(detailLine => detailLine["Journal Id"].ToString() == journal).ToList();
                // System-generated lines are kept out of the User Field 2 groups and later form
                // their own transaction.
                var systemTransactionDetailLines = transactionDetailLines.Where(IsSystemGenerated).ToList();
                var otherTransactionLines = transactionDetailLines.Where(detailLine => !IsSystemGenerated(detailLine));

                // The composite anonymous-type key compares by value, so the same User Field 2 in
                // two sequences forms two groups: value A in sequences 3 and 4 gives two
                // transactions. Customer and vendor are the first non-DBNull values in the group,
                // or null when every line is blank.
                var splittedBasedOnUserField2 = otherTransactionLines.GroupBy(detailLine => new 
                                                                                {
                                                                                    uf2 = detailLine["User Field 2"],
                                                                                    sequenceNo = detailLine["Journal Sequence Nr"]
                                                                                })
                                                                      .Select(group => new
                                                                      {
                                                                          Key = group.Key.uf2,
                                                                          sequenceNo = group.Key.sequenceNo,
                                                                          sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                          date = DateTime.Parse(group.First()["Created Date Time"].ToString()).Date,
                                                                          pp = group.First()["Posting Period"],
                                                                          py = group.First()["Posting Year"],
                                                                          customer = group.FirstOrDefault(detailLine => detailLine["customer number"] != DBNull.Value)?["customer number"],
                                                                          vendor = group.FirstOrDefault(detailLine => detailLine["vendor number"] != DBNull.Value)?["vendor number"],
                                                                          description = group.First()["GL Account Name"],
                                                                          lines = group.ToList()
                                                                      })
                                                                      .ToList();
                // The repair pass runs only when at least one normal group is unbalanced.
                if (splittedBasedOnUserField2.Any(transaction => transaction.sum != 0))
                {
                    foreach (var transaction in splittedBasedOnUserField2)
                    {
                        if(transaction.sum == 0)
                        {
                            //this is a split of this transaction...leave the transaction as it is.
                            continue;
                        }

                        //this transaction will have multiple lines with the same TransactionID
                        var detailLine = transactionDetailLines.FirstOrDefault(line => line["Journal Sequence Nr"].ToString() == transaction.sequenceNo.ToString()
                                                                                            && IsSystemGenerated(line) 
                                                                                            && Convert.ToDecimal(line[" Primary Amount "]) + transaction.sum == 0);
                        // Only a system-generated line from the same sequence qualifies, matched
                        // by the sequence number's text and by exact offset. It is used at most
                        // once, because it is removed from both lists.
                        if (detailLine != null)
                        {
                            transactionDetailLines.Remove(detailLine);
                            systemTransactionDetailLines.Remove(detailLine);
                            // Clearing the description makes IsSystemGenerated false for this row.
                            // After regrouping, it counts as a normal line under the User Field 2
                            // it was given, and ComputeDescription later gives it the
                            // journal-and-account fallback text.
                            detailLine["User Field 2"] = transaction.Key;
                            detailLine["Journal Line Description"] = string.Empty;
                        }
                    }
                    // The list and grouping are rebuilt because lines were just moved out of the
                    // system-generated set.
                    transactionDetailLines = generalLedgerTransactionDetailLines.Where(detailLine =>detailLine["Journal Id"].ToString() == journal).ToList();
                    // The rebuilt normal-line set now includes the relabelled rows.
                    otherTransactionLines = transactionDetailLines.Where(detailLine => !IsSystemGenerated(detailLine));
                    splittedBasedOnUserField2 = otherTransactionLines.GroupBy(detailLine => new
                                                                                        {
                                                                                            uf2 = detailLine["User Field 2"],
                                                                                            sequenceNo = detailLine["Journal Sequence Nr"]
                                                                                        })
                                                                          .Select(group => new
                                                                          {
                                                                              Key = group.Key.uf2,
                                                                              sequenceNo = group.Key.sequenceNo,
                                                                              sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                              date = DateTime.Parse(group.First()["Created Date Time"].ToString()).Date,
                                                                              pp = group.First()["Posting Period"],
                                                                              py = group.First()["Posting Year"],
                                                                              customer = group.FirstOrDefault(detailLine => detailLine["customer number"] != DBNull.Value)?["customer number"],
                                                                              vendor = group.FirstOrDefault(detailLine => detailLine["vendor number"] != DBNull.Value)?["vendor number"],
                                                                              description = group.First()["GL Account Name"],
                                                                              lines = group.ToList()
                                                                          })
                                                                          .ToList();
                }

                // Only system-generated lines that were not moved remain here. The cast to object
                // gives the new element the same anonymous type as the list items, because
                // property names, order and types then match, and C# requires that for Add.
                if (systemTransactionDetailLines.Any())
                {
                    //add a transaction for system generated
                    splittedBasedOnUserField2.Add(new
                    {
                        Key = (object)"forex gain or loss",
                        sequenceNo = systemTransactionDetailLines.First()["Journal Sequence Nr"],
                        sum = systemTransactionDetailLines.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                        date = DateTime.Parse(systemTransactionDetailLines.First()["Created Date Time"].ToString()).Date,
                        pp = systemTransactionDetailLines.First()["Posting Period"],
                        py = systemTransactionDetailLines.First()["Posting Year"],
                        customer = systemTransactionDetailLines.First()["customer number"],
                        vendor = systemTransactionDetailLines.First()["vendor number"],
                        description = systemTransactionDetailLines.First()["GL Account Name"],
                        lines = systemTransactionDetailLines.ToList()
                    });

                }
                
                // A single unbalanced group, the forex one included, rejects the whole journal.
                if (splittedBasedOnUserField2.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnUserField2)
                    {
                        DataRow generalLedgerTransactionBasedOnUserField2 = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransactionBasedOnUserField2["Journal Id"] = journalIDsMap[journal];
                        generalLedgerTransactionBasedOnUserField2["Created Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnUserField2["Posted Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnUserField2["Posting Period"] = transaction.pp;
                        generalLedgerTransactionBasedOnUserField2["Posting Year"] = transaction.py;
                        // Both partner keys are copied. ComputeTradingPartnerIds uses the customer
                        // when present and falls back to the vendor only otherwise.
                        generalLedgerTransactionBasedOnUserField2["customer number"] = transaction.customer;
                        generalLedgerTransactionBasedOnUserField2["vendor number"] = transaction.vendor;
                        generalLedgerTransactionBasedOnUserField2["Description"] = transaction.description;
                        ComputeTradingPartnerIds(generalLedgerTransactionBasedOnUserField2, clientsVatInfo, suppliersVatInfo);
                        // The sequence number is added to the id because the same User Field 2
                        // value can occur in several sequences.
                        string transactionId = ComputeTransactionIdBasedOnKeys(generalLedgerTransactionBasedOnUserField2, transaction.Key.ToString(),transaction.sequenceNo.ToString());
                        generalLedgerTransactionBasedOnUserField2["TransactionID"] = transactionId;
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransactionBasedOnUserField2);
                        // This is the only call that passes clientsVatInfo. TS_PROCEEDS lines are
                        // routed only to this method, and AllocateVatForTSProceedsJournal uses the
                        // map to pick the country for each tax-table entry.
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                   generalLedgerTransactionBasedOnUserField2,
                                                                   journal, ref lineId,
                                                                   purchaseInvoiceLines,
                                                                   clientsVatInfo);
                    }
                    continue;
                }
                // Reported under the User Field 2 grouping when any group still does not balance.
                transactionsInvalid.Add((journal,GroupingType.UserField2));
            }
            return transactionsInvalid;
        }

        /// <summary>
        /// Groups BALANCE_RESTATEMENT lines by UDAK/Rebill ID, one transaction per id, with no
        /// repair step. A journal is written only if every id group nets to zero. Lines with a
        /// blank id form one group whose transaction id ends in a dash.
        /// </summary>
        private List<(string,GroupingType)> ProcessJournalsBasedOnRebillId(
                                            Dictionary<string, TradingPartner> clientsVatInfo, Dictionary<string, TradingPartner> suppliersVatInfo, 
                                            DataTable generalLedgerTransactionsProcessedTable, DataTable generalLedgerTransactionDetailLinesProcessedTable, EnumerableRowCollection<DataRow> generalLedgerTransactionDetailLines,
                                            Dictionary<string, string> journalIDsMap,
                                            ref int lineId,
                                            DataTable purchaseInvoiceLines)
        {
            List<(string, GroupingType)> transactionsInvalid = new List<(string,GroupingType)>();
            foreach (var journal in generalLedgerTransactionDetailLines.Select(detailLine => detailLine["Journal Id"].ToString()).Distinct())
            {
                // Filtering, grouping and projection run in one query. GroupBy yields groups in
                // the order each key first appears, so transactions follow the order of the lines.
                var splittedBasedOnRebillId = generalLedgerTransactionDetailLines.Where(detailLine => detailLine["Journal Id"].ToString() == journal)
                                                                      .GroupBy(detailLine => detailLine["UDAK/Rebill ID"])
                                                                      .Select(group => new
                                                                      {
                                                                          Key = group.Key,
                                                                          sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                          date = DateTime.Parse(group.First()["Created Date Time"].ToString()).Date,
                                                                          pp = group.First()["Posting Period"],
                                                                          py = group.First()["Posting Year"],
                                                                          customer = group.FirstOrDefault(detailLine => detailLine["customer number"] != DBNull.Value)?["customer number"],
                                                                          vendor = group.FirstOrDefault(detailLine => detailLine["vendor number"] != DBNull.Value)?["vendor number"],
                                                                          description = group.First()["GL Account Name"],
                                                                          lines = group.ToList()
                                                                      })
                                                                      .ToList();
                
                // All-or-nothing per journal, as in the other strategies.
                if (splittedBasedOnRebillId.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnRebillId)
                    {
                        DataRow generalLedgerTransactionBasedOnRebillId = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransactionBasedOnRebillId["Journal Id"] = journalIDsMap[journal];
                        generalLedgerTransactionBasedOnRebillId["Created Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnRebillId["Posted Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnRebillId["Posting Period"] = transaction.pp;
                        generalLedgerTransactionBasedOnRebillId["Posting Year"] = transaction.py;
                        generalLedgerTransactionBasedOnRebillId["customer number"] = transaction.customer;
                        generalLedgerTransactionBasedOnRebillId["vendor number"] = transaction.vendor;
                        generalLedgerTransactionBasedOnRebillId["Description"] = transaction.description;
                        ComputeTradingPartnerIds(generalLedgerTransactionBasedOnRebillId, clientsVatInfo, suppliersVatInfo);
                        // Rebill id R7 gives the mapped journal id followed by "-R7".
                        string transactionId = ComputeTransactionIdBasedOnKeys(generalLedgerTransactionBasedOnRebillId, transaction.Key.ToString());
                        generalLedgerTransactionBasedOnRebillId["TransactionID"] = transactionId;
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransactionBasedOnRebillId);
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                   generalLedgerTransactionBasedOnRebillId,
                                                                   journal, ref lineId,
                                                                   purchaseInvoiceLines);
                    }
                    continue;
                }
                transactionsInvalid.Add((journal, GroupingType.RebillId));
            }
            return transactionsInvalid;
        }

        /// <summary>
        /// Groups each journal's lines by Journal Sequence Nr, one transaction per sequence. Every
        /// sequence must net to zero or the whole journal is reported. Customer and vendor come
        /// from the first line in the sequence that has one, which is how MTL and FUNDING pick up
        /// the vendor set in LoadData.
        /// </summary>
        private List<(string,GroupingType)> ProcessJournalsBasedOnSequenceNo(Dictionary<string, TradingPartner> clientsVatInfo, Dictionary<string, TradingPartner> suppliersVatInfo, 
                                                                             DataTable generalLedgerTransactionsProcessedTable, DataTable generalLedgerTransactionDetailLinesProcessedTable, EnumerableRowCollection<DataRow> generalLedgerTransactionDetailLines,
                                                                             Dictionary<string,string> journalIDsMap,
                                                                             ref int lineId,
                                                                             DataTable purchaseInvoiceLines)
        {
            List<(string, GroupingType)> transactionsInvalid = new List<(string, GroupingType)>();
            foreach (var journal in generalLedgerTransactionDetailLines.Select(detailLine => detailLine["Journal Id"].ToString()).Distinct())
            {
                // For example, sequence 1 with +300 and -300 and sequence 2 with +80 and -80 give
                // two transactions, with ids ending in "-1" and "-2".
                var splittedBasedOnSequenceNo = generalLedgerTransactionDetailLines.Where(detailLine => detailLine["Journal Id"].ToString() == journal)
                                                                      .GroupBy(detailLine => detailLine["Journal Sequence Nr"])
                                                                      .Select(group => new
                                                                      {
                                                                          Key = group.Key,
                                                                          sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                          date = DateTime.Parse(group.First()["Created Date Time"].ToString()).Date,
                                                                          pp = group.First()["Posting Period"],
                                                                          py = group.First()["Posting Year"],
                                                                          customer = group.FirstOrDefault(detailLine => detailLine["customer number"] != DBNull.Value)?["customer number"],
                                                                          vendor = group.FirstOrDefault(detailLine => detailLine["vendor number"] != DBNull.Value)?["vendor number"],
                                                                          description = group.First()["GL Account Name"],
                                                                          lines = group.ToList()
                                                                      })
                                                                      .ToList();
                
                if (splittedBasedOnSequenceNo.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnSequenceNo)
                    {
                        DataRow generalLedgerTransactionBasedOnSequenceNo = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransactionBasedOnSequenceNo["Journal Id"] = journalIDsMap[journal];
                        generalLedgerTransactionBasedOnSequenceNo["Created Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnSequenceNo["Posted Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnSequenceNo["Posting Period"] = transaction.pp;
                        generalLedgerTransactionBasedOnSequenceNo["Posting Year"] = transaction.py;
                        generalLedgerTransactionBasedOnSequenceNo["customer number"] = transaction.customer;
                        generalLedgerTransactionBasedOnSequenceNo["vendor number"] = transaction.vendor;
                        generalLedgerTransactionBasedOnSequenceNo["Description"] = transaction.description;
                        ComputeTradingPartnerIds(generalLedgerTransactionBasedOnSequenceNo, clientsVatInfo, suppliersVatInfo);
                        // The sequence number is the whole key. Ids from different journals still
                        // differ, because each starts with its own mapped journal id.
                        string transactionId = ComputeTransactionIdBasedOnKeys(generalLedgerTransactionBasedOnSequenceNo, transaction.Key.ToString());
                        generalLedgerTransactionBasedOnSequenceNo["TransactionID"] = transactionId;
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransactionBasedOnSequenceNo);
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                   generalLedgerTransactionBasedOnSequenceNo,
                                                                   journal, ref lineId,
                                                                   purchaseInvoiceLines);
                    }
                    continue;
                }
                transactionsInvalid.Add((journal, GroupingType.SequenceNo));
            }
            return transactionsInvalid;
        }

        /// <summary>
        /// Groups BANKER_TRANSFER lines into consecutive pairs after sorting each journal by
        /// sequence and line number, so each line pairs with the one that follows it. Every pair
        /// must net to zero. With an odd number of lines the last one stands alone, and it balances
        /// only if its amount is zero.
        /// </summary>
        private List<(string,GroupingType)> ProcessJournalsBasedOnGLAccountPair(Dictionary<string, TradingPartner> clientsVatInfo, Dictionary<string, TradingPartner> suppliersVatInfo, 
                                                                                DataTable generalLedgerTransactionsProcessedTable, DataTable generalLedgerTransactionDetailLinesProcessedTable, EnumerableRowCollection<DataRow> generalLedgerTransactionDetailLines,
                                                                                Dictionary<string, string> journalIDsMap,
                                                                                ref int lineId,
                                                                                DataTable purchaseInvoiceLines)
        {
            List<(string, GroupingType)> transactionsInvalid = new List<(string, GroupingType)>();
            foreach (var journal in generalLedgerTransactionDetailLines.Select(detailLine => detailLine["Journal Id"].ToString()).Distinct())
            {
                var transactionDetailLines = generalLedgerTransactionDetailLines.Where(detailLine => detailLine["Journal Id"].ToString() == journal);

                // First() is taken on the whole BANKER_TRANSFER collection, not on this journal,
                // and only to reach the source DataTable whose schema Clone copies. The loop body
                // runs only when that collection has lines.
                DataTable normalizedDetailTransactionLines = generalLedgerTransactionDetailLines.First().Table.Clone();
                // "Journal Line Nr" is made an int on the empty clone so the sort is numeric. As
                // text, "10" would sort before "9" and break the pairing.
                normalizedDetailTransactionLines.Columns["Journal Line Nr"].DataType = typeof(int);
                // Rows are loaded into the int-typed column, so Journal Line Nr must hold whole
                // numbers for the copy to succeed.
                transactionDetailLines.CopyToDataTable(normalizedDetailTransactionLines, LoadOption.OverwriteChanges);
                var view = normalizedDetailTransactionLines.AsDataView();
                // The order must be sequence first, then line number, so that each debit sits next
                // to the credit it balances.
                view.Sort = "[Journal Sequence Nr] ASC, [Journal Line Nr] ASC";
                // Each row's position is halved into a pair index: positions 0 and 1 form pair 0,
                // and positions 2 and 3 form pair 1. Sorted amounts 500, -500, 200, -200 give two
                // pairs that both net to zero.
                var splittedBasedOnGLAccountPair = view.ToTable()
                                                          .AsEnumerable()
                                                          .Select((detailLine, index) => new { row = detailLine, groupIndex = index / 2 })
                                                          .GroupBy(detailLine => detailLine.groupIndex)
                                                          .Select(group =>
                                                          {
                                                              DateTime date = DateTime.Parse(group.First().row["Created Date Time"].ToString()).Date;
                                                              object pp = group.First().row["Posting Period"];
                                                              object py = group.First().row["Posting Year"];
                                                              // Customer and vendor come from whichever row of the
                                                              // pair has one, or stay null.
                                                              DataRow customerRow = group.FirstOrDefault(detailLine => detailLine.row["customer number"] != DBNull.Value)?.row;
                                                              DataRow vendorRow = group.FirstOrDefault(detailLine => detailLine.row["vendor number"] != DBNull.Value)?.row;
                                                              object customer = customerRow?["customer number"];
                                                              object vendor = vendorRow?["vendor number"];
                                                              object description = group.First().row["GL Account Name"];
                                                              decimal sumOfGroup = group.Sum(detailLine => Convert.ToDecimal(detailLine.row[" Primary Amount "]));
                                                              // The lines are rows of the sorted copy, not the
                                                              // original GL rows. ImportRow later copies their
                                                              // values into the output.
                                                              IEnumerable<DataRow> lines = group.Select(detailLine => detailLine.row);
                                                              return new
                                                              {
                                                                  Key = group.Key,
                                                                  sum = sumOfGroup,
                                                                  date,
                                                                  pp,
                                                                  py,
                                                                  customer,
                                                                  vendor,
                                                                  description,
                                                                  lines
                                                              };
                                                          })
                                                          .ToList();

                if (splittedBasedOnGLAccountPair.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnGLAccountPair)
                    {
                        DataRow generalLedgerTransactionBasedOnGLAccountPair = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransactionBasedOnGLAccountPair["Journal Id"] = journalIDsMap[journal];
                        generalLedgerTransactionBasedOnGLAccountPair["Created Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnGLAccountPair["Posted Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnGLAccountPair["Posting Period"] = transaction.pp;
                        generalLedgerTransactionBasedOnGLAccountPair["Posting Year"] = transaction.py;
                        generalLedgerTransactionBasedOnGLAccountPair["customer number"] = transaction.customer;
                        generalLedgerTransactionBasedOnGLAccountPair["vendor number"] = transaction.vendor;
                        generalLedgerTransactionBasedOnGLAccountPair["Description"] = transaction.description;
                        ComputeTradingPartnerIds(generalLedgerTransactionBasedOnGLAccountPair, clientsVatInfo, suppliersVatInfo);
                        // The pair index is the key, so ids run "-0", "-1", "-2" after the mapped
                        // journal id, in sorted order.
                        string transactionId = ComputeTransactionIdBasedOnKeys(generalLedgerTransactionBasedOnGLAccountPair, transaction.Key.ToString());
                        generalLedgerTransactionBasedOnGLAccountPair["TransactionID"] = transactionId;
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransactionBasedOnGLAccountPair);
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                   generalLedgerTransactionBasedOnGLAccountPair,
                                                                   journal, ref lineId,
                                                                   purchaseInvoiceLines);
                    }
                    continue;
                }
                transactionsInvalid.Add((journal, GroupingType.GLAccountPairs));
                
            }
            return transactionsInvalid;
        }

        /// <summary>
        /// Groups MSD_AP_DISTRIBUTION and MSD_AP_PAYMENT lines by Journal Line Description within
        /// each sequence, keeping system-generated lines apart. An unbalanced group may absorb a
        /// system-generated line of the same sequence with an exactly offsetting amount, which then
        /// takes that group's description. Leftover system lines form one "system generated"
        /// transaction. Every group must net to zero or the journal is reported.
        /// </summary>
        private List<(string,GroupingType)> ProcessJournalsBasedOnJournalLineDescription(Dictionary<string, TradingPartner> clientsVatInfo, Dictionary<string, TradingPartner> suppliersVatInfo, 
                                                                                         DataTable generalLedgerTransactionsProcessedTable, DataTable generalLedgerTransactionDetailLinesProcessedTable, EnumerableRowCollection<DataRow> generalLedgerTransactionDetailLines,
                                                                                         Dictionary<string, string> journalIDsMap,
                                                                                         ref int lineId,
                                                                                         DataTable purchaseInvoiceLines)
        {
            List<(string, GroupingType)> transactionsInvalid = new List<(string, GroupingType)>();
            foreach (var journal in generalLedgerTransactionDetailLines.Select(detailLine => detailLine["Journal Id"].ToString()).Distinct())
            {
                var transactionDetailLines = generalLedgerTransactionDetailLines.Where(detailLine => detailLine["Journal Id"].ToString() == journal).ToList();
                var systemTransactionDetailLines = transactionDetailLines.Where(IsSystemGenerated).ToList();
                var otherTransactionLines = transactionDetailLines.Where(detailLine => !IsSystemGenerated(detailLine));
                // Unlike most strategies, customer and vendor are taken from the group's first
                // line even when blank. A DBNull there leaves the partner key empty on the
                // transaction.
                var splittedBasedOnJournalLineDescription = otherTransactionLines.GroupBy(detailLine => new
                                                                                                        {
                                                                                                            invoiceNo = detailLine["Journal Line Description"],
                                                                                                            sequenceNo = detailLine["Journal Sequence Nr"]
                                                                                                        })
                                                                                 .Select(group => new
                                                                                 {
                                                                                     Key = group.Key.invoiceNo,
                                                                                     sequenceNo = group.Key.sequenceNo,
                                                                                     sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                                     date = DateTime.Parse(group.First()["Created Date Time"].ToString()).Date,
                                                                                     pp = group.First()["Posting Period"],
                                                                                     py = group.First()["Posting Year"],
                                                                                     customer = group.First()["customer number"],
                                                                                     vendor = group.First()["vendor number"],
                                                                                     description = group.First()["GL Account Name"],
                                                                                     lines = group.ToList()
                                                                                 })
                                                                                 .ToList();

                // The repair pass runs only when some normal group is unbalanced. Fully balanced
                // journals skip it.
                if (splittedBasedOnJournalLineDescription.Any(transaction => transaction.sum != 0))
                {
                    foreach (var transaction in splittedBasedOnJournalLineDescription)
                    {
                        if(transaction.sum == 0)
                        {
                            //this is a split of this transaction...leave the transaction as it is.
                            continue;
                        }

                        //this transaction will have multiple lines with the same TransactionID
                        var detailLine = transactionDetailLines.FirstOrDefault(line => line["Journal Sequence Nr"].ToString() == transaction.sequenceNo.ToString()
                                                                                            && IsSystemGenerated(line)
                                                                                            && Convert.ToDecimal(line[" Primary Amount "]) + transaction.sum == 0);
                        if (detailLine != null)
                        {
                            // The line leaves both lists, so it cannot also end up in the "system
                            // generated" transaction or be matched twice.
                            transactionDetailLines.Remove(detailLine);
                            systemTransactionDetailLines.Remove(detailLine);
                            // The moved line takes the invoice description, so on regrouping it
                            // counts as a normal line of that group.
                            detailLine["Journal Line Description"] = transaction.Key;
                        }
                    }
                    // Regrouping after the edit puts the moved line into the group it balances,
                    // since its description now equals that group's key.
                    transactionDetailLines = generalLedgerTransactionDetailLines.Where(detailLine => detailLine["Journal Id"].ToString() == journal).ToList();
                    otherTransactionLines = transactionDetailLines.Where(detailLine => !IsSystemGenerated(detailLine));
                    splittedBasedOnJournalLineDescription = otherTransactionLines.GroupBy(detailLine => new
                                                                                                         {
                                                                                                             invoiceNo = detailLine["Journal Line Description"],
                                                                                                             sequenceNo = detailLine["Journal Sequence Nr"]
                                                                                                         })
                                                                                 .Select(group => new
                                                                                 {
                                                                                     Key = group.Key.invoiceNo,
                                                                                     sequenceNo = group.Key.sequenceNo,
                                                                                     sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                                     date = DateTime.Parse(group.First()["Created Date Time"].ToString()).Date,
                                                                                     pp = group.First()["Posting Period"],
                                                                                     py = group.First()["Posting Year"],
                                                                                     customer = group.First()["customer number"],
                                                                                     vendor = group.First()["vendor number"],
                                                                                     description = group.First()["GL Account Name"],
                                                                                     lines = group.ToList()
                                                                                 })
                                                                                 .ToList();
                }

                // Leftover system-generated lines become one transaction with a fixed key, and
                // they must net to zero as well.
                if (systemTransactionDetailLines.Any())
                {
                    //add a transaction for system generated
                    splittedBasedOnJournalLineDescription.Add(new
                    {
                        Key = (object)"system generated",
                        sequenceNo = systemTransactionDetailLines.First()["Journal Sequence Nr"],
                        sum = systemTransactionDetailLines.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                        date = DateTime.Parse(systemTransactionDetailLines.First()["Created Date Time"].ToString()).Date,
                        pp = systemTransactionDetailLines.First()["Posting Period"],
                        py = systemTransactionDetailLines.First()["Posting Year"],
                        customer = systemTransactionDetailLines.First()["customer number"],
                        vendor = systemTransactionDetailLines.First()["vendor number"],
                        description = systemTransactionDetailLines.First()["GL Account Name"],
                        lines = systemTransactionDetailLines.ToList()
                    });

                }

                // The leftover system group counts too: leftover lines that do not sum to zero
                // reject the whole journal.
                if (splittedBasedOnJournalLineDescription.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnJournalLineDescription)
                    {
                        DataRow generalLedgerTransactionBasedOnJournalLineDescription = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransactionBasedOnJournalLineDescription["Journal Id"] = journalIDsMap[journal];
                        generalLedgerTransactionBasedOnJournalLineDescription["Created Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnJournalLineDescription["Posted Date Time"] = transaction.date;
                        generalLedgerTransactionBasedOnJournalLineDescription["Posting Period"] = transaction.pp;
                        generalLedgerTransactionBasedOnJournalLineDescription["Posting Year"] = transaction.py;
                        generalLedgerTransactionBasedOnJournalLineDescription["customer number"] = transaction.customer;
                        generalLedgerTransactionBasedOnJournalLineDescription["vendor number"] = transaction.vendor;
                        generalLedgerTransactionBasedOnJournalLineDescription["Description"] = transaction.description;
                        ComputeTradingPartnerIds(generalLedgerTransactionBasedOnJournalLineDescription, clientsVatInfo, suppliersVatInfo);
                        // Description and sequence both go into the id. Key INV9 in sequence 2
                        // gives the mapped journal id followed by "-INV9-2".
                        string transactionId = ComputeTransactionIdBasedOnKeys(generalLedgerTransactionBasedOnJournalLineDescription, transaction.Key.ToString(), transaction.sequenceNo.ToString());
                        generalLedgerTransactionBasedOnJournalLineDescription["TransactionID"] = transactionId;
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransactionBasedOnJournalLineDescription);
                        // For MSD_AP_DISTRIBUTION, ProcessTransactionDetailLines passes the
                        // purchase lines on to AllocateVat. AllocateVat reads each line's Journal
                        // Line Description as an invoice number, so the grouping key and the
                        // invoice lookup use the same field.
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                   generalLedgerTransactionBasedOnJournalLineDescription,
                                                                   journal, ref lineId,
                                                                   purchaseInvoiceLines);
                    }
                    continue;
                }
                
                transactionsInvalid.Add((journal, GroupingType.JournalLineDescription));
            }
            return transactionsInvalid;
        }


        /// <summary>
        /// Handles journals without a dedicated strategy, plus "ALL " journals with no customer GL
        /// account. No cells are edited here, only the grouping key changes between attempts. A
        /// journal that fails all four attempts is reported once under the date grouping.
        /// </summary>
        private List<(string,GroupingType)> ProcessJournalsBasedOnDates(Dictionary<string, TradingPartner> clientsVatInfo, Dictionary<string, TradingPartner> suppliersVatInfo, 
                                                                        DataTable generalLedgerTransactionsProcessedTable, DataTable generalLedgerTransactionDetailLinesProcessedTable, IEnumerable<DataRow> generalLedgerTransactionDetailLines,
                                                                        Dictionary<string, string> journalIDsMap,
                                                                        ref int lineId,
                                                                        DataTable purchaseInvoiceLines)
        {
            List<(string, GroupingType)> transactionsInvalid = new List<(string, GroupingType)>();
            foreach (var journal in generalLedgerTransactionDetailLines.Select(detailLine => detailLine["Journal Id"].ToString()).Distinct())
            {
                // The deferred Where is re-run by each attempt below and yields the same rows
                // every time.
                var transactionDetailLines = generalLedgerTransactionDetailLines.Where(detailLine => detailLine["Journal Id"].ToString() == journal);

                // Fallbacks run from the most specific to the least specific key: created and
                // posted time, then created time, then created day, then posted day. The first
                // split where every group balances is used.
                var splittedBasedOnCreatedAndPostedDate = transactionDetailLines.GroupBy(detailLine => new
                                                                                {
                                                                                    crtdt = detailLine["Created Date Time"],
                                                                                    pdt = detailLine["Posted Date Time"],
                                                                                    pp = detailLine["Posting Period"],
                                                                                    py = detailLine["Posting Year"]
                                                                                })
                                                                        .Select(group => new
                                                                        {
                                                                            crtdt = group.Key.crtdt,
                                                                            pdt = group.Key.pdt,
                                                                            pp = group.Key.pp,
                                                                            py = group.Key.py,
                                                                            description = group.First()["GL Account Name"],
                                                                            sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                            lines = group.ToList()
                                                                        })
                                                                        .ToList();
                // Created time, posted time, period and year form the key, so the journal yields
                // one transaction per distinct combination of the four.
                if (splittedBasedOnCreatedAndPostedDate.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnCreatedAndPostedDate)
                    {
                        DataRow generalLedgerTransaction = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransaction["Journal Id"] = journalIDsMap[journal];
                        // The raw cells go into the DateTime-typed columns of the transaction row,
                        // and ComputeTransactionId later casts them back to DateTime.
                        generalLedgerTransaction["Created Date Time"] = transaction.crtdt;
                        generalLedgerTransaction["Posted Date Time"] = transaction.pdt;
                        generalLedgerTransaction["Posting Period"] = transaction.pp;
                        generalLedgerTransaction["Posting Year"] = transaction.py;
                        generalLedgerTransaction["Description"] = transaction.description;
                        ComputeTradingPartnerIds(generalLedgerTransaction, clientsVatInfo, suppliersVatInfo);
                        // The id is the mapped journal id followed by the created and posted
                        // date-time parts, as built by ComputeTransactionIdDateTimePart.
                        string transactionId = ComputeTransactionId(generalLedgerTransaction);
                        generalLedgerTransaction["TransactionID"] = transactionId;
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransaction);
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                   generalLedgerTransaction,
                                                                   journal, ref lineId, 
                                                                   purchaseInvoiceLines);
                    }
                    continue;
                }

                var splittedBasedOnCreatedDate = transactionDetailLines.GroupBy(detailLine => new
                                                                                {
                                                                                    crtdt = detailLine["Created Date Time"],
                                                                                    pp = detailLine["Posting Period"],
                                                                                    py = detailLine["Posting Year"]
                                                                                })
                                                                        .Select(group => new
                                                                        {
                                                                            crtdt = group.Key.crtdt,
                                                                            pp = group.Key.pp,
                                                                            py = group.Key.py,
                                                                            description = group.First()["GL Account Name"],
                                                                            sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                            lines = group.ToList()
                                                                        })
                                                                        .ToList();
                if (splittedBasedOnCreatedDate.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnCreatedDate)
                    {
                        DataRow generalLedgerTransaction = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransaction["Journal Id"] = journalIDsMap[journal];
                        generalLedgerTransaction["Created Date Time"] = transaction.crtdt;
                        // Posted time varies inside these groups, so the created time stands in
                        // for both.
                        generalLedgerTransaction["Posted Date Time"] = transaction.crtdt;
                        generalLedgerTransaction["Posting Period"] = transaction.pp;
                        generalLedgerTransaction["Posting Year"] = transaction.py;
                        generalLedgerTransaction["Description"] = transaction.description;
                        ComputeTradingPartnerIds(generalLedgerTransaction, clientsVatInfo, suppliersVatInfo);
                        // Only created time goes into the id, which therefore has six date-time
                        // parts instead of twelve.
                        generalLedgerTransaction["TransactionID"] = ComputeTransactionIdFromCreatedTime(generalLedgerTransaction);
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransaction);
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                   generalLedgerTransaction,
                                                                   journal, ref lineId,
                                                                   purchaseInvoiceLines);
                    }
                    continue;
                }

                //first we need to summ first on created day, then update on posted day
                var splittedBasedOnCreatedDateLinesAdded = transactionDetailLines.GroupBy(detailLine => new
                                                                                        {
                                                                                            crtdt = DateTime.Parse(detailLine["Created Date Time"].ToString()).Date,
                                                                                            pp = detailLine["Posting Period"],
                                                                                            py = detailLine["Posting Year"]
                                                                                        })
                                                                                   .Select(group => new
                                                                                   {
                                                                                        crtdt = group.Key.crtdt,
                                                                                        description = group.First()["GL Account Name"],
                                                                                        pp = group.Key.pp,
                                                                                        py = group.Key.py,
                                                                                        sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                                        lines = group.ToList()
                                                                                   })
                                                                                   .ToList();
                // Day-level grouping merges lines created at different times on the same day. +100
                // at one time and -100 later that day balance here, even though each time group
                // failed on its own.
                if (splittedBasedOnCreatedDateLinesAdded.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnCreatedDateLinesAdded)
                    {
                        DataRow generalLedgerTransaction = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransaction["Journal Id"] = journalIDsMap[journal];
                        // crtdt is the parsed date at midnight, so both date columns carry just
                        // the day.
                        generalLedgerTransaction["Created Date Time"] = transaction.crtdt;
                        generalLedgerTransaction["Posted Date Time"] = transaction.crtdt;
                        generalLedgerTransaction["Posting Period"] = transaction.pp;
                        generalLedgerTransaction["Posting Year"] = transaction.py;
                        generalLedgerTransaction["Description"] = transaction.description;
                        ComputeTradingPartnerIds(generalLedgerTransaction, clientsVatInfo, suppliersVatInfo);
                        // Day-level groups get an id without the time part, so ids from the
                        // earlier, time-based steps cannot collide with these.
                        string transactionId = ComputeTransactionIdFromCreatedDay(generalLedgerTransaction);
                        generalLedgerTransaction["TransactionID"] = transactionId;
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransaction);
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                      generalLedgerTransaction,
                                                                      journal, ref lineId,
                                                                      purchaseInvoiceLines);
                    }
                    continue;
                }


                // Last resort: lines are grouped by the day they were posted.
                var splittedBasedOnPostedDate = transactionDetailLines.GroupBy(detailLine => new
                                                                                        {
                                                                                            pdt = DateTime.Parse(detailLine["Posted Date Time"].ToString()).Date,
                                                                                            pp = detailLine["Posting Period"],
                                                                                            py = detailLine["Posting Year"]
                                                                                        })
                                                                                   .Select(group => new
                                                                                   {
                                                                                        pdt = group.Key.pdt,
                                                                                        pp = group.Key.pp,
                                                                                        py = group.Key.py,
                                                                                        description = group.First()["GL Account Name"],
                                                                                        sum = group.Sum(detailLine => Convert.ToDecimal(detailLine[" Primary Amount "])),
                                                                                        lines = group.ToList()
                                                                                   })
                                                                                   .ToList();
                // Posted day is the last key tried.
                if (splittedBasedOnPostedDate.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnPostedDate)
                    {
                        DataRow generalLedgerTransaction = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransaction["Journal Id"] = journalIDsMap[journal];
                        // The posted day fills both date columns, so the created-day id helper
                        // below actually encodes the posted day.
                        generalLedgerTransaction["Created Date Time"] = transaction.pdt;
                        generalLedgerTransaction["Posted Date Time"] = transaction.pdt;
                        generalLedgerTransaction["Posting Period"] = transaction.pp;
                        generalLedgerTransaction["Posting Year"] = transaction.py;
                        generalLedgerTransaction["Description"] = transaction.description;
                        ComputeTradingPartnerIds(generalLedgerTransaction, clientsVatInfo, suppliersVatInfo);
                        // Within one journal only one attempt ever writes, so a posted-day id
                        // never meets a created-day id from the same journal.
                        string transactionId = ComputeTransactionIdFromCreatedDay(generalLedgerTransaction);
                        generalLedgerTransaction["TransactionID"] = transactionId;
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransaction);
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                      generalLedgerTransaction,
                                                                      journal, ref lineId,
                                                                      purchaseInvoiceLines);
                    }continue;
                }
                // Reached only after all four attempts fail.
                transactionsInvalid.Add((journal, GroupingType.Dates));
            }
            return transactionsInvalid;
        }

        /// <summary>
        /// Builds SALES_JOURNAL and REBILL_JOURNAL transactions from the SalesAndRebillJournals
        /// sheet rather than from GL lines. Each receivable document id becomes one transaction,
        /// dated by the document date, with the file's financial period and year. Every document of
        /// a journal must net to zero on prim_amt or the journal is reported. A journal with no
        /// lines in the file gives an empty split, which All accepts, so nothing is written or
        /// reported and the map is never indexed.
        /// </summary>
        private List<(string,GroupingType)> ProcessJournalsBasedOnInvoiceNumber(XMLHeaderVM headerInfo, IApplication application,
                                                                                Dictionary<string, TradingPartner> clientsVatInfo, Dictionary<string, TradingPartner> suppliersVatInfo, 
                                                                                DataTable generalLedgerTransactionsProcessedTable, DataTable generalLedgerTransactionDetailLinesProcessedTable,
                                                                                DataTable generalLedgerTransactionDetailLines,
                                                                                Dictionary<string, string> journalIDsMap,
                                                                                ref int lineId)
        {
            List<(string, GroupingType)> transactionsInvalid = new List<(string, GroupingType)>();
            // The fixed list decides which journal ids are read from the sales file. Other jrnl_id
            // values in it are ignored.
            List<string> innerGLEsToReadFrom = new List<string>();
            innerGLEsToReadFrom.Add("SALES_JOURNAL");
            innerGLEsToReadFrom.Add("REBILL_JOURNAL");
            // Sales and rebill transactions are built from the separate SalesAndRebillJournals
            // file, not from the GL lines.
            var salesAndRebillLines = GetData(headerInfo, application, "SalesAndRebillJournals", detectColumns: true).AsEnumerable();
            foreach (var journal in innerGLEsToReadFrom)
            {
                // One transaction per receivable document id, and every document must balance on
                // prim_amt.
                var splittedBasedOnInvoiceNo = salesAndRebillLines.Where(detailLine => detailLine["jrnl_id"].ToString() == journal).ToList()
                                                                      .GroupBy(detailLine => detailLine["recv_doc_id"])
                                                                      .Select(group => new
                                                                                      {
                                                                                          Key = group.Key,
                                                                                          sum = group.Sum(detailLine => Convert.ToDecimal(detailLine["prim_amt"])),
                                                                                          date = DateTime.Parse(group.First()["recv_doc_date"].ToString()).Date,
                                                                                          pp = group.First()["financial_pd"],
                                                                                          py = group.First()["financial_yr"],
                                                                                          customer = group.FirstOrDefault(detailLine => detailLine["cr_acct_id"] != DBNull.Value)?["cr_acct_id"],
                                                                                          description = group.First()["cr_acct_name"],
                                                                                          lines = group.ToList()
                                                                                      })
                                                                      .ToList();
                // All over an empty list returns true, which covers the case of a journal with no
                // lines in the file.
                if (splittedBasedOnInvoiceNo.All(transaction => transaction.sum == 0))
                {
                    foreach (var transaction in splittedBasedOnInvoiceNo)
                    {
                        DataRow generalLedgerTransaction = generalLedgerTransactionsProcessedTable.NewRow();
                        generalLedgerTransaction["Journal Id"] = journalIDsMap[journal];
                        generalLedgerTransaction["Created Date Time"] = transaction.date;
                        generalLedgerTransaction["Posted Date Time"] = transaction.date;
                        generalLedgerTransaction["Posting Period"] = transaction.pp;
                        generalLedgerTransaction["Posting Year"] = transaction.py;
                        // The customer is the first non-DBNull cr_acct_id in the document, and
                        // ComputeTradingPartnerIds resolves it through the customer map.
                        generalLedgerTransaction["customer number"] = transaction.customer;
                        generalLedgerTransaction["Description"] = transaction.description;
                        ComputeTradingPartnerIds(generalLedgerTransaction, clientsVatInfo, suppliersVatInfo);
                        // The document id is the key: document D100 gives the mapped journal id
                        // followed by "-D100".
                        string transactionId = ComputeTransactionIdBasedOnKeys(generalLedgerTransaction, transaction.Key.ToString());
                        generalLedgerTransaction["TransactionID"] = transactionId;
                        generalLedgerTransactionsProcessedTable.Rows.Add(generalLedgerTransaction);
                        // This overload maps the sales file's own column names onto the
                        // detail-line layout.
                        ProcessTransactionDetailLines(transaction.lines, generalLedgerTransactionDetailLinesProcessedTable,
                                                                   generalLedgerTransaction,
                                                                   clientsVatInfo, ref lineId);
                    }
                    continue;
                }
                transactionsInvalid.Add((journal, GroupingType.InvoiceNumber));
            }
            return transactionsInvalid;
        }

        /// <summary>
        /// Copies each grouped GL line into the output table and fills its ids, account,
        /// description, debit or credit, partner ids and default VAT fields. It then applies
        /// journal-specific VAT allocation for TS_PROCEEDS and MSD_AP_DISTRIBUTION. lineId advances
        /// once per line and is shared by every call, while recordId restarts per call. The
        /// returned table is the same one passed in.
        /// </summary>
        private DataTable ProcessTransactionDetailLines(IEnumerable<DataRow> generalLedgerTransactionDetailLines,
                                                                DataTable generalLedgerTransactionDetailLinesProcessed,
                                                                DataRow transactionRow,
                                                                string journal, ref int lineId,
                                                                DataTable purchaseInvoiceLines,
                                                                Dictionary<string, TradingPartner> clientsVatInfo = null)
        {
            var processedTransactionDetailLines = new List<DataRow>();
            // A local counter, so the first line of each transaction gets RecordID 1.
            int recordId = 1;
            foreach (var transactionDetailLine in generalLedgerTransactionDetailLines)
            {
                // ImportRow copies the source row's values into the output table, matching columns
                // by name. The output columns added by
                // BuildGeneralLedgerTransactionDetailLinesTable start empty.
                generalLedgerTransactionDetailLinesProcessed.ImportRow(transactionDetailLine);
                // ImportRow appends, so the last row is the copy just imported.
                DataRow detailLineProcessedTransaction = generalLedgerTransactionDetailLinesProcessed.Rows[generalLedgerTransactionDetailLinesProcessed.Rows.Count - 1];
                detailLineProcessedTransaction["TransactionID"] = transactionRow["TransactionID"];
                // The post-increment stores the current value and then advances the shared
                // counter. With lineId at 41, this line gets 41 and the next line written anywhere
                // gets 42.
                detailLineProcessedTransaction["LineID"] = lineId++;
                // RecordID restarts at 1 in each transaction, while LineID keeps counting across
                // all of them.
                detailLineProcessedTransaction["RecordID"] = recordId++;
                // Uses the copied GL Account and customer number, so a customer number moved in by
                // a balancing step also changes the account.
                detailLineProcessedTransaction["AccountID"] = ComputeAccount(detailLineProcessedTransaction);
                detailLineProcessedTransaction["Description"] = ComputeDescription(detailLineProcessedTransaction);
                // An amount that does not parse leaves both debit and credit empty. Such a line is
                // skipped by the VAT line filters, which require a non-empty amount.
                if (decimal.TryParse(detailLineProcessedTransaction[" Primary Amount "]?.ToString(), out decimal value))
                {
                    ComputeCreditDebit(detailLineProcessedTransaction, value);
                }
                // Partner ids come from the transaction row, so all lines of one transaction carry
                // the same CustomerId and SupplierId.
                detailLineProcessedTransaction["CustomerId"] = transactionRow["CustomerId"];
                detailLineProcessedTransaction["SupplierId"] = transactionRow["SupplierId"];

                // Default "no VAT" values. The journal-specific allocation below overwrites them
                // on the lines it selects.
                detailLineProcessedTransaction["TaxAmount"] = 0;
                detailLineProcessedTransaction["TaxCurrencyCode"] = "RON";
                detailLineProcessedTransaction["TaxCurrencyAmount"] = 0;
                detailLineProcessedTransaction["TaxType"] = "000";
                detailLineProcessedTransaction["TaxCode"] = "000000";

                processedTransactionDetailLines.Add(detailLineProcessedTransaction);
            }

            // Only TS_PROCEEDS and MSD_AP_DISTRIBUTION get VAT allocation. All other journals keep
            // the defaults.
            if (journal == "TS_PROCEEDS")
            {
                AllocateVatForTSProceedsJournal(processedTransactionDetailLines, clientsVatInfo);
            }
            else if (journal == "MSD_AP_DISTRIBUTION" && processedTransactionDetailLines.Count > 0)
            {
                // "AccountId" resolves to the "AccountID" column through the case-insensitive
                // column lookup.
                var processedVatRows = processedTransactionDetailLines.Where(r => r["AccountId"].ToString().StartsWith("4424"));
                // An MSD_AP_DISTRIBUTION transaction with no line on an account starting with 4424
                // keeps the default VAT values.
                if (processedVatRows.Any())
                {
                    // Sums only the debit side of the 4424 lines. A 4424 line booked as a credit
                    // adds nothing.
                    decimal debitAmounts = 0;
                    //allocate
                    foreach (var processedVatRow in processedVatRows)
                    {
                        if (processedVatRow["DebitAmount"] != DBNull.Value)
                        {
                            debitAmounts += Convert.ToDecimal(processedVatRow["DebitAmount"]);
                        }
                    }

                    
                    {
                        //base is empty and we need to infer base value
                        var processedDebitRows = GetDebitLinesThatAreNotVAT(processedTransactionDetailLines);
                        // With no eligible debit line there is nothing to allocate to, and the
                        // defaults stay.
                        if (processedDebitRows.Any())
                        {
                            // Passing true makes the 19% inference round away from zero. The
                            // returned figure is either the rounded sum of matched invoice VAT or
                            // the sum of inferred per-line VAT.
                            decimal vatValue = AllocateVat(processedDebitRows, true, purchaseInvoiceLines);
                            // For example, 4424 debits of 190.00 against inferred VAT of 190.00 on
                            // a 1000.00 base give 0. A 1010.53 base gives 192.00 and a difference
                            // of 2.00, so the allocation is reset.
                            decimal difference = Math.Abs(debitAmounts - Math.Abs(vatValue));
                            // Allocated VAT may differ from the booked 4424 debits by at most 1
                            // through rounding. Beyond that, the allocation on the debit rows is
                            // cleared and a warning is raised.
                            if (difference != 0 && difference > 1)
                            {
                                // TransactionId resolves to the TransactionID column through the
                                // case-insensitive lookup, so the message names the first debit
                                // line's transaction.
                                _headerInfo.AddStatusMessage($"GLE - TransactionLines: Unable to perform a proper VAT allocation for lines with TransactionID: {processedDebitRows[0]["TransactionId"]}. Please allocate VAT manually in the TaxAmount and TaxCurrencyAmount columns and set proper Tax Types and Tax Codes in the TaxType and TaxCode columns!",
                                                                        ErrorType.Warning);
                                ResetVatAllocation(processedDebitRows);
                            }
                        }
                    }
                }
            }
            return generalLedgerTransactionDetailLinesProcessed;
        }

        /// <summary>
        /// Puts the 4423 VAT of a TS_PROCEEDS transaction onto its non-VAT credit lines. A
        /// transaction with no VAT lines and a tax-payer prefix is coded without amounts. Any other
        /// case is reset to blank and reported.
        /// </summary>
        private void AllocateVatForTSProceedsJournal(List<DataRow> processedTransactionDetailLines, Dictionary<string, TradingPartner> clientsVatInfo)
        {
            // Picks the lines whose AccountId starts with 4423. The null-conditional chain
            // compared with true treats a null AccountId as not matching.
            var processedVatRows = processedTransactionDetailLines.Where(line => line["AccountId"]?.ToString()?.StartsWith("4423") == true).ToList();
            if (processedVatRows.Any())
            {
                // The candidates are non-zero credit lines outside the 4424, 4423, 419 and 4111
                // accounts, as chosen by GetCreditLinesThatAreNotVAT.
                var processedCreditRows = GetCreditLinesThatAreNotVAT(processedTransactionDetailLines);
                if (processedCreditRows.Any())
                {
                    // With exactly one credit line and one VAT line, the booked VAT is copied over
                    // as it is, so no rounding is involved.
                    if (processedCreditRows.Count == 1 && processedVatRows.Count == 1)
                    {
                        // Copies the VAT line's credit amount as it stands, and TaxCurrencyAmount
                        // then mirrors TaxAmount.
                        processedCreditRows[0]["TaxAmount"] = processedVatRows[0]["CreditAmount"];
                        processedCreditRows[0]["TaxCurrencyCode"] = "RON";
                        processedCreditRows[0]["TaxCurrencyAmount"] = processedCreditRows[0]["TaxAmount"];
                        processedCreditRows[0]["TaxType"] = "300";
                        processedCreditRows[0]["TaxCode"] = "310309";

                        // Each coded credit line registers its tax type, code and the customer's
                        // country in TaxTable. The country is looked up by the line's raw customer
                        // number in clientsVatInfo, or defaults to RO.
                        AddTaxTableEntry(processedCreditRows[0], clientsVatInfo, "customer number",
                                            processedCreditRows[0]["TaxType"].ToString(), processedCreditRows[0]["TaxCode"].ToString());
                    }
                    else
                    {
                        //sum vat
                        decimal sumVat = processedVatRows.Sum(line => Convert.ToDecimal(line["CreditAmount"]));
                        //split vat
                        foreach (var processedCreditRow in processedCreditRows)
                        {
                            //foreach rebillCreditNote, pro rata allocate VAT
                            processedCreditRow["TaxAmount"] = Math.Round(Convert.ToDecimal(processedCreditRow["CreditAmount"]) * 19 / 100, 2, MidpointRounding.AwayFromZero);
                            // Each credit line is taxed at 19% of its own credit, rounded half
                            // away from zero. A credit of 333.33 gives 63.3327, stored as 63.33.
                            // Lines of 333.33 and 666.67 sum to 190.00, which matches booked VAT
                            // of 190.00.
                            processedCreditRow["TaxCurrencyAmount"] = processedCreditRow["TaxAmount"];
                            processedCreditRow["TaxType"] = "300";
                            processedCreditRow["TaxCode"] = "310309";

                            AddTaxTableEntry(processedCreditRow, clientsVatInfo, "customer number",
                                                processedCreditRow["TaxType"].ToString(), processedCreditRow["TaxCode"].ToString());
                        }
                        //verify sum is ok
                        decimal sumCreditVat = processedCreditRows.Sum(line => Convert.ToDecimal(line["TaxAmount"]));
                        // The per-line 19% figures must add up to the booked 4423 VAT within 1.
                        // Otherwise every credit line is reset and the user is told to allocate
                        // VAT by hand.
                        if (Math.Abs(Math.Abs(sumVat) - Math.Abs(sumCreditVat)) > 1)
                        {
                            // Reached when the per-line figures miss the booked total by more than
                            // 1, for example 190.00 booked against 192.50 computed.
                            _headerInfo.AddStatusMessage($"GLE - TransactionLines: Unable to perform a proper VAT allocation for lines with TransactionID: {processedCreditRows[0]["TransactionId"]}. Please allocate VAT manually in the TaxAmount and TaxCurrencyAmount columns and set proper Tax Types and Tax Codes in the TaxType and TaxCode columns!",
                                                            ErrorType.Warning);
                            ResetVatAllocation(processedCreditRows);
                            return;
                        }
                    }
                    // Once either branch has coded the credit lines, nothing more is done. The
                    // code below runs only for transactions with no eligible credit line or no
                    // 4423 line.
                    return;
                }
            }
            else if(IsForeignTaxPayerTransaction(processedTransactionDetailLines))
            {
                // No 4423 line and a CustomerId starting with 01 or 02: the credit lines get a tax
                // type and code but keep the TaxAmount of 0 from the defaults.
                var processedCreditRows = GetCreditLinesThatAreNotVAT(processedTransactionDetailLines);
                foreach(var processedCreditRow in processedCreditRows)
                {
                    processedCreditRow["TaxType"] = "300";
                    processedCreditRow["TaxCode"] = "310304";

                    AddTaxTableEntry(processedCreditRow, clientsVatInfo, "customer number",
                                        processedCreditRow["TaxType"].ToString(), processedCreditRow["TaxCode"].ToString());
                }
                return;
            }
            
            //no vat found or VAT is ZERO => no NIR_VAT and settlement is 0
            var processedRows = GetCreditLinesThatAreNotVAT(processedTransactionDetailLines);
            // Reached with no 4423 line and neither prefix, or with 4423 lines but no eligible
            // credit line. In the second case this list is empty and the lines keep their
            // defaults. Otherwise each credit line is blanked for manual coding.
            if (processedRows.Any())
            {
                _headerInfo.AddStatusMessage($"GLE - TransactionLines: Unable to perform a proper VAT detection for lines with TransactionID: {processedTransactionDetailLines[0]["TransactionId"]}. Please set proper Tax Types and Tax Codes in the TaxType and TaxCode columns!",
                                                            ErrorType.Warning);
                ResetVatAllocation(processedRows);
                return;
            }
        }
        /// <summary>
        /// Builds detail lines from the sales and rebill file and allocates the 4423 VAT over the
        /// credit lines using the same rules as TS_PROCEEDS.
        /// </summary>
        private void ProcessTransactionDetailLines(IEnumerable<DataRow> transactionDetailLines, 
                                                   DataTable generalLedgerTransactionDetailLinesProcessedTable, 
                                                    DataRow transactionRow, 
                                                    Dictionary<string, TradingPartner> clientsVatInfo, ref int lineId)
        {
            // Mirrors the GL overload for the sales file. Source columns are mapped by their own
            // names, and debit or credit follows the account instead of a Debit Credit label.
            List<DataRow> processedTransactionDetailLines = new List<DataRow>();
            int recordId = 1;
            foreach (var transactionDetailLine in transactionDetailLines)
            {
                // NewRow plus Rows.Add is used here because the source rows come from a different
                // table layout.
                DataRow detailLineProcessedTransaction = generalLedgerTransactionDetailLinesProcessedTable.NewRow();
                detailLineProcessedTransaction["TransactionID"] = transactionRow["TransactionID"];
                // tip_account fills GL Account, so ComputeAccount converts it just like a GL
                // account.
                detailLineProcessedTransaction["GL Account"] = transactionDetailLine["tip_account"];
                detailLineProcessedTransaction["customer number"] = transactionDetailLine["cr_acct_id"];
                detailLineProcessedTransaction[" Primary Amount "] = transactionDetailLine["prim_amt"];
                // The raw jrnl_id is stored here, not the mapped JID value that the transaction
                // row carries.
                detailLineProcessedTransaction["Journal Id"] = transactionDetailLine["jrnl_id"];
                detailLineProcessedTransaction["GL Account Name"] = transactionDetailLine["cr_acct_name"];
                detailLineProcessedTransaction["LineID"] = lineId++;
                detailLineProcessedTransaction["RecordID"] = recordId++;
                detailLineProcessedTransaction["AccountID"] = ComputeAccount(detailLineProcessedTransaction);
                // No Journal Line Description is copied from the sales file, so the description is
                // always the journal id plus the account name, such as "SALES_JOURNAL-" followed
                // by the cr_acct_name.
                detailLineProcessedTransaction["Description"] = ComputeDescription(detailLineProcessedTransaction);
                if (decimal.TryParse(detailLineProcessedTransaction[" Primary Amount "]?.ToString(), out decimal value))
                {
                    // Accounts starting with 4111 or 419 are booked as debits with the amount as
                    // is. All others become credits with the sign flipped.
                    ComputeCreditDebitForSales(detailLineProcessedTransaction, value);
                }
                detailLineProcessedTransaction["CustomerId"] = transactionRow["CustomerId"];
                detailLineProcessedTransaction["SupplierId"] = transactionRow["SupplierId"];

                detailLineProcessedTransaction["TaxAmount"] = 0;
                detailLineProcessedTransaction["TaxCurrencyCode"] = "RON";
                detailLineProcessedTransaction["TaxCurrencyAmount"] = 0;
                detailLineProcessedTransaction["TaxType"] = "000";
                detailLineProcessedTransaction["TaxCode"] = "000000";
                // The row is added once it is filled, and the list keeps a handle on it for the
                // VAT step.
                generalLedgerTransactionDetailLinesProcessedTable.Rows.Add(detailLineProcessedTransaction);
                processedTransactionDetailLines.Add(detailLineProcessedTransaction);
            }
            // From here on, the VAT logic follows AllocateVatForTSProceedsJournal, but it applies
            // to every sales and rebill transaction.
            var processedVatRows = processedTransactionDetailLines.Where(line => line["AccountId"]?.ToString()?.StartsWith("4423") == true).ToList();
            if (processedVatRows.Any())
            {
                var processedCreditRows = GetCreditLinesThatAreNotVAT(processedTransactionDetailLines);
                if (processedCreditRows.Any())
                {
                    // With exactly one credit line and one VAT line, the whole booked VAT credit
                    // goes to that line.
                    if (processedCreditRows.Count == 1 && processedVatRows.Count == 1)
                    {
                        // The single credit line takes the VAT line's credit amount, and its
                        // currency code keeps the default.
                        processedCreditRows[0]["TaxAmount"] = processedVatRows[0]["CreditAmount"];
                        processedCreditRows[0]["TaxCurrencyAmount"] = processedCreditRows[0]["TaxAmount"];
                        processedCreditRows[0]["TaxType"] = "300";
                        processedCreditRows[0]["TaxCode"] = "310309";
                        AddTaxTableEntry(processedCreditRows[0], clientsVatInfo, "customer number",
                                            processedCreditRows[0]["TaxType"].ToString(), processedCreditRows[0]["TaxCode"].ToString());
                    }
                    else
                    {
                        //sum vat
                        decimal sumVat = processedVatRows.Sum(line => Convert.ToDecimal(line["CreditAmount"]));
                        //split vat
                        foreach(var processedCreditRow in processedCreditRows)
                        {
                            //foreach rebillCreditNote, pro rata allocate VAT
                            processedCreditRow["TaxAmount"] = Math.Round(Convert.ToDecimal(processedCreditRow["CreditAmount"]) * 19 / 100, 2, MidpointRounding.AwayFromZero);
                            // Tax is 19% per credit line, rounded half away from zero. A credit of
                            // 52.63 gives 9.9997, stored as 10.00.
                            processedCreditRow["TaxCurrencyAmount"] = processedCreditRow["TaxAmount"];
                            processedCreditRow["TaxType"] = "300";
                            processedCreditRow["TaxCode"] = "310309";
                            AddTaxTableEntry(processedCreditRow, clientsVatInfo, "customer number",
                                                processedCreditRow["TaxType"].ToString(), processedCreditRow["TaxCode"].ToString());
                        }
                        //verify sum is ok
                        decimal sumCreditVat = processedCreditRows.Sum(line => Convert.ToDecimal(line["TaxAmount"]));
                        // The split VAT must match the booked VAT within 1, or the allocation is
                        // discarded.
                        if (Math.Abs(Math.Abs(sumVat) - Math.Abs(sumCreditVat)) > 1)
                        {
                            _headerInfo.AddStatusMessage($"GLE - TransactionLines: Unable to perform a proper VAT allocation for lines with TransactionID: {processedCreditRows[0]["TransactionId"]}. Please allocate VAT manually in the TaxAmount and TaxCurrencyAmount columns and set proper Tax Types and Tax Codes in the TaxType and TaxCode columns!",
                                                            ErrorType.Warning);
                            ResetVatAllocation(processedCreditRows);
                            return;
                        }
                    }
                    return;
                }
            }
            else if(IsForeignTaxPayerTransaction(processedTransactionDetailLines))
            {
                var processedCreditRows = GetCreditLinesThatAreNotVAT(processedTransactionDetailLines);
                foreach(var processedCreditRow in processedCreditRows)
                {
                    processedCreditRow["TaxType"] = "300";
                    // Customers with one of the two prefixes get a different tax code here from
                    // the one the TS_PROCEEDS path uses, and TaxAmount is left at 0.
                    processedCreditRow["TaxCode"] = "310307";
                    AddTaxTableEntry(processedCreditRow, clientsVatInfo, "customer number",
                                        processedCreditRow["TaxType"].ToString(), processedCreditRows[0]["TaxCode"].ToString());
                }
                return;
            }
            else
            {
                //no vat found or VAT is ZERO => no NIR_VAT and settlement is 0
                var processedRows = GetCreditLinesThatAreNotVAT(processedTransactionDetailLines);
                // Only credit lines that pass the filter are blanked and reported. The message
                // names the first line's transaction.
                if (processedRows.Any())
                {
                    _headerInfo.AddStatusMessage($"GLE - TransactionLines: Unable to perform a proper VAT detection for lines with TransactionID: {processedTransactionDetailLines[0]["TransactionId"]}. Please set proper Tax Types and Tax Codes in the TaxType and TaxCode columns!",
                                                                ErrorType.Warning);
                    ResetVatAllocation(processedRows);
                    return;
                }
            }
        }

        /// <summary>
        /// Debit lines other than the VAT accounts 4424 and 4423 and the 401 account, with a
        /// non-zero debit. These are the lines VAT is allocated to.
        /// </summary>
        private static List<DataRow> GetDebitLinesThatAreNotVAT(List<DataRow> processedRows)
        {
            // && short-circuits, so the DBNull test keeps Convert.ToDecimal from seeing an empty
            // cell. AccountId matches the AccountID column case-insensitively.
            return processedRows.Where(r => !r["AccountId"].ToString().StartsWith("4424")
                                                                && !r["AccountId"].ToString().StartsWith("4423")
                                                                && !r["AccountId"].ToString().StartsWith("401")
                                                                && r["DebitAmount"] != DBNull.Value
                                                                && Convert.ToDecimal(r["DebitAmount"]) != 0
                                                                ).ToList();
        }

        /// <summary>
        /// Credit lines other than the VAT accounts and the 419 and 4111 accounts, with a non-zero
        /// credit.
        /// </summary>
        private static List<DataRow> GetCreditLinesThatAreNotVAT(List<DataRow> processedTransactionDetailLines)
        {
            // Each prefix test compares with false, so a null AccountId yields null and the line
            // is excluded. The DBNull test again guards the conversion.
            return processedTransactionDetailLines.Where(line => line["AccountId"]?.ToString()?.StartsWith("4424") == false
                                                                && line["AccountId"]?.ToString()?.StartsWith("4423") == false
                                                                && line["AccountId"]?.ToString()?.StartsWith("419") == false
                                                                && line["AccountId"]?.ToString()?.StartsWith("4111") == false // not VAT
                                                                && line["CreditAmount"] != DBNull.Value
                                                                && Convert.ToDecimal(line["CreditAmount"]) != 0)
                                                        .ToList();
        }


        /// <summary>
        /// Returns a map from raw journal id to JID value, with one entry per journal in the
        /// filtered lines.
        /// </summary>
        private static Dictionary<string,string> BuildjournalIDsMap(XMLHeaderVM headerInfo, DataTable generalLedgerTransactionDetailLines)
        {
            Dictionary<string,string> journalIDsMap = new Dictionary<string,string>();
            // Starts empty, so the first row always counts as a change and gets index 1.
            string previousJournalId = string.Empty;
            int index = 0;
            // Rows are walked in table order, so the index only advances when the journal id
            // changes from the previous row.
            foreach (DataRow detailLine in generalLedgerTransactionDetailLines.Rows)
            {
                string detailLineJournalId = detailLine["Journal Id"].ToString();
                if (previousJournalId != detailLineJournalId)
                {
                    index++;
                    previousJournalId = detailLineJournalId;
                    // Ids are "JID", the end date as MMyy, then a three-digit running index, so
                    // the third journal met gets the suffix "-003". Dictionary.Add throws if a
                    // journal id shows up again after a different one. This relies on the rows
                    // being sorted by "Journal Id", which the sort passed to GetData for the GL
                    // file does.
                    journalIDsMap.Add(detailLineJournalId, $"JID{headerInfo.EndDateTip:MMyy}-{index:000}");
                }
            }

            // ProcessJournals, every grouping strategy and the transaction rows all take their
            // journal ids from this map.
            return journalIDsMap;
        }

        /// <summary>
        /// Only consulted when a transaction has no 4423 line. A true result codes the credit lines
        /// with a type and code but no amount.
        /// </summary>
        private bool IsForeignTaxPayerTransaction(List<DataRow> processedTransactionDetailLines)
        {
            // First() throws on an empty list. Callers always pass at least one line, because each
            // grouping yields non-empty groups. The tax-payer check only looks at the CustomerId
            // of the first line.
            return processedTransactionDetailLines.First()?["CustomerId"]?.ToString()?.StartsWith("01") == true ||
                   processedTransactionDetailLines.First()?["CustomerId"]?.ToString()?.StartsWith("02") == true;
        }

        /// <summary>
        /// ToUpper makes the check case-insensitive, and both the spaced and the hyphenated
        /// spelling count. A blank description converts to an empty string and is never treated as
        /// system-generated.
        /// </summary>
        private bool IsSystemGenerated(DataRow detailLine)
        {
            return detailLine["Journal Line Description"]?.ToString()?.ToUpper()?.Contains("SYSTEM GENERATED") == true ||
                   detailLine["Journal Line Description"]?.ToString()?.ToUpper()?.Contains("SYSTEM-GENERATED") == true;
        }

        /// <summary>
        /// Blank codes and null amounts leave the cells empty, so the user can fill in the VAT by
        /// hand.
        /// </summary>
        private static void ResetVatAllocation(List<DataRow> processedRows)
        {
            foreach (var processedRow in processedRows)
            {
                processedRow["TaxType"] = string.Empty;
                processedRow["TaxCode"] = string.Empty;
                processedRow["TaxAmount"] = DBNull.Value;
                processedRow["TaxCurrencyAmount"] = DBNull.Value;
            }
        }

        /// <summary>
        /// Fills TaxAmount on debit lines from matching purchase invoice lines, looked up by each
        /// line's Journal Line Description and primary amount. If nothing matched, or the matches
        /// carry zero VAT, every line gets 19% of its debit instead. When at least one line matched
        /// with non-zero VAT, unmatched lines keep their zero default. Returns the rounded matched
        /// sum or the inferred sum for the caller's tolerance check.
        /// </summary>
        private static decimal AllocateVat(List<DataRow> processedRows, bool roundingUp, DataTable purchaseInvoiceLines)
        {
            decimal vatSum = 0;
            decimal vatInferedSum = 0;
            foreach (var processedRow in processedRows)
            {
                //first check if invoice is existent...
                string invoiceNumber = processedRow["Journal Line Description"]?.ToString().Replace("'", "''");
                // Each purchase line is matched on the base amount plus the invoice number in four
                // spellings: as is, with "00" or "0" in front, or with a trailing ".". Only the
                // first match is used. Apostrophes were doubled above so the filter expression
                // stays valid.
                var matchingPurchaseLine = purchaseInvoiceLines.Select($"([ap_invoice_number] = '{invoiceNumber}'" +
                                                                 $" OR [ap_invoice_number] = '00{invoiceNumber}'" +
                                                                 $" OR [ap_invoice_number] = '0{invoiceNumber}' " +
                                                                 $" OR [ap_invoice_number] = '{invoiceNumber}.') " +
                                                                 $"AND [BASEAMOUNT] = {processedRow[" Primary Amount "]}")
                                                                 .FirstOrDefault();
                // Lines with no matching purchase line are left untouched in this loop.
                if(matchingPurchaseLine != null)
                {
                    // The line's tax amount is rounded to 2 places, but the unrounded amount is
                    // summed and only rounded on return.
                    decimal vatAmountDecimal = Math.Round(Convert.ToDecimal(matchingPurchaseLine["VAT amount"]), 2, MidpointRounding.AwayFromZero);

                    // The rounded figure goes into both tax columns of the row.
                    processedRow["TaxAmount"] = vatAmountDecimal;
                    processedRow["TaxCurrencyAmount"] = vatAmountDecimal;
                    // The unrounded purchase VAT is summed, so the total is rounded once at the
                    // end rather than line by line.
                    vatSum += Convert.ToDecimal(matchingPurchaseLine["VAT amount"]);

                    // DataRow column lookup falls back to a case-insensitive match, so this writes
                    // into the "TaxCode" column added to the processed table.
                    processedRow["TAXCODE"] = matchingPurchaseLine["TAXCODE"];
                    // ComputeTaxTypeAndTaxCode receives the row after the purchase line's TAXCODE
                    // has been copied, together with the static header.
                    PurchaseInvoiceLine.ComputeTaxTypeAndTaxCode(processedRow, _headerInfo);
                }
            }
            // If no line matched a purchase invoice, VAT is inferred at 19% of each debit. For
            // example, 10.05 gives 1.9095, which becomes 1.91 when rounding away from zero and
            // 1.90 when rounding toward zero.
            if (vatSum == 0)
            {
                foreach (var processedRow in processedRows)
                {
                    // The only caller passes true, so inference rounds away from zero. A debit of
                    // 1000.00 gives 190.00.
                    decimal totalVatAmountDecimalInfered = Math.Round(Convert.ToDecimal(processedRow["DebitAmount"]) * 19 / 100, 2, roundingUp ? MidpointRounding.AwayFromZero : MidpointRounding.ToZero);
                    processedRow["TaxAmount"] = totalVatAmountDecimalInfered;
                    processedRow["TaxCurrencyAmount"] = totalVatAmountDecimalInfered;
                    vatInferedSum += totalVatAmountDecimalInfered;
                }
                // Returns the sum of the already rounded per-line figures.
                return vatInferedSum;
            }

            // The matched sum is rounded once here. Two lines of 10.004 each show 10.00 but sum to
            // 20.008, which is returned as 20.01.
            return Math.Round(vatSum, 2, MidpointRounding.AwayFromZero);
        }


        private static void ComputeCreditDebit(DataRow crtRow, decimal value)
        {
            // An explicit "Debit" label wins. Otherwise, any label other than "Credit" falls back
            // to the sign, and zero counts as a debit.
            if (crtRow["Debit Credit"].ToString().Trim() == "Debit"
                || (crtRow["Debit Credit"].ToString().Trim() != "Credit" && value >= 0))
            {
                // Only one side is filled, and the other stays DBNull. The DBNull checks in the
                // debit and credit line filters rely on that.
                crtRow["DebitAmount"] = value;
                crtRow["DebitCurrencyCode"] = "RON";
                crtRow["DebitCurrencyAmount"] = value;
                return;
            }
            else
            {
                // Credits are stored as positive figures by negating the signed amount. For
                // example, -120.00 becomes a credit of 120.00.
                crtRow["CreditAmount"] = value * (-1);
                crtRow["CreditCurrencyCode"] = "RON";
                crtRow["CreditCurrencyAmount"] = value * (-1);
            }
        }

        private static void ComputeCreditDebitForSales(DataRow crtRow, decimal value)
        {
            // On the sales and rebill file, accounts starting with 4111 or 419 are debits. Every
            // other account is a credit with its sign flipped.
            if (crtRow["AccountID"]?.ToString()?.StartsWith("4111") == true || crtRow["AccountID"]?.ToString()?.StartsWith("419") == true)
            {
                crtRow["DebitAmount"] = value;
                crtRow["DebitCurrencyCode"] = "RON";
                crtRow["DebitCurrencyAmount"] = value;
                return;
            }
            else
            {
                // A sales line of -500.00 on an account outside 4111 and 419 becomes a credit of
                // 500.00.
                crtRow["CreditAmount"] = value * (-1);
                crtRow["CreditCurrencyCode"] = "RON";
                crtRow["CreditCurrencyAmount"] = value * (-1);
            }
        }

        private void ComputeTradingPartnerIds(DataRow crtRow, Dictionary<string, TradingPartner> clientsVatInfo, Dictionary<string, TradingPartner> suppliersVatInfo)
        {
            // A customer number takes precedence over a vendor number. Only one of the two ids is
            // filled, and the other is set to "0".
            if (!string.IsNullOrEmpty(crtRow["customer number"]?.ToString()))
            {
                // Keys are trimmed here and in the dictionaries, so padding in the spreadsheet
                // cell does not break the match. An unknown customer gives an empty CustomerId
                // rather than the company's own id.
                crtRow["CustomerId"] = clientsVatInfo.TryGetValue(crtRow["customer number"].ToString().Trim(), out TradingPartner clientData) 
                                            ? Helper.EncodeCompanyID(clientData.CodFiscal?.ToString(), Helper.ConvertLongCountryToShortCountry(clientData.Tara?.ToString()))
                                            : string.Empty;
                // "0" marks the unused side.
                crtRow["SupplierId"] = "0";
                return;
            }
            if (!string.IsNullOrEmpty(crtRow["vendor number"]?.ToString()))
            {
                crtRow["CustomerId"] = "0";
                crtRow["SupplierId"] = suppliersVatInfo.TryGetValue(crtRow["vendor number"].ToString().Trim(), out TradingPartner supplierData)
                                            ? Helper.EncodeCompanyID(supplierData.CodFiscal?.ToString(), Helper.ConvertLongCountryToShortCountry(supplierData.Tara?.ToString()))
                                            : string.Empty;
                return;
            }

            //we are unable to identify the tax payer id so we take the client ids
            crtRow["CustomerId"] = Helper.EncodeCompanyID(_headerInfo.RegistrationNumberTip, "RO");
            // Both sides get the reporting company's own registration number with country RO. This
            // holds for every date-based transaction, since those strategies never set customer or
            // vendor number.
            crtRow["SupplierId"] = Helper.EncodeCompanyID(_headerInfo.RegistrationNumberTip, "RO");
        }

        private string ComputeAccount(DataRow crtRow)
        {
            // The trimmed GL account is converted first, and the result is the synthetic part of
            // AccountID.
            var syntheticAccount = Helper.ConvertAccountToRomanianAccountType(crtRow["GL Account"]?.ToString().Trim());
            var analyticalAccount = ComputeAnalyticalAccount(crtRow, syntheticAccount);
            // An unmapped account or an empty analytical part gives "---" plus the raw account,
            // which makes it stand out in the output.
            if (string.IsNullOrEmpty(syntheticAccount) || string.IsNullOrEmpty(analyticalAccount))
            {
                return "---" + crtRow["GL Account"]?.ToString();
            }
            // The two parts are joined directly: synthetic 4111 and customer C12 give 4111C12. For
            // non-customer accounts, the raw GL account follows the converted one.
            return syntheticAccount + analyticalAccount;
        }
        private string ComputeAnalyticalAccount(DataRow crtRow, string syntheticAccount)
        {
            // For customer GL accounts, the customer number serves as the analytical part.
            // Otherwise the raw GL account is used.
            if (Helper.IsCustomersGLAccount(crtRow["GL Account"]?.ToString()))
            {
                if (!string.IsNullOrEmpty(crtRow["customer number"]?.ToString()))
                {
                    return crtRow["customer number"].ToString();
                }
            }
            // Also reached for a customer GL account with a blank customer number, so such a line
            // gets the raw account as its analytical part.
            return crtRow["GL Account"]?.ToString() ?? string.Empty;
        }
        private object ComputeDescription(DataRow crtRow)
        {
            // A description moved in by a balancing step counts here. A line relabelled in the
            // User Field 2 step has an empty description and takes the fallback.
            if (!string.IsNullOrEmpty(crtRow["Journal Line Description"]?.ToString()))
            {
                return crtRow["Journal Line Description"].ToString();
            }
            // With no line description, the text falls back to journal id plus account name.
            return $"{crtRow["Journal Id"]}-{crtRow["GL Account Name"]}";
        }
        private static string ComputeTransactionId(DataRow crtRow)
        {
            // The casts rely on the transaction table typing both date columns as DateTime.
            return $"{crtRow["Journal Id"]}-{ComputeTransactionIdDateTimePart((DateTime)crtRow["Created Date Time"])}-{ComputeTransactionIdDateTimePart((DateTime)crtRow["Posted Date Time"])}";
        }
        /// <summary>
        /// The output is the journal id, a dash and six date-time parts, Y-M-D-h-m-s.
        /// </summary>
        public static string ComputeTransactionIdFromCreatedTime(DataRow crtRow)
        {
            return $"{crtRow["Journal Id"]}-{ComputeTransactionIdDateTimePart((DateTime)crtRow["Created Date Time"])}";
        }
        /// <summary>
        /// Passing false drops the time, leaving three date parts.
        /// </summary>
        private static string ComputeTransactionIdFromCreatedDay(DataRow crtRow)
        {
            return $"{crtRow["Journal Id"]}-{ComputeTransactionIdDateTimePart((DateTime)crtRow["Created Date Time"], false)}";
        }
        /// <summary>
        /// For example, journal "JID...-001" with keys "INV1" and "7" gives "JID...-001-INV1-7".
        /// </summary>
        private static string ComputeTransactionIdBasedOnKeys(DataRow crtRow, params string[] keys)
        {
            // The char overload of string.Join separates the keys with single dashes.
            return $"{crtRow["Journal Id"]}-{string.Join('-',keys)}";
        }

        private static string ComputeTransactionIdDateTimePart(DateTime date, bool includeTime = true)
        {
            // Parts are not zero-padded. Month 3, day 5 at 9:07:02 gives "...-3-5-9-7-2".
            return $"{date.Year}-{date.Month}-{date.Day}{(includeTime ? $"-{date.Hour}-{date.Minute}-{date.Second}" : string.Empty)}";
        }

        /// <summary>
        /// Flattens the three tables into one FlatGeneralLedgerEntries holding journals,
        /// transactions, lines and totals. The totals count detail lines, not transactions, and sum
        /// the debit and credit columns of the lines table.
        /// </summary>
        public override List<FlatGeneralLedgerEntries> MapData(XMLHeaderVM headerInfo, DataSet data)
        {
            // A skipped node or a failed load returns null from LoadData, which ends here as an
            // empty list.
            if (data == null || data.Tables.Count == 0)
            {
                return new List<FlatGeneralLedgerEntries>();
            }

            // Math.Round with two places uses banker's rounding, so a total of 10.125 becomes
            // 10.12 and 10.135 becomes 10.14.
            FlatGeneralLedgerEntriesTotals totals = new FlatGeneralLedgerEntriesTotals
            {
                NumberOfEntries = data.Tables?[2]?.Rows?.Count.ToString(),
                TotalDebit = Math.Round(Convert.ToDecimal(data.Tables?[2]?.Compute("Sum(DebitAmount)", string.Empty)), 2),
                TotalCredit = Math.Round(Convert.ToDecimal(data.Tables?[2]?.Compute("Sum(CreditAmount)", string.Empty)), 2)
            };

            // Table indexes 0, 1 and 2 follow the order the DataSet is built in LoadData.
            List<FlatGeneralLedgerEntriesJournal> journals = this.MapData<FlatGeneralLedgerEntriesJournal>(data.Tables[0], this.GetType().Name + "Journals");
            // Each MapData call gets the class name plus a suffix as its mapping name, for example
            // "GeneralLedgerEntriesTransactions".
            List<FlatGeneralLedgerEntriesTransaction> transactions = this.MapData<FlatGeneralLedgerEntriesTransaction>(data.Tables[1], this.GetType().Name + "Transactions");
            List<FlatGeneralLedgerEntriesTransactionLine> transactionLines = this.MapData<FlatGeneralLedgerEntriesTransactionLine>(data.Tables[2], this.GetType().Name + "TransactionLines");

            // The result always has exactly one element, which FixData and WriteDataToExcel read
            // with FirstOrDefault.
            return new List<FlatGeneralLedgerEntries>
            {
                new FlatGeneralLedgerEntries
                {
                    FlatGeneralLedgerEntriesTotals = totals,
                    FlatGeneralLedgerEntriesJournals = journals,
                    FlatGeneralLedgerEntriesTransactions = transactions,
                    FlatGeneralLedgerEntriesTransactionLines = transactionLines
                }
            };
        }
        /// <summary>
        /// Only the first model is touched, and the same list is returned.
        /// </summary>
        public override List<FlatGeneralLedgerEntries> FixData(XMLHeaderVM headerInfo, List<FlatGeneralLedgerEntries> models)
        {
            var generalLedgerEntriesFlat = models?.FirstOrDefault();
            if (generalLedgerEntriesFlat != null)
            {
                // A journal with no description gets its id as the description.
                generalLedgerEntriesFlat.FlatGeneralLedgerEntriesJournals = generalLedgerEntriesFlat.FlatGeneralLedgerEntriesJournals
                                                                            .Select(journal =>
                                                                            {
                                                                                // A blank journal description is replaced by the
                                                                                // journal's JournalID.
                                                                                if(string.IsNullOrEmpty(journal.Description))
                                                                                {
                                                                                    journal.Description = journal.JournalID;
                                                                                }
                                                                                return journal;
                                                                            })
                                                                            .ToList();
            }
            return models;
        }

        protected override void CopyTemplateSheetsToDestinationWorkbook(IWorkbook sourceWorkbook, IWorkbook destWorkbook)
        {
            // Sheet order must match the indexes WriteDataToExcel writes to: journals,
            // transactions, lines, totals.
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[0]);
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[1]);
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[2]);
            destWorkbook.Worksheets.AddCopy(sourceWorkbook.Worksheets[3]);
        }
        /// <summary>
        /// Writes the first model's four parts to sheets 0 to 3. An empty list writes nothing.
        /// </summary>
        protected override void WriteDataToExcel(List<FlatGeneralLedgerEntries> models, IWorkbook workbook)
        {
            FlatGeneralLedgerEntries generalLedgerEntriesFlat = models.FirstOrDefault();
            if (generalLedgerEntriesFlat != null)
            {
                this.WriteDataToExcelSheet(generalLedgerEntriesFlat.FlatGeneralLedgerEntriesJournals, workbook.Worksheets[0]);
                this.WriteDataToExcelSheet(generalLedgerEntriesFlat.FlatGeneralLedgerEntriesTransactions, workbook.Worksheets[1]);
                this.WriteDataToExcelSheet(generalLedgerEntriesFlat.FlatGeneralLedgerEntriesTransactionLines, workbook.Worksheets[2]);
                // The single totals object is wrapped in a list so the same sheet writer serves
                // all four sheets.
                this.WriteDataToExcelSheet(new List<FlatGeneralLedgerEntriesTotals> {generalLedgerEntriesFlat.FlatGeneralLedgerEntriesTotals}, workbook.Worksheets[3]);
            }
        }

        /// <summary>
        /// Opens the name plus ExcelType in the client directory and exports the chosen worksheet,
        /// from row 1, column 1, across sheet.Rows.Length rows and sheet.Columns.Length columns,
        /// into a DataTable. If a sort is given, the table comes back sorted. Setting detectColumns
        /// adds column type detection to the export. It serves all five input files.
        /// </summary>
        internal static DataTable GetData(XMLHeaderVM headerInfo, IApplication application,
                                          string filename, bool detectColumns, int worksheetIndex = 0,
                                          string sort = null)
        {
            // FileShare.ReadWrite lets the file be read while it is still open in Excel.
            using (FileStream stream = new FileStream(Path.Combine(headerInfo.PathToTipClientDirectory, filename + headerInfo.ExcelType), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The file is opened for reading only, and the workbook is closed once the table
                // is exported.
                IWorkbook workbook = application.Workbooks.Open(stream);
                IWorksheet sheet = workbook.Worksheets[worksheetIndex];
                ExcelExportDataTableOptions exportOptions = detectColumns ? (ExcelExportDataTableOptions.ColumnNames | ExcelExportDataTableOptions.DetectColumnTypes)
                                                                           : ExcelExportDataTableOptions.ColumnNames;
                // Row 1 is read as the header row when building the column names.
                DataTable data = sheet.ExportDataTable(1, 1, sheet.Rows.Length, sheet.Columns.Length, exportOptions);
                workbook.Close();
                if (!string.IsNullOrEmpty(sort))
                {
                    // A DataView sort yields a new ordered table. The GL load sorts by journal id
                    // and then created time, and the journal id map depends on that order.
                    data.DefaultView.Sort = sort;
                    // ToTable copies the view's rows, in sort order, into a new table with the
                    // same columns.
                    return data.DefaultView.ToTable();
                }
                // Without a sort string, the exported table is returned in sheet order.
                return data;
            }
        }

        /// <summary>
        /// True only for the six listed account numbers after trimming. Null or blank input yields
        /// false. It is used only to decide which "ALL " journals go to date grouping, while
        /// ComputeAnalyticalAccount relies on Helper.IsCustomersGLAccount instead.
        /// </summary>
        private static bool IsCustomerGLAccount(string GLAccount)
        {
            string value = GLAccount?.Trim();
            if (value != "130007001010" && //Customer account
                value != "130007001040"  && //Customer factoring
                value != "311001001000"  && //Customer Invoices  & Notes
                value != "130004999030"  && //Mines and Site Divisional Receivables
                value != "130004999040"  && //Intersegment KM Receivable
                value != "130004999060")//Intersegment Kalgoorlie Receivable
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Supplies the text placed in the grouping warnings. Any value not listed gives "unknown".
        /// </summary>
        private static string GetDescription(GroupingType groupingType)
        {
            switch(groupingType)
            {
                case GroupingType.Dates:
                    return "Create Date Time or Posted Date time";
                case GroupingType.JournalLineDescription:
                    return "Journal Line Description";
                case GroupingType.GLAccountPairs:
                    return "GL Account balancing pairs";
                case GroupingType.SequenceNo:
                    return "Journal Sequence Nr";
                case GroupingType.RebillId:
                    return "UDAK/Rebill ID";
                case GroupingType.UserField2:
                    return "User Field 2";
                case GroupingType.CustomerOrVatNumer:
                    return "customer number/VAT registration number";
                case GroupingType.InvoiceNumber:
                    return "recv_doc_id";
                default:
                    return "unknown";
            }
        }

        private static DataTable BuildGeneralLedgerTransactionDetailLinesTable(DataTable generalLedgerTransactionDetailLines)
        {
            // Clone copies only the schema. Changing column types is allowed because the table has
            // no rows yet.
            DataTable processedTable = generalLedgerTransactionDetailLines.Clone();//just copy the structure and inherit some of the columns
            // The date columns are typed DateTime here, as in the transaction table.
            processedTable.Columns["Created Date Time"].DataType = typeof(DateTime);
            processedTable.Columns["Posted Date Time"].DataType = typeof(DateTime);

            // The output columns follow. LineID and RecordID are strings, so the integer counters
            // are stored as text.
            processedTable.Columns.Add("TransactionID", typeof(string));
            processedTable.Columns.Add("LineID", typeof(string));
            processedTable.Columns.Add("RecordID", typeof(string));
            processedTable.Columns.Add("AccountID", typeof(string));
            processedTable.Columns.Add("Description", typeof(string));
            processedTable.Columns.Add("CustomerId", typeof(string));
            processedTable.Columns.Add("SupplierId", typeof(string));
            // The amount and tax columns are decimal, so MapData's Compute("Sum(...)") adds
            // numbers and the debit, credit and tax filters can read them with Convert.ToDecimal.
            processedTable.Columns.Add("DebitAmount", typeof(decimal));
            processedTable.Columns.Add("DebitCurrencyCode", typeof(string));
            processedTable.Columns.Add("DebitCurrencyAmount", typeof(decimal));
            processedTable.Columns.Add("CreditAmount", typeof(decimal));
            processedTable.Columns.Add("CreditCurrencyCode", typeof(string));
            processedTable.Columns.Add("CreditCurrencyAmount", typeof(decimal));
            processedTable.Columns.Add("TaxAmount", typeof(decimal));
            processedTable.Columns.Add("TaxCurrencyCode", typeof(string));
            processedTable.Columns.Add("TaxCurrencyAmount", typeof(decimal));
            processedTable.Columns.Add("TaxType", typeof(string));
            processedTable.Columns.Add("TaxCode", typeof(string));
            return processedTable;
        }

        /// <summary>
        /// Partner keys are kept on the row so ComputeTradingPartnerIds can read them. Strategies
        /// that never set them leave DBNull, which leads to the company's own ids.
        /// </summary>
        private static DataTable BuildGeneralLedgerTransactionsTable()
        {
            return new DataTable
            {
                Columns = {
                                {"Journal Id", typeof(string) },
                                { "Created Date Time", typeof(DateTime)},
                                {"Posted Date Time", typeof(DateTime) },
                                {"Posting Period", typeof(string) },
                                {"Posting Year", typeof(string) },
                                {"CustomerId", typeof(string) },
                                {"SupplierId", typeof(string) },
                                {"TransactionID", typeof(string) },
                                {"Description", typeof(string) },
                                { "customer number", typeof(string) },
                                { "vendor number", typeof(string) },
                            }
            };
        }

        /// <summary>
        /// Looks up the partner by the line's raw value in accountColumn, takes its country or RO,
        /// converts it to the short form, and registers the tax type and code for that country in
        /// TaxTable.
        /// </summary>
        private static void AddTaxTableEntry(DataRow genLedgerTransactionRow, Dictionary<string, TradingPartner> tradingPartnerData, string accountColumn, string taxType, string taxCode)
        {
            TradingPartner taxPayerInfo = null;
            // The lookup key is not trimmed. With no map or no match, the country defaults to RO.
            tradingPartnerData?.TryGetValue(genLedgerTransactionRow[accountColumn].ToString(), out taxPayerInfo);
            string country = taxPayerInfo?.Tara?.ToString();
            // A country made only of whitespace counts as missing.
            string tradingPartnerCountry = !string.IsNullOrWhiteSpace(country) ? country : "RO";
            TaxTable.AddTaxTableEntry(taxType, taxCode, Helper.ConvertLongCountryToShortCountry(tradingPartnerCountry));
        }
    }
}

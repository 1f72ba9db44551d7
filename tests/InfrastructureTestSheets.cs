/*
 * Builds .xlsx input workbooks with NPOI for the infrastructure tests, one file per section, so
 * that reading and joining can be checked against known rows. Column lists are kept as
 * space-separated strings and split into header cells. Row strings name their columns, so a row
 * lists only the cells it fills and every other cell stays absent. Write turns Sheet descriptions
 * into one workbook. WriteCompleteInput calls it for every section with small, consistent amounts,
 * and WriteRowsJoinedByKey writes cases where one record spans several rows.
 */
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Globalization;
using System.IO;

namespace SAF_T.Tests
{
    /// <summary>
    /// Writes the intermediate spreadsheets that SAF_T.Infrastructure reads, as a user would make them: a header
    /// row with the column names in the layout of the flat models, data rows, and EOL-EOF in
    /// column A after the last row. A row is written as "Column=text;Column=#number".
    /// </summary>
    internal static class InfrastructureTestSheets
    {
        /// <summary>
        /// One worksheet: its tab name, its header columns in order, its row strings, and whether
        /// the end marker follows.
        /// </summary>
        public sealed class Sheet
        {
            public string Name;
            public string[] Columns;
            public string[] Rows;
            /// <summary>
            /// True by default; set it to false to write a sheet with no EOL-EOF row after its
            /// data.
            /// </summary>
            public bool Terminated = true;
        }

        /// <summary>
        /// Shared address columns, spliced into the party, ship-to, ship-from, asset supplier and
        /// asset transaction layouts, so this order repeats inside each.
        /// </summary>
        const string Address = "StreetName Number AdditionalAddressDetail Building City PostalCode Region Country AddressType";
        /// <summary>
        /// Used alone by the company sheet; customers, suppliers and owners append their own ID,
        /// SelfBillingIndicator, AccountID and balance columns.
        /// </summary>
        const string Party = "RegistrationNumber Name " + Address + " Title FirstName Initials LastNamePrefix LastName BirthName Salutation OtherTitles Telephone Fax Email Website TaxRegistrationNumber TaxType TaxNumber TaxAuthority TaxVerificationDate IBANNumber BankAccountNumber BankAccountName SortCode";
        const string Balances = "OpeningDebitBalance OpeningCreditBalance ClosingDebitBalance ClosingCreditBalance";
        const string Tax = "TaxType TaxCode TaxPercentage TaxBase TaxBaseDescription TaxAmount TaxCurrencyCode TaxCurrencyAmount TaxExchangeRate TaxExemptionReason TaxDeclarationPeriod";
        const string Analysis = "AnalysisType AnalysisID AnalysisAmount AnalysisCurrencyCode AnalysisCurrencyAmount AnalysisExchangeRate";
        /// <summary>
        /// Settlement, Tax and Analysis are reused verbatim by the invoice, invoice line, payment,
        /// transaction line and stock movement layouts.
        /// </summary>
        const string Settlement = "SettlementDiscount SettlementAmount SettlementCurrencyCode SettlementCurrencyAmount SettlementExchangeRate SettlementDate PaymentMechanism";

        /// <summary>
        /// Prefixes every delivery and address column, so Ship("ShipTo") gives ShipToDeliveryID,
        /// ShipToDeliveryDate and so on through ShipToAddressType, and a row can fill
        /// ShipToCity=Cluj.
        /// </summary>
        static string Ship(string prefix) => string.Join(" ", Array.ConvertAll(("DeliveryID DeliveryDate WarehouseID LocationID UCR " + Address).Split(' '), c => prefix + c));

        /// <summary>
        /// Sales and purchase invoices share this layout; partyID puts CustomerID or SupplierID
        /// right after InvoiceNo.
        /// </summary>
        static string Invoices(string partyID) => $"NumberOfEntries TotalDebit TotalCredit InvoiceNo {partyID} Name {Address} AccountID BranchStoreNumber Period PeriodYear InvoiceDate InvoiceType {Ship("ShipTo")} {Ship("ShipFrom")} PaymentTerms SelfBillingIndicator SourceID GLPostingDate BatchID SystemID TransactionID ReceiptNumbers {Settlement} {Tax} ShippingCostsAmountTotal NetTotal GrossTotal ID";

        /// <summary>
        /// static readonly rather than const, because interpolating the Ship calls needs string
        /// work at run time.
        /// </summary>
        static readonly string InvoiceLines = $"LineNumber AccountID {Analysis} OriginatingON OrderDate {Ship("ShipTo")} {Ship("ShipFrom")} GoodsServicesID ProductCode ProductDescription MovementReference DeliveryDate FromDate ToDate Quantity InvoiceUOM UOMToUOMBaseConversionFactor UnitPrice TaxPointDate Reference Reason Description InvoiceLineAmount InvoiceLineCurrencyCode InvoiceLineCurrencyAmount InvoiceLineExchangeRate DebitCreditIndicator ShippingCostsAmount ShippingCostsCurrencyCode ShippingCostsCurrencyAmount ShippingCostsExchangeRate {Tax} InvoiceID LineID";

        const string ProductsColumns = "ProductCode UnitPrice GoodsServicesID ProductGroup Description ProductCommodityCode ProductNumberCode ValuationMethod UOMBase UOMStandard UOMToUOMBaseConversionFactor TaxType TaxCode";
        /// <summary>
        /// One stock movement line for product P1: 5 BUC booked at 50, matching the unit price 10
        /// used for P1 elsewhere; callers append more pairs after a ';'.
        /// </summary>
        const string StockMovementLine = "MovementReference=M1;LineID=1;LineNumber=#1;AccountID=371;ProductCode=P1;Quantity=#5;UnitOfMeasure=BUC;BookValue=#50";

        /// <summary>
        /// Public, unlike the other lists, so tests outside this class can build sheets in these
        /// layouts.
        /// </summary>
        public const string GeneralLedgerAccountsColumns = "AccountID AccountDescription StandardAccountID GroupingCategory GroupingCode AccountType AccountCreationDate " + Balances;
        public const string HeaderColumns = "TaxEntity TaxAccountingBasis AuditFileVersion DefaultCurrencyCode HeaderComment AuditFileCountry AuditFileRegion SegmentIndex TotalSegmentsInSequence";
        public const string CustomersColumns = Party + " CustomerID SelfBillingIndicator AccountID " + Balances;

        /// <summary>
        /// columns is split on single spaces, so a doubled space would make an empty column name.
        /// </summary>
        public static Sheet S(string name, string columns, params string[] rows) => new Sheet { Name = name, Columns = columns.Split(' '), Rows = rows };

        /// <summary>
        /// headerComment is pasted in as is, so it must hold no ';', which would split it into
        /// another pair.
        /// </summary>
        public static string HeaderRow(string headerComment) => $"TaxEntity=Companie SRL;TaxAccountingBasis=A;AuditFileVersion=2.4.6;DefaultCurrencyCode=RON;HeaderComment={headerComment};AuditFileCountry=RO;SegmentIndex=#1;TotalSegmentsInSequence=#1";

        /// <summary>
        /// Writes folder/fileName.xlsx with the sheets in the given order.
        /// </summary>
        public static void Write(string folder, string fileName, params Sheet[] sheets)
        {
            // Sheets keep the order given, and each holds its header at NPOI row index 0.
            using var workbook = new XSSFWorkbook();
            foreach (var sheet in sheets)
            {
                ISheet worksheet = workbook.CreateSheet(sheet.Name);
                IRow header = worksheet.CreateRow(0);
                for (int c = 0; c < sheet.Columns.Length; c++)
                    header.CreateCell(c).SetCellValue(sheet.Columns[c]);
                // Data row r goes to index r + 1, just under the header.
                for (int r = 0; r < sheet.Rows.Length; r++)
                {
                    IRow row = worksheet.CreateRow(r + 1);
                    foreach (string pair in sheet.Rows[r].Split(';'))
                    {
                        // Splits at the first '=' only, so a value may itself contain '='.
                        string[] kv = pair.Split('=', 2);
                        int column = Array.IndexOf(sheet.Columns, kv[0]);
                        // An unknown column name throws with the sheet name instead of silently
                        // dropping the value.
                        if (column < 0)
                            throw new ArgumentException($"{sheet.Name}: no column {kv[0]}");
                        ICell cell = row.CreateCell(column);
                        // A leading '#' writes a numeric cell parsed with the invariant culture,
                        // so #4.5 is 4.5 under any current culture; everything else, dates such as
                        // 31.01.2023 included, is written as text.
                        if (kv[1].StartsWith("#"))
                            cell.SetCellValue(double.Parse(kv[1].Substring(1), CultureInfo.InvariantCulture));
                        else
                            cell.SetCellValue(kv[1]);
                    }
                }
                // The marker goes in column A of the row right after the data: with data rows at
                // indexes 1 and 2 it lands at index 3, which is row 4 in Excel.
                if (sheet.Terminated)
                    worksheet.CreateRow(sheet.Rows.Length + 1).CreateCell(0).SetCellValue("EOL-EOF");
            }
            // File.Create replaces an existing file of the same name, so a later write of a
            // section overrides an earlier one.
            using var stream = File.Create(Path.Combine(folder, fileName + ".xlsx"));
            workbook.Write(stream);
        }

        /// <summary>
        /// One small file per section, every section with rows; HeaderComment decides which of
        /// them Generate reads.
        /// </summary>
        public static void WriteCompleteInput(string folder, string headerComment)
        {
            Write(folder, "Header", S("Header", HeaderColumns, HeaderRow(headerComment)));
            Write(folder, "CompanyHeaderStructure", S("Company", Party,
                "RegistrationNumber=12345678;Name=Companie SRL;StreetName=Strada Mare;Number=1;City=Bucuresti;Country=RO;AddressType=StreetAddress;FirstName=Ion;LastName=Popescu;Telephone=0211234567;Email=office@companie.ro;TaxRegistrationNumber=RO12345678;TaxType=TVA;TaxNumber=12345678;IBANNumber=RO49AAAA1B31007593840000"));
            Write(folder, "SelectionCriteriaStructure", S("SelectionCriteria", "TaxReportingJurisdiction CompanyEntity SelectionStartDate SelectionEndDate PeriodStart PeriodStartYear PeriodEnd PeriodEndYear DocumentType OtherCriteria",
                "TaxReportingJurisdiction=ANAF;CompanyEntity=Companie SRL;SelectionStartDate=01.01.2023;SelectionEndDate=31.01.2023;OtherCriteria=Lunar"));
            // The second account has no ClosingDebitBalance, leaving that cell absent rather than
            // zero.
            Write(folder, "GeneralLedgerAccounts", S("Accounts", GeneralLedgerAccountsColumns,
                "AccountID=4111;AccountDescription=Clienti;AccountType=Bifunctional;OpeningDebitBalance=#100;OpeningCreditBalance=#0;ClosingDebitBalance=#150;ClosingCreditBalance=#0",
                "AccountID=401;AccountDescription=Furnizori;AccountType=Pasiv;OpeningDebitBalance=#0;OpeningCreditBalance=#200;ClosingCreditBalance=#250"));
            // Customer C1 on account 4111 is the party the transaction, sales invoice and payment
            // rows refer to.
            Write(folder, "Customers", S("Customers", CustomersColumns,
                "RegistrationNumber=RO1;Name=Client SRL;City=Cluj;Country=RO;AddressType=StreetAddress;TaxRegistrationNumber=RO1;TaxType=TVA;IBANNumber=RO49AAAA1B31007593840001;CustomerID=C1;AccountID=4111;OpeningDebitBalance=#10;ClosingDebitBalance=#20"));
            Write(folder, "Suppliers", S("Suppliers", Party + " SupplierID SelfBillingIndicator AccountID " + Balances,
                "RegistrationNumber=RO2;Name=Furnizor SRL;City=Brasov;Country=RO;SupplierID=F1;AccountID=401;OpeningCreditBalance=#5;ClosingCreditBalance=#7"));
            // Owner O1 is the OwnerID the physical stock row refers to.
            Write(folder, "Owners", S("Owners", Party + " OwnerID SelfBillingIndicator AccountID " + Balances,
                "RegistrationNumber=RO3;Name=Asociat;City=Iasi;Country=RO;OwnerID=O1;AccountID=456"));
            // Tax type 300 with code 310309 at 19% is the pair that invoices, transaction lines
            // and products use.
            Write(folder, "TaxTable", S("TaxTable", "TaxType Description TaxCode EffectiveDate ExpirationDate TaxCodeDescription TaxPercentage Amount CurrencyCode CurrencyAmount ExchangeRate BaseRate Country Region LineID",
                "TaxType=300;Description=TVA;TaxCode=310309;TaxCodeDescription=TVA 19%;TaxPercentage=#19;BaseRate=#100;Country=RO;LineID=1"));
            Write(folder, "UOMTable", S("UOMTable", "UnitOfMeasure Description", "UnitOfMeasure=BUC;Description=Bucata"));
            Write(folder, "AnalysisTypeTable", S("AnalysisTypeTable", "AnalysisType AnalysisTypeDescription AnalysisID AnalysisIDDescription",
                "AnalysisType=CC;AnalysisTypeDescription=Centru de cost;AnalysisID=CC1;AnalysisIDDescription=Productie"));
            Write(folder, "MovementTypeTable", S("MovementTypeTable", "MovementType Description", "MovementType=10;Description=Receptie"));
            Write(folder, "Products", S("Products", ProductsColumns,
                "ProductCode=P1;UnitPrice=#10;GoodsServicesID=01;Description=Produs;UOMBase=BUC;UOMStandard=BUC;UOMToUOMBaseConversionFactor=#1;TaxType=300;TaxCode=310309"));
            string stock = "WarehouseID LocationID ProductCode StockAccountNo ProductType ProductStatus StockAccountCommodityCode OwnerID UOMPhysicalStock UOMToUOMBaseConversionFactor UnitPrice OpeningStockQuantity OpeningStockValue ClosingStockQuantity ClosingStockValue StockCharacteristic StockCharacteristicValue LineID";
            // The second row repeats warehouse D1, product P1 and LineID 1 with only another
            // characteristic, giving a second characteristic for the same stock line by these
            // keys.
            Write(folder, "PhysicalStock", S("PhysicalStock", stock,
                "WarehouseID=D1;ProductCode=P1;OwnerID=O1;UOMPhysicalStock=BUC;UOMToUOMBaseConversionFactor=#1;UnitPrice=#10;OpeningStockQuantity=#5;OpeningStockValue=#50;ClosingStockQuantity=#3;ClosingStockValue=#30;StockCharacteristic=Culoare;StockCharacteristicValue=Rosu;LineID=1",
                "WarehouseID=D1;ProductCode=P1;StockCharacteristic=Marime;StockCharacteristicValue=M;LineID=1"));
            // One workbook of three sheets joined by AssetID A1: the asset, its supplier and its
            // valuation, which goes from 1000 to 900 after 100 of depreciation.
            Write(folder, "Assets",
                S("Assets", "AssetID AccountID Description PurchaseOrderDate DateOfAcquisition StartUpDate", "AssetID=A1;AccountID=2131;Description=Utilaj;DateOfAcquisition=15.01.2023;StartUpDate=20.01.2023"),
                S("AssetSuppliers", "AssetID SupplierName SupplierID " + Address, "AssetID=A1;SupplierName=Furnizor SRL;SupplierID=F1;City=Brasov;Country=RO"),
                S("AssetValuations", "AssetID LineID AssetValuationType ValuationClass AcquisitionAndProductionCostsBegin AcquisitionAndProductionCostsEnd InvestmentSupport AssetLifeYear AssetLifeMonth AssetAddition Transfers AssetDisposal BookValueBegin DepreciationMethod DepreciationPercentage DepreciationForPeriod AppreciationForPeriod ExtraordinaryDepreciationMethod ExtraordinaryDepreciationAmountForPeriod AccumulatedDepreciation BookValueEnd",
                    "AssetID=A1;LineID=1;AssetValuationType=Contabil;AcquisitionAndProductionCostsBegin=#1000;AcquisitionAndProductionCostsEnd=#1000;AssetLifeYear=#5;BookValueBegin=#1000;DepreciationMethod=Liniar;DepreciationForPeriod=#100;BookValueEnd=#900"));
            // The transaction balances: 119 debit on 4111 against 100 credit on 707 and 19 tax on
            // 4427, 19% of the base 100, and Totals repeats 119 on each side.
            Write(folder, "GeneralLedgerEntries",
                S("Journals", "JournalID Description Type", "JournalID=J1;Description=Jurnal vanzari;Type=VZ"),
                S("Transactions", "JournalID TransactionID Period PeriodYear TransactionDate SourceID TransactionType Description BatchID SystemEntryDate GLPostingDate CustomerID SupplierID SystemID",
                    "JournalID=J1;TransactionID=T1;Period=#1;PeriodYear=#2023;TransactionDate=31.01.2023;Description=Factura F1;SystemEntryDate=31.01.2023;GLPostingDate=31.01.2023;CustomerID=C1"),
                S("TransactionLines", $"TransactionID LineID RecordID AccountID {Analysis} ValueDate SourceDocumentID CustomerID SupplierID Description DebitAmount DebitCurrencyCode DebitCurrencyAmount DebitExchangeRate CreditAmount CreditCurrencyCode CreditCurrencyAmount CreditExchangeRate {Tax}",
                    "TransactionID=T1;LineID=L1;RecordID=1;AccountID=4111;CustomerID=C1;Description=Factura F1;DebitAmount=#119",
                    "TransactionID=T1;LineID=L2;RecordID=2;AccountID=707;Description=Factura F1;CreditAmount=#100",
                    "TransactionID=T1;LineID=L3;RecordID=3;AccountID=4427;Description=Factura F1;CreditAmount=#19;TaxType=300;TaxCode=310309;TaxPercentage=#19;TaxBase=#100;TaxAmount=#19"),
                S("Totals", "NumberOfEntries TotalDebit TotalCredit", "NumberOfEntries=#1;TotalDebit=#119;TotalCredit=#119"));
            // Pairs shared by both invoice files; the string starts with ';' because it is
            // appended to a row that already has pairs. Net 100 plus tax 19 gives gross 119.
            string invoice = ";Name=Partener SRL;City=Cluj;Country=RO;Period=#1;PeriodYear=#2023;InvoiceDate=31.01.2023;InvoiceType=380;ShipToCity=Cluj;ShipToCountry=RO;GLPostingDate=31.01.2023;TaxType=300;TaxCode=310309;TaxPercentage=#19;TaxBase=#100;TaxAmount=#19;NetTotal=#100;GrossTotal=#119;ID=#1";
            string line = "LineNumber=#1;GoodsServicesID=01;ProductCode=P1;ProductDescription=Produs;Quantity=#10;InvoiceUOM=BUC;UnitPrice=#10;TaxPointDate=31.01.2023;Description=Produs;InvoiceLineAmount=#100;TaxType=300;TaxCode=310309;TaxPercentage=#19;TaxBase=#100;TaxAmount=#19;InvoiceID=#1;LineID=1";
            // The second row has no InvoiceNo and repeats ID 1 with another tax, 9% of 50 = 4.5,
            // as a further tax entry for the same invoice.
            Write(folder, "SalesInvoices", S("SalesInvoices", Invoices("CustomerID"), "NumberOfEntries=#1;TotalDebit=#0;TotalCredit=#100;InvoiceNo=F1;CustomerID=C1;AccountID=4111" + invoice,
                "NumberOfEntries=#1;TaxType=300;TaxCode=310301;TaxPercentage=#9;TaxBase=#50;TaxAmount=#4.5;ID=#1"));
            // Sales lines credit 707 (C) and purchase lines debit 371 (D); both point at invoice
            // ID 1 through InvoiceID.
            Write(folder, "SalesInvoiceLine", S("SalesInvoiceLine", InvoiceLines, line + ";AccountID=707;DebitCreditIndicator=C"));
            Write(folder, "PurchaseInvoices", S("PurchaseInvoices", Invoices("SupplierID"), "NumberOfEntries=#1;TotalDebit=#100;TotalCredit=#0;InvoiceNo=A7;SupplierID=F1;AccountID=401" + invoice));
            Write(folder, "PurchaseInvoiceLine", S("PurchaseInvoiceLine", InvoiceLines, line + ";AccountID=371;DebitCreditIndicator=D"));
            // Payment P1 takes in the 119 gross of sales invoice F1, which its line names through
            // SourceDocumentID, and the line points back through PaymentID 1.
            Write(folder, "Payments", S("Payments", $"NumberOfEntries TotalDebit TotalCredit PaymentRefNo Period PeriodYear TransactionID TransactionDate PaymentMethod Description BatchID SystemID SourceID {Settlement} {Tax} NetTotal GrossTotal ID",
                "NumberOfEntries=#1;TotalDebit=#119;TotalCredit=#0;PaymentRefNo=P1;Period=#1;PeriodYear=#2023;TransactionDate=31.01.2023;PaymentMethod=01;Description=Incasare;NetTotal=#119;GrossTotal=#119;ID=#1"));
            Write(folder, "PaymentLine", S("PaymentLine", $"LineNumber SourceDocumentID AccountID {Analysis} CustomerID SupplierID TaxPointDate Description DebitCreditIndicator PaymentLineAmount PaymentLineCurrencyCode PaymentLineCurrencyAmount PaymentLineExchangeRate {Tax} PaymentID LineID",
                "LineNumber=#1;SourceDocumentID=F1;AccountID=4111;CustomerID=C1;Description=Incasare F1;DebitCreditIndicator=D;PaymentLineAmount=#119;PaymentID=#1;LineID=1"));
            // The goods come from supplier F1, whose ship-from address fills the movement line.
            WriteMovementOfGoods(folder, StockMovementLine + ";SupplierID=F1;ShipFromCity=Brasov;ShipFromCountry=RO");
            // Asset transaction AT1 ties asset A1, supplier F1 and transaction T1 to the 1000
            // acquisition.
            Write(folder, "AssetTransactions",
                S("AssetTransactions", $"AssetTransactionID AssetID AssetTransactionType Description AssetTransactionDate SupplierName SupplierID {Address} TransactionID AssetValuationType AcquisitionAndProductionCostsOnTransaction BookValueOnTransaction AssetTransactionAmount",
                    "AssetTransactionID=AT1;AssetID=A1;AssetTransactionType=10;Description=Achizitie;AssetTransactionDate=15.01.2023;SupplierName=Furnizor SRL;SupplierID=F1;TransactionID=T1;AssetValuationType=Contabil;AcquisitionAndProductionCostsOnTransaction=#1000;BookValueOnTransaction=#1000;AssetTransactionAmount=#1000"),
                S("Totals", "NumberOfAssetTransactions", "NumberOfAssetTransactions=#1"));
        }

        /// <summary>
        /// lineRows become the StockMovementLines rows, while movement M1 and the Totals (one line,
        /// 5 received) stay fixed whatever rows are passed.
        /// </summary>
        static void WriteMovementOfGoods(string folder, params string[] lineRows) => Write(folder, "MovementOfGoods",
            S("StockMovements", "MovementReference MovementDate MovementPostingDate MovementPostingTime TaxPointDate MovementType SourceID SystemID DocumentType DocumentNumber DocumentLine",
                "MovementReference=M1;MovementDate=15.01.2023;MovementPostingDate=15.01.2023;MovementType=10;DocumentType=NIR;DocumentNumber=1"),
            S("StockMovementLines", $"MovementReference LineID LineNumber AccountID TransactionID CustomerID SupplierID {Ship("ShipTo")} {Ship("ShipFrom")} ProductCode StockAccountNo Quantity UnitOfMeasure UOMToUOMPhysicalStockConversionFactor BookValue MovementSubType MovementComments {Tax}", lineRows),
            S("Totals", "NumberOfMovementLines TotalQuantityReceived TotalQuantityIssued", "NumberOfMovementLines=#1;TotalQuantityReceived=#5;TotalQuantityIssued=#0"));

        /// <summary>
        /// Rows that join by a key: an invoice line and a stock movement line over two rows each,
        /// the shipping point on the second row only, and two products whose code and price run
        /// together into the same text ("A1" 23, "A12" 3), each with its own tax.
        /// </summary>
        public static void WriteRowsJoinedByKey(string folder)
        {
            // Ends with TaxCode= so each use appends the code, giving two rows of the same line
            // (LineID 1, InvoiceID 1) with different tax codes; only the second adds the ship-to
            // address.
            string line = "LineNumber=#1;ProductCode=P1;Quantity=#10;InvoiceLineAmount=#100;AccountID=707;InvoiceID=#1;LineID=1;TaxType=300;TaxCode=";
            Write(folder, "SalesInvoiceLine", S("SalesInvoiceLine", InvoiceLines, line + "310309", line + "310301;ShipToCity=Arad;ShipToCountry=RO"));
            // Two rows for movement line M1/1, with tax types 300 and 301; the ship-from point is
            // again on the second row only.
            WriteMovementOfGoods(folder, StockMovementLine + ";TaxType=300", StockMovementLine + ";TaxType=301;ShipFromCity=Arad;ShipFromCountry=RO");
            // A1 with 23 and A12 with 3 both read A123 when code and price are joined, and each
            // has its own tax code, 310309 or 310301, which shows which product was matched.
            Write(folder, "Products", S("Products", ProductsColumns, "ProductCode=A1;UnitPrice=#23;TaxType=300;TaxCode=310309", "ProductCode=A12;UnitPrice=#3;TaxType=300;TaxCode=310301"));
        }
    }
}

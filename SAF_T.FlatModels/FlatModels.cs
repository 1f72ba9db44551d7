/*
 * Defines flat, table-shaped row classes for audit data: assets and their valuations and
 * transactions, general ledger accounts and entries, header fields, goods movements, payments,
 * physical stock and products. No class has behaviour; each holds only auto-properties, so nothing
 * here validates, converts or links values. Related rows are matched on shared key fields: AssetID
 * across the asset classes, JournalID and TransactionID across the ledger classes,
 * MovementReference across the goods-movement classes, and ID to PaymentID for payments. Container
 * classes gather the rows of one section into lists. Those lists have no initializer, so they are
 * null until a caller assigns them.
 */
using System;
using System.Collections.Generic;
namespace SAF_T.FlatModels
    {
                

    /// <summary>
    /// Groups the asset rows of one section into separate lists. The lists start null, so a caller
    /// must assign a List before calling Add, or a NullReferenceException follows.
    /// </summary>
    public class FlatAssetEntries : FlatModel
    {
        /// <summary>
        /// One row per asset. Its AssetID is the value that valuation rows in
        /// FlatAssetsAssetValuation carry to point back at it.
        /// </summary>
        public List<FlatAssetsAsset> FlatAssetsAsset { get; set; }
        public List<FlatAssetsAssetSupplier> FlatAssetsAssetSupplier { get; set; }
        /// <summary>
        /// An asset can have several valuation rows here, each with the same AssetID and told apart
        /// by LineID and AssetValuationType.
        /// </summary>
        public List<FlatAssetsAssetValuation> FlatAssetsAssetValuation { get; set; }
    }
    /// <summary>
    /// Master row for one asset. AccountID is also the key field of FlatGeneralLedgerAccount, so
    /// the two can be matched on it.
    /// </summary>
    public class FlatAssetsAsset : FlatModel
    {
        public string AssetID { get; set; }
        public string AccountID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The three dates are nullable, so a missing date stays null instead of defaulting to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? PurchaseOrderDate { get; set; }
        public DateTime? DateOfAcquisition { get; set; }
        public DateTime? StartUpDate { get; set; }
    }
    /// <summary>
    /// Valuation figures for one asset under one valuation type, linked to FlatAssetsAsset by
    /// AssetID. Cost, movement, depreciation and book values sit side by side in one row.
    /// </summary>
    public class FlatAssetsAssetValuation : FlatModel
    {
        public string AssetID { get; set; }
        public string LineID { get; set; }
        public string AssetValuationType { get; set; }
        public string ValuationClass { get; set; }
        /// <summary>
        /// Every amount here is a nullable double, so an absent value (null) can be told apart from
        /// a real zero. Being binary floating point, sums are not exact in base 10: 0.1 + 0.2 gives
        /// 0.30000000000000004, not 0.3.
        /// </summary>
        public double? AcquisitionAndProductionCostsBegin { get; set; }
        public double? AcquisitionAndProductionCostsEnd { get; set; }
        public double? InvestmentSupport { get; set; }
        /// <summary>
        /// Asset life is split into a year part and a month part, held as two separate nullable
        /// values.
        /// </summary>
        public double? AssetLifeYear { get; set; }
        public double? AssetLifeMonth { get; set; }
        public double? AssetAddition { get; set; }
        public double? Transfers { get; set; }
        public double? AssetDisposal { get; set; }
        public double? BookValueBegin { get; set; }
        /// <summary>
        /// DepreciationMethod is held as text, while the percentage and period amounts next to it
        /// are numeric.
        /// </summary>
        public string DepreciationMethod { get; set; }
        public double? DepreciationPercentage { get; set; }
        public double? DepreciationForPeriod { get; set; }
        public double? AppreciationForPeriod { get; set; }
        public double? ExtraordinaryDepreciationMethod { get; set; }
        public double? ExtraordinaryDepreciationAmountForPeriod { get; set; }
        public double? AccumulatedDepreciation { get; set; }
        /// <summary>
        /// No code in these classes checks BookValueEnd against BookValueBegin and the period
        /// movements. Any such reconciliation is left to the code that fills or reads the row.
        /// </summary>
        public double? BookValueEnd { get; set; }
    }
    /// <summary>
    /// One flattened row per asset transaction. The supplier and its address are copied into the
    /// same row instead of being kept as a separate object, so each row holds exactly one address.
    /// </summary>
    public class FlatAssetTransactionsAssetTransaction : FlatModel
    {
        /// <summary>
        /// AssetTransactionID is a non-nullable double. An unset row therefore reads 0, which
        /// cannot be told apart from a real ID of 0. Whole numbers are exact only up to 2^53
        /// (9,007,199,254,740,992).
        /// </summary>
        public double AssetTransactionID { get; set; }
        /// <summary>
        /// Links the transaction back to FlatAssetsAsset.AssetID.
        /// </summary>
        public string AssetID { get; set; }
        public string AssetTransactionType { get; set; }
        public string Description { get; set; }
        public DateTime? AssetTransactionDate { get; set; }
        public string SupplierName { get; set; }
        public string SupplierID { get; set; }

        /// <summary>
        /// The address fields are inlined here. A second address for the same transaction would
        /// need a second row.
        /// </summary>
        public string StreetName { get; set; }
        public string Number { get; set; }
        public string AdditionalAddressDetail { get; set; }
        public string Building { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Region { get; set; }
        public string Country { get; set; }
        public string AddressType { get; set; }

        /// <summary>
        /// TransactionID uses the same field name as
        /// FlatGeneralLedgerEntriesTransaction.TransactionID, so the two can be matched on it.
        /// </summary>
        public string TransactionID { get; set; }
        public string AssetValuationType { get; set; }
        /// <summary>
        /// The three per-transaction amounts are nullable doubles, so null marks a value that was
        /// not supplied.
        /// </summary>
        public double? AcquisitionAndProductionCostsOnTransaction { get; set; }
        public double? BookValueOnTransaction { get; set; }
        public double? AssetTransactionAmount { get; set; }
    }
    /// <summary>
    /// Unlike every other class here, this one does not derive from FlatModel, so it cannot be held
    /// in a FlatModel-typed variable or collection. The count is text, so ordinal string comparison
    /// puts "10" before "9"; parse it before comparing numerically.
    /// </summary>
    public class FlatAssetTransactionsTotals  
    {
        public string NumberOfAssetTransactions { get; set; }
    }
    /// <summary>
    /// One row per ledger account. Opening and closing balances are each split into separate debit
    /// and credit fields rather than held as one signed value.
    /// </summary>
    public class FlatGeneralLedgerAccount : FlatModel
    {
        public string                                AccountID                      { get; set; }
        public string                                AccountDescription             { get; set; }
        public string                                StandardAccountID              { get; set; }
        public string                                GroupingCategory               { get; set; }
        public string                                GroupingCode                   { get; set; }
        public string                                AccountType                    { get; set; }
        /// <summary>
        /// Nullable, so an account with no creation date keeps null instead of DateTime.MinValue.
        /// </summary>
        public DateTime?                             AccountCreationDate            { get; set; }
        /// <summary>
        /// The four balances are nullable doubles, so a balance that is absent stays null and is
        /// not confused with a zero balance.
        /// </summary>
        public double?                                OpeningDebitBalance            { get; set; }
        public double?                                OpeningCreditBalance           { get; set; }
        public double?                                ClosingDebitBalance            { get; set; }
        public double?                                ClosingCreditBalance           { get; set; }
    }
    
    /// <summary>
    /// Holds one ledger section as four separate tables. Journals link to transactions through
    /// JournalID, and transactions link to lines through TransactionID. All four properties are
    /// null until assigned.
    /// </summary>
    public class FlatGeneralLedgerEntries : FlatModel
    {
        /// <summary>
        /// A single object rather than a list, unlike the other three properties.
        /// </summary>
        public FlatGeneralLedgerEntriesTotals            FlatGeneralLedgerEntriesTotals { get; set; }                // header-like totals
        public List<FlatGeneralLedgerEntriesJournal>     FlatGeneralLedgerEntriesJournals { get; set; }              // one per journal
        public List<FlatGeneralLedgerEntriesTransaction> FlatGeneralLedgerEntriesTransactions { get; set; }          // one per transaction
        public List<FlatGeneralLedgerEntriesTransactionLine> FlatGeneralLedgerEntriesTransactionLines { get; set; }   // one per transaction line
    }

    /// <summary>
    /// Journal row. JournalID is the key that FlatGeneralLedgerEntriesTransaction rows carry to
    /// point at it.
    /// </summary>
    public class FlatGeneralLedgerEntriesJournal : FlatModel
    {
        public string                    JournalID                      { get; set; }
        public string                    Description                    { get; set; }
        public string                    Type                           { get; set; }
    }

    /// <summary>
    /// NumberOfEntries is text, while the two totals are non-nullable decimals that read 0m until
    /// set.
    /// </summary>
    public class FlatGeneralLedgerEntriesTotals : FlatModel
    {
        public string                    NumberOfEntries                { get; set; }
        /// <summary>
        /// Decimal is exact in base 10, so 0.1m + 0.2m equals 0.3m exactly, unlike the double
        /// amounts elsewhere in this file. Converting between double and decimal needs an explicit
        /// cast in C#.
        /// </summary>
        public decimal                    TotalDebit                     { get; set; }
        public decimal                    TotalCredit                    { get; set; }
    }

    /// <summary>
    /// Transaction row. JournalID points to its journal, and TransactionID is the key its
    /// FlatGeneralLedgerEntriesTransactionLine rows share.
    /// </summary>
    public class FlatGeneralLedgerEntriesTransaction : FlatModel
    {
        public string                    JournalID                      { get; set; }
        public string                    TransactionID                  { get; set; }
        /// <summary>
        /// Period and PeriodYear are text, so sorting them as strings is ordinal: "12" sorts before
        /// "2".
        /// </summary>
        public string                    Period                         { get; set; }
        public string                    PeriodYear                     { get; set; }
        /// <summary>
        /// All three dates on this row are nullable, so an unknown date stays null.
        /// </summary>
        public DateTime?                 TransactionDate                { get; set; } 
        public string                    SourceID                       { get; set; }
        public string                    TransactionType                { get; set; }
        public string                    Description                    { get; set; }
        public string                    BatchID                        { get; set; }
        public DateTime?                 SystemEntryDate                { get; set; } 
        public DateTime?                 GLPostingDate                  { get; set; } 
        public string                    CustomerID                     { get; set; }
        public string                    SupplierID                     { get; set; }
        public string                    SystemID                       { get; set; }
    }

    /// <summary>
    /// Line row of a ledger transaction, linked to it by TransactionID. Analysis fields are text,
    /// while debit, credit and tax amounts are nullable decimals.
    /// </summary>
    public class FlatGeneralLedgerEntriesTransactionLine : FlatModel
    {
        public string                   TransactionID                                   { get; set; }
        public string                   LineID                                          { get; set; }
        public string                   RecordID                                        { get; set; }
        public string                   AccountID                                       { get; set; }
        public string                   AnalysisType                                    { get; set; }
        public string                   AnalysisID                                      { get; set; }
        /// <summary>
        /// The analysis amount, currency amount and exchange rate are held as strings. Turning them
        /// into numbers needs parsing, and decimal.Parse follows the current culture, so "1,5" and
        /// "1.5" can give different results.
        /// </summary>
        public string                   AnalysisAmount                                  { get; set; }
        public string                   AnalysisCurrencyCode                            { get; set; }
        public string                   AnalysisCurrencyAmount                          { get; set; }
        public string                   AnalysisExchangeRate                            { get; set; }
        public DateTime?                ValueDate                                       { get; set; } 
        public string                   SourceDocumentID                                { get; set; }
        public string                   CustomerID                                      { get; set; }
        public string                   SupplierID                                      { get; set; }
        public string                   Description                                     { get; set; }
        /// <summary>
        /// Debit and credit each have their own nullable amount, currency amount and rate. A line
        /// can therefore set one side and leave the other null; nothing here stops both from being
        /// set.
        /// </summary>
        public decimal?                  DebitAmount                                    { get; set; }
        public string                   DebitCurrencyCode                               { get; set; }
        public decimal?                  DebitCurrencyAmount                            { get; set; }
        public decimal?                  DebitExchangeRate                              { get; set; }
        public decimal?                  CreditAmount                                   { get; set; }
        public string                   CreditCurrencyCode                              { get; set; }
        public decimal?                  CreditCurrencyAmount                           { get; set; }
        public decimal?                  CreditExchangeRate                             { get; set; }
        /// <summary>
        /// Tax block for the line. Percentage and amounts are decimals here, while the same fields
        /// are strings in the movement and payment classes.
        /// </summary>
        public string                   TaxType                                         { get; set; }
        public string                   TaxCode                                         { get; set; }
        public decimal?                  TaxPercentage                                  { get; set; }
        public string                   TaxBase                                         { get; set; }
        public string                   TaxBaseDescription                              { get; set; }
        public decimal?                  TaxAmount                                      { get; set; }
        public string                   TaxCurrencyCode                                 { get; set; }
        public decimal?                  TaxCurrencyAmount                              { get; set; }
        public decimal?                  TaxExchangeRate                                { get; set; }
        public string                   TaxExemptionReason                              { get; set; }
        public string                   TaxDeclarationPeriod                            { get; set; }
    }            

    /// <summary>
    /// Header values for the file, all held as strings.
    /// </summary>
    public class FlatHeader : FlatModel
    {
        public string                    TaxEntity                               { get; set; }    
        public string                    TaxAccountingBasis                      { get; set; }            
        public string                    AuditFileVersion                        { get; set; }        
        public string                    DefaultCurrencyCode                     { get; set; }                 
        public string                    HeaderComment                           { get; set; }            
        public string                    AuditFileCountry                        { get; set; }            
        public string                    AuditFileRegion                         { get; set; }            
        /// <summary>
        /// SegmentIndex and TotalSegmentsInSequence are strings, so comparing them as numbers, for
        /// example checking that index 3 is not above a total of 5, needs parsing first.
        /// </summary>
        public string                    SegmentIndex                            { get; set; }            
        public string                    TotalSegmentsInSequence                 { get; set; }                
    }



    /// <summary>
    /// Has no members. In this file it serves only as the shared base type, so any row class except
    /// FlatAssetTransactionsTotals can be handled as a FlatModel.
    /// </summary>
    public class FlatModel
    {
        /// <summary>
        /// An empty public constructor, which behaves like the default one. Derived classes call it
        /// implicitly.
        /// </summary>
        public FlatModel()
        {  

        }
    }


    /// <summary>
    /// Container for goods-movement rows. The class name spells "goods" with a lowercase g, unlike
    /// its element types, and code must use that exact spelling. Totals is a list here, whereas the
    /// ledger container holds a single totals object.
    /// </summary>
    public class FlatMovementOfgoodsEntries : FlatModel
    {
        public List<FlatMovementOfGoodsStockMovement>       FlatMovementOfGoodsStockMovement { get; set; }
        public List<FlatMovementOfGoodsStockMovementLine>   FlatMovementOfGoodsStockMovementLine { get; set; }
        public List<FlatMovementOfGoodsTotals>              FlatMovementOfGoodsTotals { get; set; }
    }
    /// <summary>
    /// Movement header row. MovementReference is the key that FlatMovementOfGoodsStockMovementLine
    /// rows carry to point at it.
    /// </summary>
    public class FlatMovementOfGoodsStockMovement : FlatModel
    {                   
        public string                                       MovementReference                       { get; set; }
        public DateTime?                                    MovementDate                            { get; set; }
        public DateTime?                                    MovementPostingDate                     { get; set; }
        /// <summary>
        /// The posting time is held as text, separate from the nullable posting date.
        /// </summary>
        public string                                       MovementPostingTime                     { get; set; }
        public DateTime?                                    TaxPointDate                            { get; set; }
        /// <summary>
        /// MovementType carries the same field name as the key of FlatMovementTypeTable, so a
        /// description can be looked up there.
        /// </summary>
        public string                                       MovementType                            { get; set; }
        public string                                       SourceID                                { get; set; }
        public string                                       SystemID                                { get; set; }
        public string                                       DocumentType                            { get; set; }
        public string                                       DocumentNumber                          { get; set; }
        public string                                       DocumentLine                            { get; set; }
    }
    /// <summary>
    /// Line row of a movement, linked to its header by MovementReference. Ship-to and ship-from
    /// details are inlined as two parallel blocks of fields.
    /// </summary>
    public class FlatMovementOfGoodsStockMovementLine : FlatModel
    {                   
        public string                                       MovementReference                       { get; set; }
        public string                                       LineID                                  { get; set; }
        public string                                       LineNumber                              { get; set; }
        public string                                       AccountID                               { get; set; }
        public string                                       TransactionID                           { get; set; }
        public string                                       CustomerID                              { get; set; }
        public string                                       SupplierID                              { get; set; }
        /// <summary>
        /// Ship-to block: delivery, warehouse and location IDs, then an inlined address.
        /// </summary>
        public string                                       ShipToDeliveryID                        { get; set; }
        public DateTime?                                    ShipToDeliveryDate                      { get; set; }
        public string                                       ShipToWarehouseID                       { get; set; }
        public string                                       ShipToLocationID                        { get; set; }
        public string                                       ShipToUCR                               { get; set; }
        public string                                       ShipToStreetName                        { get; set; }
        public string                                       ShipToNumber                            { get; set; }
        public string                                       ShipToAdditionalAddressDetail           { get; set; }
        public string                                       ShipToBuilding                          { get; set; }
        public string                                       ShipToCity                              { get; set; }
        public string                                       ShipToPostalCode                        { get; set; }
        public string                                       ShipToRegion                            { get; set; }
        public string                                       ShipToCountry                           { get; set; }
        public string                                       ShipToAddressType                       { get; set; }
        /// <summary>
        /// Ship-from block, mirroring the ship-to fields one for one.
        /// </summary>
        public string                                       ShipFromDeliveryID                      { get; set; }
        public DateTime?                                    ShipFromDeliveryDate                    { get; set; }
        public string                                       ShipFromWarehouseID                     { get; set; }
        public string                                       ShipFromLocationID                      { get; set; }
        public string                                       ShipFromUCR                             { get; set; }
        public string                                       ShipFromStreetName                      { get; set; }
        public string                                       ShipFromNumber                          { get; set; }
        public string                                       ShipFromAdditionalAddressDetail         { get; set; }
        public string                                       ShipFromBuilding                        { get; set; }
        public string                                       ShipFromCity                            { get; set; }
        public string                                       ShipFromPostalCode                      { get; set; }
        public string                                       ShipFromRegion                          { get; set; }
        public string                                       ShipFromCountry                         { get; set; }
        public string                                       ShipFromAddressType                     { get; set; }
        /// <summary>
        /// ProductCode also appears on FlatProduct and FlatPhysicalStock, so those rows can be
        /// matched on it.
        /// </summary>
        public string                                       ProductCode                             { get; set; }
        public string                                       StockAccountNo                          { get; set; }
        /// <summary>
        /// Quantity and the conversion factor are nullable doubles. Nothing in this class applies
        /// the factor to the quantity.
        /// </summary>
        public double?                                      Quantity                                { get; set; }
        public string                                       UnitOfMeasure                           { get; set; }
        public double?                                      UOMToUOMPhysicalStockConversionFactor   { get; set; }
        /// <summary>
        /// BookValue is text, unlike the numeric quantity fields above it.
        /// </summary>
        public string                                       BookValue                               { get; set; }
        public string                                       MovementSubType                         { get; set; }
        public string                                       MovementComments                        { get; set; }
        /// <summary>
        /// Tax block held entirely as strings, including the percentage and amounts.
        /// </summary>
        public string                                       TaxType                                 { get; set; }
        public string                                       TaxCode                                 { get; set; }
        public string                                       TaxPercentage                           { get; set; }
        public string                                       TaxBase                                 { get; set; }
        public string                                       TaxBaseDescription                      { get; set; }
        public string                                       TaxAmount                               { get; set; }
        public string                                       TaxCurrencyCode                         { get; set; }
        public string                                       TaxCurrencyAmount                       { get; set; }
        public string                                       TaxExchangeRate                         { get; set; }
        public string                                       TaxExemptionReason                      { get; set; }
        public string                                       TaxDeclarationPeriod                    { get; set; }
    }
    /// <summary>
    /// Counts and quantity totals are nullable doubles, so a missing total stays null.
    /// </summary>
    public class FlatMovementOfGoodsTotals : FlatModel
    {                   
        public double?                                      NumberOfMovementLines                   { get; set; }
        public double?                                      TotalQuantityReceived                   { get; set; }
        public double?                                      TotalQuantityIssued                     { get; set; }
    }
    /// <summary>
    /// Lookup row pairing a movement type code with its description.
    /// </summary>
    public class FlatMovementTypeTable : FlatModel
    {                   
        public string                                       MovementType                            { get; set; }
        public string                                       Description                             { get; set; }
    }
    /// <summary>
    /// One row that mixes section-level totals (entry count, total debit and credit) with the
    /// fields of a single payment. The totals fields are therefore repeated on every payment row.
    /// </summary>
    public class FlatPayment : FlatModel
    {
        public string                                        NumberOfEntries                                         { get; set; }
        public double?                                       TotalDebit                                              { get; set; }
        public double?                                       TotalCredit                                             { get; set; }
        /// <summary>
        /// PaymentRefNo is a nullable double, not text.
        /// </summary>
        public double?                                       PaymentRefNo                                            { get; set; }
        public string                                        Period                                                  { get; set; }
        public string                                        PeriodYear                                              { get; set; }
        public string                                        TransactionID                                           { get; set; }
        public DateTime?                                     TransactionDate                                         { get; set; }
        public string                                        PaymentMethod                                           { get; set; }
        public string                                        Description                                             { get; set; }
        public string                                        BatchID                                                 { get; set; }
        public string                                        SystemID                                                { get; set; }
        public string                                        SourceID                                                { get; set; }
        /// <summary>
        /// The settlement fields are strings, apart from SettlementDate.
        /// </summary>
        public string                                        SettlementDiscount                                      { get; set; }
        public string                                        SettlementAmount                                        { get; set; }
        public string                                        SettlementCurrencyCode                                  { get; set; }
        public string                                        SettlementCurrencyAmount                                { get; set; }
        public string                                        SettlementExchangeRate                                  { get; set; }
        public DateTime?                                     SettlementDate                                          { get; set; }
        public string                                        PaymentMechanism                                        { get; set; }
        public string                                        TaxType                                                 { get; set; }
        public string                                        TaxCode                                                 { get; set; }
        public string                                        TaxPercentage                                           { get; set; }
        public string                                        TaxBase                                                 { get; set; }
        public string                                        TaxBaseDescription                                      { get; set; }
        public string                                        TaxAmount                                               { get; set; }
        public string                                        TaxCurrencyCode                                         { get; set; }
        public string                                        TaxCurrencyAmount                                       { get; set; }
        public string                                        TaxExchangeRate                                         { get; set; }
        public string                                        TaxExemptionReason                                      { get; set; }
        public string                                        TaxDeclarationPeriod                                    { get; set; }
        /// <summary>
        /// NetTotal and GrossTotal are text, so summing them needs parsing first.
        /// </summary>
        public string                                        NetTotal                                                { get; set; }
        public string                                        GrossTotal                                              { get; set; }
        /// <summary>
        /// ID is a nullable double. FlatPaymentLine.PaymentID uses the same type, so lines are
        /// matched to payments by exact numeric equality, which holds for whole numbers up to 2^53.
        /// </summary>
        public double?                                       ID                                                      { get; set; }
    }

    /// <summary>
    /// Line row of a payment, linked to FlatPayment through PaymentID.
    /// </summary>
    public class FlatPaymentLine : FlatModel
    {
        public string                                       LineNumber                                              { get; set; }
        public string                                       SourceDocumentID                                        { get; set; }
        public string                                       AccountID                                               { get; set; }
        public string                                       AnalysisType                                            { get; set; }
        public string                                       AnalysisID                                              { get; set; }
        public string                                       AnalysisAmount                                          { get; set; }
        public string                                       AnalysisCurrencyCode                                    { get; set; }
        public string                                       AnalysisCurrencyAmount                                  { get; set; }
        public string                                       AnalysisExchangeRate                                    { get; set; }
        public string                                       CustomerID                                              { get; set; }
        public string                                       SupplierID                                              { get; set; }
        public DateTime?                                    TaxPointDate                                            { get; set; }
        public string                                       Description                                             { get; set; }
        /// <summary>
        /// Direction is given by this indicator together with a single amount, unlike the ledger
        /// line, which has separate debit and credit fields.
        /// </summary>
        public string                                       DebitCreditIndicator                                    { get; set; }
        /// <summary>
        /// The line amount and currency amount are nullable doubles, while the exchange rate next
        /// to them is text.
        /// </summary>
        public double?                                      PaymentLineAmount                                       { get; set; }
        public string                                       PaymentLineCurrencyCode                                 { get; set; }
        public double?                                      PaymentLineCurrencyAmount                               { get; set; }
        public string                                       PaymentLineExchangeRate                                 { get; set; }
        public string                                       TaxType                                                 { get; set; }
        public string                                       TaxCode                                                 { get; set; }
        public string                                       TaxPercentage                                           { get; set; }
        public string                                       TaxBase                                                 { get; set; }
        public string                                       TaxBaseDescription                                      { get; set; }
        /// <summary>
        /// TaxAmount and TaxCurrencyAmount are numeric here, while the other tax fields in this
        /// block remain strings.
        /// </summary>
        public double?                                      TaxAmount                                               { get; set; }
        public string                                       TaxCurrencyCode                                         { get; set; }
        public double?                                      TaxCurrencyAmount                                       { get; set; }
        public string                                       TaxExchangeRate                                         { get; set; }
        public string                                       TaxExemptionReason                                      { get; set; }
        public string                                       TaxDeclarationPeriod                                    { get; set; }
        /// <summary>
        /// Holds the value of the owning FlatPayment.ID.
        /// </summary>
        public double?                                      PaymentID                                               { get; set; }
        public string                                       LineID                                                  { get; set; }
    }
    /// <summary>
    /// Stock row for one product at one warehouse and location, carrying opening and closing
    /// quantity and value.
    /// </summary>
    public class FlatPhysicalStock : FlatModel
    {
        public string                    WarehouseID                                 { get; set; }
        public string                    LocationID                                   { get; set; }
        public string                    ProductCode                                  { get; set; }
        public string                    StockAccountNo                               { get; set; }
        public string                    ProductType                                  { get; set; }
        public string                    ProductStatus                                { get; set; }
        public string                    StockAccountCommodityCode                    { get; set; }
        public string                    OwnerID                                      { get; set; }
        public string                    UOMPhysicalStock                             { get; set; }
        /// <summary>
        /// The conversion factor, price, quantities and values are nullable doubles. No code here
        /// derives value from quantity times price.
        /// </summary>
        public double?                    UOMToUOMBaseConversionFactor                 { get; set; }
        public double?                    UnitPrice                                    { get; set; }
        public double?                    OpeningStockQuantity                         { get; set; }
        public double?                    OpeningStockValue                            { get; set; }
        public double?                    ClosingStockQuantity                         { get; set; }
        public double?                    ClosingStockValue                            { get; set; }
        public string                    StockCharacteristic                          { get; set; }
        public string                    StockCharacteristicValue                     { get; set; }
        /// <summary>
        /// LineID is text.
        /// </summary>
        public string                    LineID                                      { get; set; }
    }
    /// <summary>
    /// Product master row, matched to stock and movement rows on ProductCode.
    /// </summary>
    public class FlatProduct : FlatModel
    {
        public string ProductCode { get; set; }
        /// <summary>
        /// UnitPrice is a string here, whereas FlatPhysicalStock holds it as a nullable double.
        /// </summary>
        public string UnitPrice { get; set; }
        public string GoodsServicesID { get; set; }
        public string ProductGroup { get; set; }
        public string Description { get; set; }
        public string ProductCommodityCode { get; set; }
        public string ProductNumberCode { get; set; }
        public string ValuationMethod { get; set; }
        public string UOMBase { get; set; }
        public string UOMStandard { get; set; }
        /// <summary>
        /// A non-nullable double, so an unset factor reads 0 rather than null. Multiplying by it
        /// then gives 0.
        /// </summary>
        public double UOMToUOMBaseConversionFactor { get; set; }
        public string TaxType { get; set; }
        public string TaxCode { get; set; }


    }
}

/*
 * Declares two assembly-internal enums: a debit or credit side, and criteria for grouping entries.
 */
namespace SAF_T.TIP.Implementations
{
    enum DebitOrCredit { Debit, Credit }
    enum GroupingType
    {
        Dates,
        JournalLineDescription,
        GLAccountPairs,
        SequenceNo,
        RebillId,
        UserField2,
        CustomerOrVatNumer,
        InvoiceNumber
    }
}

/*
 * Holds process-wide queues of values that could not be converted, each entry tagged with the file
 * being read. The date setters in SelectionCriteriaStructure add to InvalidDates when a non-blank
 * value fails to parse under ro-RO, for example "a.xlsx - Valoarea 31/31/2020".
 */
using System.Collections.Concurrent;

namespace SAF_T.Core.Validations
{
    /// <summary>
    /// Values read from the sheets that are not valid for their XML type; the Generator reports them.
    /// </summary>
    public static class InvalidEnumValues
    {
        /// <summary>
        /// Set this before reading a file, because each entry copies its value at the moment it is
        /// queued.
        /// </summary>
        public static string CurrentFileProcessed { get; set; }
        public static ConcurrentQueue<string> InvalidDates { get; } = new ConcurrentQueue<string>();
        public static ConcurrentQueue<string> InvalidAccountTypeValues { get; } = new ConcurrentQueue<string>();
        public static ConcurrentQueue<string> InvalidAddressTypeValues { get; } = new ConcurrentQueue<string>();
        public static ConcurrentQueue<string> InvalidInvoiceDebitCreditIndicatorValues { get; } = new ConcurrentQueue<string>();
        public static ConcurrentQueue<string> InvalidPaymentDebitCreditIndicatorValues { get; } = new ConcurrentQueue<string>();
        public static ConcurrentQueue<string> InvalidTaxAccountingBasis { get; } = new ConcurrentQueue<string>();
        public static ConcurrentQueue<string> InvalidTaxAuthorityTypeValues { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Empties all seven queues so entries from earlier files don't carry over;
        /// CurrentFileProcessed keeps its value.
        /// </summary>
        public static void ClearWrongEnumValuesQueues()
        {
            InvalidDates.Clear();
            InvalidAccountTypeValues.Clear();
            InvalidAddressTypeValues.Clear();
            InvalidInvoiceDebitCreditIndicatorValues.Clear();
            InvalidPaymentDebitCreditIndicatorValues.Clear();
            InvalidTaxAccountingBasis.Clear();
            InvalidTaxAuthorityTypeValues.Clear();
        }
    }
}

namespace SAF_T.TIP.TaxCodes
{
    /// <summary>
    /// Holds the namespace GeneralLedgerEntries imports; the embedded TaxCodes/TaxType.xlsx and
    /// TaxCodes/TaxCode.xlsx that TaxTable reads are named after it.
    /// </summary>
    internal static class TaxCodeResources
    {
    }
}

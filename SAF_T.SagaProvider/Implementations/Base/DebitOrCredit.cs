namespace SAF_T.SagaProvider.Implementations.Base
{
    /// <summary>
    /// The side of a journal line; the member name is also the prefix of the amount columns
    /// (DebitAmount, CreditAmount).
    /// </summary>
    public enum DebitOrCredit
    {
        Debit = 0,
        Credit = 1
    }
}

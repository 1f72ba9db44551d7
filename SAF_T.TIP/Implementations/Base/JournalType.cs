/*
 * Names the journal kinds; GetMatchingJurnalRow treats Iesiri as sales and every other value as
 * purchases.
 */
namespace SAF_T.TIP.Implementations.Base
{
    public enum JournalType
    {
        Amortizare = 0,
        Intrari = 1,
        Iesiri = 2,
        Export = 3,
        Inchidere = 4,
        Salarii = 5,
        TVA_plata = 6,
        Altceva_decat_iesiri = 7
    }
}

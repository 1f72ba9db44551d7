/*
 * Positional record pairing a fiscal code and a country, both held as untyped objects.
 */
#nullable enable

namespace SAF_T.SagaProvider.Implementations
{
    internal record TradingPartner (object CodFiscal, object Tara)
    {
    }
}

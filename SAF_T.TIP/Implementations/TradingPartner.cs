/*
 * Pairs two untyped values in an immutable record compared by value.
 */
using System;

namespace SAF_T.TIP.Implementations
{
    /// <summary>
    /// Typed Object, so equality relies on each value's own Equals.
    /// </summary>
    internal record TradingPartner (Object CodFiscal, Object Tara);
}

/*
 * Extends an element interface with a selector that derives a string secondary key.
 */
using System;

namespace SAF_T.Core.Mapping.Base
{
    public interface IBaseElementWithSecondaryKey<T> : IBaseElement<T>
    {
        Func<T, string> SecondaryKeySelector { get; }
    }
}

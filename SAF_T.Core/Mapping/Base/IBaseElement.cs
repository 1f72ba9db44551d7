/*
 * Lets a row match another by key and expose its key.
 */
using System;

namespace SAF_T.Core.Mapping.Base
{
    public interface IBaseElement<T>
    {
        bool HasSameKey(T element);

        Func<T, string> KeySelector { get; }
    }
}

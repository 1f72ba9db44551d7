/*
 * Declares a header writer that adds nothing to what BaseWriter<FlatHeader> already provides.
 */
using SAF_T.FlatModels;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;

namespace SAF_T.TIP.Implementations
{
    public class Header: BaseWriter<FlatHeader>, ITipWriter
    {

    }
}

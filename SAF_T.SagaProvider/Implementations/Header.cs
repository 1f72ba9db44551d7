/*
 * Header writer with no members of its own; all of its behavior comes from BaseWriter over
 * FlatHeader.
 */
using SAF_T.FlatModels;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;

namespace SAF_T.SagaProvider.Implementations
{
    public class Header : BaseWriter<FlatHeader>, IWriter
    {
    }
}

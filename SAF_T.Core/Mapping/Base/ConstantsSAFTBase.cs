namespace SAF_T.Core.Mapping.Base
{
    public static class ConstantsSAFTBase
    {
    }
}

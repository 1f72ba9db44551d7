// Other parts import this namespace with a using line; it needs one type to exist.
namespace SAF_T.DataModel.Settings
{
    public static class NamespaceMarker { }
}

// Namespaces that other files import with a using line; each needs one type to exist.
namespace SAF_T.Core.Helpers
{
    public static class NamespaceMarker { }
}

namespace SAF_T.Core.Attributes
{
    public static class NamespaceMarker { }
}

namespace SAF_T.Core.Mapping.Attributes
{
    public static class NamespaceMarker { }
}

namespace SAF_T.Core.ImportModels
{
    public static class NamespaceMarker { }
}

// Stand-in for Syncfusion.XlsIO over NPOI: the Syncfusion.Compression namespace.

namespace Syncfusion.Compression
{
    /// <summary>
    /// The project only imports Syncfusion.Compression with a using directive and calls nothing in
    /// it; a namespace must hold at least one type to exist, so this empty class keeps those
    /// directives compiling.
    /// </summary>
    public static class CompressionNamespace
    {
    }
}

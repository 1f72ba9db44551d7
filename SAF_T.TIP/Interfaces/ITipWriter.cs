namespace SAF_T.TIP.Interfaces
{
    /// <summary>
    /// Marks a writer that TipImporter finds by reflection and runs.
    /// </summary>
    public interface ITipWriter
    {
    }
}

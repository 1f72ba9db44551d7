namespace SAF_T.SagaProvider.Interfaces
{
    /// <summary>
    /// Marks a writer that SagaImporter runs.
    /// </summary>
    public interface IWriter
    {
    }
}

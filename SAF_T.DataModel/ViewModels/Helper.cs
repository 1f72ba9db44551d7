namespace SAF_T.DataModel.ViewModels
{
    /// <summary>
    /// A helper class (named apart from SAF_T.Core.Helper, which the parts that import both namespaces call)
    /// </summary>
    public class ViewModelsHelper
    {
        /// <summary>
        /// List of import files.
        /// </summary>
        public static System.Collections.Generic.List<string> ListOfImportFiles = new System.Collections.Generic.List<string> { "PaymentLine"};
    }
}

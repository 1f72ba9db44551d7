namespace SAF_T.DataModel.ViewModels
{
    /// <summary>
    /// A helper class
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// List of import files.
        /// </summary>
        public static System.Collections.Generic.List<string> ListOfImportFiles = new System.Collections.Generic.List<string> { "PaymentLine"};
    }
}

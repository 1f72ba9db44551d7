/// <summary>
/// All used enums
/// </summary>
namespace SAF_T.DataModel.ViewModels
{
    /// <summary>
    /// Defines the type of an error
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// Information is 0, so a new ErrorModel defaults to it.
        /// </summary>
        Information,
        Validation,
        Error,
        Success,
        Consistency,
        Warning,
        /// <summary>
        /// Other names that callers use for the kinds above.
        /// </summary>
        Info = Information,
        INFO = Information,
        warning = Warning,
        ExportError = Error
    }
}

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
        Consistency
    }
}

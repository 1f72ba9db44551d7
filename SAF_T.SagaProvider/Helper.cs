using System.Collections.Generic;

namespace SAF_T.SagaProvider
{
    /// <summary>
    /// Rules shared by the Saga writers. It sits in SAF_T.SagaProvider so that the writers'
    /// Helper binds here before SAF_T.Core.Helper; the rules common to both providers are the TIP
    /// Helper's.
    /// </summary>
    public static class Helper
    {
        public static bool ShouldSkipNode(string nodeName, string headerComment, string customerID = "")
        {
            return Core.Helper.ShouldSkipNode(nodeName, headerComment, customerID);
        }

        public static string CheckMandatoryFileExists(string directory, List<string> fileNames, string excelType, object caller)
        {
            return TIP.Helper.CheckMandatoryFileExists(directory, fileNames, excelType, caller);
        }

        public static string EncodeCompanyID(string companyID, string country)
        {
            return TIP.Helper.EncodeCompanyID(companyID, country);
        }

        /// <summary>
        /// Account IDs without spaces, so the same account written "5121 .01" and "5121.01" gives one
        /// ID. Null stays null, and encoding twice gives the same result.
        /// </summary>
        public static string EncodeAccountID(string accountID)
        {
            return accountID?.Replace(" ", string.Empty);
        }
    }
}

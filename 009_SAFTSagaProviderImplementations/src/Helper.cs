using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SAF_T.SagaProvider
{
    /// <summary>
    /// Rules shared by the Saga writers. It sits in SAF_T.SagaProvider so that the writers'
    /// Helper binds here before SAF_T.Core.Helper.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Country codes of the EU member states; Greece appears both as EL (its VAT prefix) and GR.
        /// </summary>
        public static readonly List<string> CountryCodesInEU = new List<string>
        {
            "AT", "BE", "BG", "CY", "CZ", "DE", "DK", "EE", "EL", "GR", "ES", "FI", "FR", "HR",
            "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK"
        };

        /// <summary>
        /// Hands on to SAF_T.Core.Helper.ShouldSkipNode.
        /// </summary>
        public static bool ShouldSkipNode(string nodeName, string headerComment, string customerID = "")
        {
            return Core.Helper.ShouldSkipNode(nodeName, headerComment, customerID);
        }

        /// <summary>
        /// Returns null when every export is in the directory; otherwise a message that names each
        /// missing file and the section that will not be generated.
        /// </summary>
        public static string CheckMandatoryFileExists(string directory, List<string> fileNames, string excelType, object caller)
        {
            var missingFiles = fileNames.Select(fileName => fileName + excelType)
                                        .Where(fileName => !File.Exists(Path.Combine(directory ?? string.Empty, fileName)))
                                        .ToList();
            if (missingFiles.Count == 0)
            {
                return null;
            }

            return $"{caller?.GetType().Name}: Lipsesc fisierele exportate din Saga: {string.Join(", ", missingFiles)} (directorul {directory}). Sectiunea nu va fi generata!";
        }

        /// <summary>
        /// Partner IDs as the D406 file carries them: a Romanian partner keeps its fiscal code
        /// without the RO prefix, an EU partner gets its country prefix (123 from DE becomes DE123),
        /// and a partner from outside the EU gets 00 before its code. Spaces are dropped, an empty
        /// country counts as RO, and an empty ID is returned as it is.
        /// </summary>
        public static string EncodeCompanyID(string companyID, string country)
        {
            if (string.IsNullOrWhiteSpace(companyID))
            {
                return companyID;
            }

            string id = companyID.Replace(" ", string.Empty);
            string countryCode = string.IsNullOrWhiteSpace(country) ? "RO" : country.Trim().ToUpper();

            if (countryCode == "RO")
            {
                return id.StartsWith("RO", System.StringComparison.OrdinalIgnoreCase) ? id.Substring(2) : id;
            }

            if (CountryCodesInEU.Contains(countryCode))
            {
                return id.StartsWith(countryCode, System.StringComparison.OrdinalIgnoreCase) ? id : countryCode + id;
            }

            return id.StartsWith("00") ? id : "00" + id;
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

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SAF_T.TIP
{
    /// <summary>
    /// Rules shared by the TIP writers: input files, account and partner codes, countries.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// TIP ledger accounts named by the writers, with the Romanian account each stands for.
        /// </summary>
        private static readonly Dictionary<string, string> _romanianAccounts = new Dictionary<string, string>
        {
            { "010100001000", "5121" }, // bank account of the payment journals
            { "130007001010", "4111" }, // customer account
            { "130007001040", "4111" }, // customer factoring
            { "311001001000", "4111" }, // customer invoices and notes
            { "130004999030", "4111" }, // mines and site divisional receivables
            { "130004999040", "4111" }, // intersegment receivable
            { "130004999060", "4111" }, // intersegment receivable
            { "411", "4111" }
        };

        /// <summary>
        /// Romanian accounts whose type differs from the default of their class (1 and 7 Pasiv;
        /// 2, 3, 5 and 6 Activ; the others Bifunctional). The longest matching prefix wins.
        /// </summary>
        private static readonly Dictionary<string, string> _accountTypes =
            new[] { "107", "117", "121", "308", "348", "368", "378", "388", "428", "438", "441", "4428",
                    "448", "451", "453", "456", "458", "473", "481", "482", "581" }
                .Select(a => (a, "Bifunctional"))
            .Concat(new[] { "109", "129", "149", "169", "409", "411", "413", "418", "425", "4424", "4426",
                            "445", "461", "463", "471", "709" }
                .Select(a => (a, "Activ")))
            .Concat(new[] { "28", "29", "39", "401", "403", "404", "405", "408", "419", "421", "423", "424",
                            "426", "427", "431", "436", "437", "4423", "4427", "444", "446", "447", "455",
                            "457", "462", "466", "467", "472", "475", "49", "519", "59", "609" }
                .Select(a => (a, "Pasiv")))
            .ToDictionary(t => t.Item1, t => t.Item2);

        private static readonly Lazy<Dictionary<string, string>> _countryCodes = new Lazy<Dictionary<string, string>>(() =>
        {
            Dictionary<string, string> codes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo region = new RegionInfo(culture.Name);
                codes.TryAdd(region.EnglishName, region.TwoLetterISORegionName);
                codes.TryAdd(region.NativeName, region.TwoLetterISORegionName);
            }
            return codes;
        });

        public static readonly List<string> CountryCodesInEU = new List<string>
        {
            "AT", "BE", "BG", "CY", "CZ", "DE", "DK", "EE", "EL", "GR", "ES", "FI", "FR", "HR",
            "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK"
        };

        public static bool ShouldSkipNode(string nodeName, string headerComment, string customerID = "")
        {
            return SAF_T.Core.Helper.ShouldSkipNode(nodeName, headerComment, customerID);
        }

        /// <summary>
        /// Null when every file named (name plus excelType) is in the folder; otherwise a message
        /// naming the missing ones.
        /// </summary>
        public static string CheckMandatoryFileExists(string directory, List<string> fileNames, string excelType, object caller)
        {
            List<string> missingFiles = fileNames.Select(name => name + excelType)
                                                 .Where(file => !File.Exists(Path.Combine(directory ?? string.Empty, file)))
                                                 .ToList();
            if (missingFiles.Count == 0)
            {
                return null;
            }

            return $"{caller?.GetType().Name}: Lipsesc fisierele obligatorii {string.Join(", ", missingFiles)} din directorul {directory}!";
        }

        /// <summary>
        /// The rows that pass the filter, in a table with the source's columns; an empty table,
        /// where CopyToDataTable would throw, when none pass.
        /// </summary>
        public static DataTable Filter(DataTable table, Func<DataRow, bool> filter)
        {
            DataTable result = table.Clone();
            foreach (DataRow row in table.AsEnumerable().Where(filter))
            {
                result.ImportRow(row);
            }
            return result;
        }

        /// <summary>
        /// A TIP ledger account gives its Romanian account, or an empty string when it is not
        /// known. An account already in Romanian form (3 or 4 digits, with an optional analytic
        /// part after a dot) is kept, except 411, which gives 4111.
        /// </summary>
        public static string ConvertAccountToRomanianAccountType(string account)
        {
            string value = account?.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            if (_romanianAccounts.TryGetValue(value, out string romanianAccount))
            {
                return romanianAccount;
            }

            string synthetic = value.Split('.')[0];
            bool isRomanian = synthetic.Length >= 3 && synthetic.Length <= 4 && synthetic[0] != '0' && synthetic.All(c => c >= '0' && c <= '9');
            return isRomanian ? value : string.Empty;
        }

        /// <summary>
        /// Activ, Pasiv or Bifunctional for a Romanian account, by the leading digits of the
        /// synthetic account.
        /// </summary>
        public static string GetAccountType(string romanianAccount)
        {
            string synthetic = new string((romanianAccount ?? string.Empty).TakeWhile(c => c >= '0' && c <= '9').ToArray());
            for (int length = Math.Min(4, synthetic.Length); length >= 2; length--)
            {
                if (_accountTypes.TryGetValue(synthetic.Substring(0, length), out string accountType))
                {
                    return accountType;
                }
            }

            switch (synthetic.FirstOrDefault())
            {
                case '1':
                case '7':
                    return "Pasiv";
                case '2':
                case '3':
                case '5':
                case '6':
                    return "Activ";
                default:
                    return "Bifunctional";
            }
        }

        public static bool IsCustomersGLAccount(string account)
        {
            return ConvertAccountToRomanianAccountType(account).StartsWith("411");
        }

        /// <summary>
        /// A country name (English or native) gives its two-letter code; a two-letter code is
        /// upper-cased; anything else comes back as it was.
        /// </summary>
        public static string ConvertLongCountryToShortCountry(string country)
        {
            string value = country?.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return country;
            }

            if (value.Length == 2)
            {
                return value.ToUpper();
            }

            return _countryCodes.Value.TryGetValue(value, out string code) ? code : country;
        }

        /// <summary>
        /// The partner ID of the declaration: a Romanian code without its RO prefix, otherwise
        /// "01" (EU) or "02" (outside the EU) followed by the country and the code. A country that
        /// is empty or not made of letters counts as Romania.
        /// </summary>
        public static string EncodeCompanyID(string companyID, string country)
        {
            if (string.IsNullOrWhiteSpace(companyID))
            {
                return companyID;
            }

            string id = companyID.Replace(" ", string.Empty).ToUpper();
            string countryCode = country?.Trim().ToUpper();
            if (string.IsNullOrEmpty(countryCode) || countryCode == "RO" || !countryCode.All(char.IsLetter))
            {
                return id.StartsWith("RO") ? id.Substring(2) : id;
            }

            if (id.StartsWith(countryCode))
            {
                id = id.Substring(countryCode.Length);
            }

            return (CountryCodesInEU.Contains(countryCode) ? "01" : "02") + countryCode + id;
        }

        /// <summary>
        /// Drops the dot between synthetic and analytic part, so "5121.010100001000" and the
        /// journal lines' "5121010100001000" name one account. Null stays null.
        /// </summary>
        public static string EncodeAccountID(string accountID)
        {
            return accountID?.Replace(".", string.Empty).Trim();
        }

        /// <summary>
        /// Upper-case hex SHA-256 of the text, cut to maxLength characters.
        /// </summary>
        public static string ComputeHash(string value, int maxLength)
        {
            string hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value ?? string.Empty)));
            return hash.Length > maxLength ? hash.Substring(0, maxLength) : hash;
        }

        /// <summary>
        /// Romanian CUI/CIF check: 2 to 10 digits, optionally after "RO"; the last digit is the
        /// check digit over the key 753217532 (sum * 10 mod 11, where 10 gives 0).
        /// </summary>
        public static bool IsValidCompanyCode(string companyCode)
        {
            string code = companyCode?.Trim().ToUpper() ?? string.Empty;
            if (code.StartsWith("RO"))
            {
                code = code.Substring(2);
            }

            if (code.Length < 2 || code.Length > 10 || !code.All(c => c >= '0' && c <= '9'))
            {
                return false;
            }

            const string key = "753217532";
            string digits = code.Substring(0, code.Length - 1).PadLeft(9, '0');
            int sum = 0;
            for (int i = 0; i < 9; i++)
            {
                sum += (digits[i] - '0') * (key[i] - '0');
            }

            int checkDigit = sum * 10 % 11;
            return (checkDigit == 10 ? 0 : checkDigit) == code[code.Length - 1] - '0';
        }
    }
}

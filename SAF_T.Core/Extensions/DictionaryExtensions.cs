using System.Collections.Generic;

namespace SAF_T.Core.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// A copy of the mappings with one more column mapping (it replaces one of the same column).
        /// </summary>
        public static Dictionary<string, string> Concat(this Dictionary<string, string> mappings, KeyValuePair<string, string> mapping)
        {
            var result = new Dictionary<string, string>(mappings);
            result[mapping.Key] = mapping.Value;
            return result;
        }
    }
}

/*
 * Keeps settings keyed by ConfigKeys in memory and mirrors them to config.ini in the working
 * directory. The constructor loads the file once, creating it if absent; SetConfigurationKey
 * changes the in-memory dictionary and then rewrites the whole file through SaveConfigurationKeys.
 * Each line is read as an enum name, then "====", then the value. IsAuthorisationRequired reads
 * the HeartBeat value, decrypts it with CryptoHelper and treats it as a timestamp. Authorisation
 * is not required only while that moment is still in the future.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SAF_T.Common
{
    public enum ConfigKeys
    {
        EntireViewModel,
        HeartBeat,
        PerformanceRowsThreshold,
        ExpiryDate
    }

    public class Configuration
    {
        private Dictionary<ConfigKeys, string> _keys;
        /// <summary>
        /// The load path is fixed when the type is first used, while the writers call
        /// Directory.GetCurrentDirectory at each write.
        /// </summary>
        private static string _configFilePath = Path.Combine(Directory.GetCurrentDirectory(), "config.ini");
        public Configuration()
        {
            _keys = UploadConfigKeys();
        }

        private void SaveConfigurationFile(Dictionary<ConfigKeys, string> Keys)
        {
            using (StreamWriter writer = new StreamWriter(Path.Combine(Directory.GetCurrentDirectory(), "config.ini"), false))
            {
                foreach (var a in Keys)
                {
                    writer.WriteLine(a.Key + "=" + a.Value);
                }

                writer.Close();
            }
        }

        /// <summary>
        /// Each call rereads the file, and the resulting dictionary replaces nothing until the
        /// constructor assigns it to _keys.
        /// </summary>
        private Dictionary<ConfigKeys, string> UploadConfigKeys()
        {
            var keys = new Dictionary<ConfigKeys, string>();
            if (File.Exists(_configFilePath))
            {
                using (var sr = new StreamReader(_configFilePath))
                {
                    var readText = sr.ReadToEnd();
                    if (readText.Length > 0)
                    {
                        var allKeysAndValues = readText.Split('\n');
                        foreach (var key in allKeysAndValues)
                        {
                            // Strips carriage returns so files with CRLF line endings parse the
                            // same as LF files, and blank lines are then skipped.
                            var _key = key.Replace("\r", "");
                            if (_key.Length > 0)
                            {
                                // For "HeartBeat====abc" this split gives ["HeartBeat", "", "",
                                // "", "abc"]; only element 0, the name, is used.
                                var parseKey = _key.Split('=');
                                // A name that does not parse leaves thisKey at
                                // default(ConfigKeys), which is EntireViewModel.
                                Enum.TryParse(parseKey[0], out ConfigKeys thisKey);
                                var actualKey =
                                    new KeyValuePair<ConfigKeys, string>(thisKey, _key.Split("====")[1]);
                                keys.Add(actualKey.Key, actualKey.Value);
                            }
                        }
                    }

                    sr.Close();
                }

                return keys;
            }
            else // create the file and save all the configs there
            {
                if (!Directory.Exists(Path.GetDirectoryName(_configFilePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_configFilePath));
                }

                // With no file present this writes an empty dictionary, so an empty config.ini
                // exists afterwards.
                SaveConfigurationFile(keys);
                return keys;
            }
        }

        /// <summary>
        /// Adds or overwrites the key, then persists every key at once, so each call costs a full
        /// file rewrite.
        /// </summary>
        public void SetConfigurationKey(ConfigKeys KeyToSet, string NewValue)
        {
            if (!this._keys.ContainsKey(KeyToSet))
            {
                this._keys.Add(KeyToSet, NewValue);
            }
            else
            {
                this._keys[KeyToSet] = NewValue;
            }

            SaveConfigurationKeys(this._keys);
        }

        public string GetConfigurationKey(ConfigKeys KeyToGet)
        {
            // A missing key yields an empty string, never null. IsAuthorisationRequired treats
            // that as needing authorisation.
            if (!this._keys.ContainsKey(KeyToGet))
            {
                return string.Empty;
            }

            return this._keys[KeyToGet];
        }

        public void SaveConfigurationKeys(Dictionary<ConfigKeys, string> Keys)
        {
            using (StreamWriter writer = new StreamWriter(Path.Combine(Directory.GetCurrentDirectory(), "config.ini"), false))
            {
                foreach (var a in Keys)
                {
                    writer.WriteLine(a.Key + "====" + a.Value);
                }

                writer.Close();
            }
        }

        public bool IsAuthorisationRequired()
        {
            var dateFromDecryptedString = this.GetConfigurationKey(ConfigKeys.HeartBeat);
            if (dateFromDecryptedString == null || dateFromDecryptedString == string.Empty)
            {
                return true;
            }

            // Expects the decrypted text in the yyyy-MM-dd-HH-mm-ss form written by HttpHelper.
            // Splitting it gives six parts: year, month, day, hour, minute and second.
            var dateString = Helpers.CryptoHelper.DecryptData(dateFromDecryptedString).Split("-");
            var date = new DateTime(Convert.ToInt32(dateString[0]),
                Convert.ToInt32(dateString[1]), Convert.ToInt32(dateString[2]),
                Convert.ToInt32(dateString[3]), Convert.ToInt32(dateString[4]),
                Convert.ToInt32(dateString[5]));
            // Compared with local time, matching the DateTime.Now used when the value was written.
            if (date > DateTime.Now)
            {
                return false;
            }

            return true;
        }
    }
}

using SAF_T.DataModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace SAF_T.Infrastructure
{
    /// <summary>
    /// Checks a generated file against the D406 schema that ships with this assembly, in
    /// Schema/D406.xsd next to it.
    /// </summary>
    public static class Validator
    {
        public const string SCHEMA_VERSION = "v1";

        private const string SchemaFile = "Schema/D406.xsd";

        /// <summary>
        /// Returns one message per schema error, with its line and position. A file that cannot
        /// be read is recorded on HeaderInfo instead, with the errors found up to that point
        /// returned.
        /// </summary>
        public static IEnumerable<string> Validate(XMLHeaderVM HeaderInfo, string xmlPath, Func<string, int, int> UpdateProgress)
        {
            var errors = new List<string>();
            UpdateProgress("Fisierul XML se valideaza...", Generator.generationProgressFullPercent);
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;
                settings.Schemas.Add(null, Path.Combine(Path.GetDirectoryName(typeof(Validator).Assembly.Location), SchemaFile));
                settings.ValidationEventHandler += (sender, e) =>
                    errors.Add($"Linia {e.Exception?.LineNumber}, pozitia {e.Exception?.LinePosition}: {e.Message}");

                using (XmlReader reader = XmlReader.Create(xmlPath, settings))
                {
                    while (reader.Read())
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                HeaderInfo.AddErrorMessage(ex, typeof(Validator));
            }

            UpdateProgress("Validarea fisierului XML s-a incheiat!", 100);
            return errors;
        }
    }
}

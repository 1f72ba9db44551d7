using System.Collections.Generic;
using System.Xml.Serialization;

namespace SAF_T.Core.Mapping.Base
{
    public class BaseStructure
    {
        /// <summary>
        /// Key of the parent row that this row belongs to; not serialized.
        /// </summary>
        [XmlIgnore]
        public string ParentID { get; set; }

        public static Dictionary<string, string> Mappings => new Dictionary<string, string>();
    }
}

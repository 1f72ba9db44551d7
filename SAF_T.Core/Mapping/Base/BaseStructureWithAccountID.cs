/*
 * Adds an account ID that XML serialization leaves out of the output.
 */
using System.Xml.Serialization;

namespace SAF_T.Core.Mapping.Base
{
    public class BaseStructureWithAccountID : BaseStructure
    {
        [XmlIgnore]
        public string AccountID { get; set; }
    }
}

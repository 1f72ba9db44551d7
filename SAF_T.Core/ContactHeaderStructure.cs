namespace SAF_T.Core
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class ContactHeaderStructure : ContactInformationStructure
    {
    }
}

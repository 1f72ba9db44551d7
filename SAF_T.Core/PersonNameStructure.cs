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
    public class PersonNameStructure
    {
        private string titleField;

        private string firstNameField;

        private string initialsField;

        private string lastNamePrefixField;

        private string lastNameField;

        private string birthNameField;

        private string salutationField;

        private string[] otherTitlesField;

        /// <remarks/>
        public string Title
        {
            get
            {
                return this.titleField;
            }
            set
            {
                this.titleField = value;
            }
        }

        /// <remarks/>
        public string FirstName
        {
            get
            {
                return this.firstNameField;
            }
            set
            {
                this.firstNameField = value;
            }
        }

        /// <remarks/>
        public string Initials
        {
            get
            {
                return this.initialsField;
            }
            set
            {
                this.initialsField = value;
            }
        }

        /// <remarks/>
        public string LastNamePrefix
        {
            get
            {
                return this.lastNamePrefixField;
            }
            set
            {
                this.lastNamePrefixField = value;
            }
        }

        /// <remarks/>
        public string LastName
        {
            get
            {
                return this.lastNameField;
            }
            set
            {
                this.lastNameField = value;
            }
        }

        /// <remarks/>
        public string BirthName
        {
            get
            {
                return this.birthNameField;
            }
            set
            {
                this.birthNameField = value;
            }
        }

        /// <remarks/>
        public string Salutation
        {
            get
            {
                return this.salutationField;
            }
            set
            {
                this.salutationField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OtherTitles")]
        public string[] OtherTitles
        {
            get
            {
                return this.otherTitlesField;
            }
            set
            {
                this.otherTitlesField = value;
            }
        }

        public bool HasData()
        {
            return !string.IsNullOrEmpty(this.Title)
                || !string.IsNullOrEmpty(this.FirstName)
                || !string.IsNullOrEmpty(this.Initials)
                || !string.IsNullOrEmpty(this.LastNamePrefix)
                || !string.IsNullOrEmpty(this.LastName)
                || !string.IsNullOrEmpty(this.BirthName)
                || !string.IsNullOrEmpty(this.Salutation)
                || (this.OtherTitles != null && this.OtherTitles.Length > 0)
                ;
        }
    }
}

using System.Collections.Generic;

namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ContactHeaderStructure))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public partial class ContactInformationStructure: SAF_T.Core.Mapping.Base.BaseStructureWithAccountID
    {

        private PersonNameStructure contactPersonField;

        private string telephoneField;

        private string faxField;

        private string emailField;

        private string websiteField;

        public PersonNameStructure ContactPerson
        {
            get
            {
                return this.contactPersonField;
            }
            set
            {
                this.contactPersonField = value;
            }
        }

        public string Telephone
        {
            get
            {
                return this.telephoneField;
            }
            set
            {
                this.telephoneField = value;
            }
        }

        public string Fax
        {
            get
            {
                return this.faxField;
            }
            set
            {
                this.faxField = value;
            }
        }

        public string Email
        {
            get
            {
                return this.emailField;
            }
            set
            {
                this.emailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string Website
        {
            get
            {
                return this.websiteField;
            }
            set
            {
                this.websiteField = value;
            }
        }

        public static Dictionary<string, string> Mappings =>
            new Dictionary<string, string>
            {
                { nameof(PersonNameStructure.Title), $"{nameof(ContactPerson)}.{nameof(PersonNameStructure.Title)}" },
                { nameof(PersonNameStructure.FirstName), $"{nameof(ContactPerson)}.{nameof(PersonNameStructure.FirstName)}" },
                { nameof(PersonNameStructure.Initials), $"{nameof(ContactPerson)}.{nameof(PersonNameStructure.Initials)}" },
                { nameof(PersonNameStructure.LastNamePrefix), $"{nameof(ContactPerson)}.{nameof(PersonNameStructure.LastNamePrefix)}" },
                { nameof(PersonNameStructure.LastName), $"{nameof(ContactPerson)}.{nameof(PersonNameStructure.LastName)}" },
                { nameof(PersonNameStructure.BirthName), $"{nameof(ContactPerson)}.{nameof(PersonNameStructure.BirthName)}" },
                { nameof(PersonNameStructure.Salutation), $"{nameof(ContactPerson)}.{nameof(PersonNameStructure.Salutation)}" },

                { nameof(Telephone), nameof(Telephone) },
                { nameof(Fax), nameof(Fax) },
                { nameof(Email), nameof(Email) },
                { nameof(Website), nameof(Website) }
            };

        public bool HasData() =>
            ContactPerson?.HasData() == true
            || !string.IsNullOrEmpty(Telephone)
            || !string.IsNullOrEmpty(Fax)
            || !string.IsNullOrEmpty(Email)
            || !string.IsNullOrEmpty(Website);
    }

   
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SAF_T.Core.Mapping.Base;
using SAF_T.Core.Validations;


namespace SAF_T.Core
{

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IsNullable = false)]
    public partial class AuditFile
    {

        private AuditFileHeader headerField;

        private AuditFileMasterFiles masterFilesField;

        private AuditFileGeneralLedgerEntries generalLedgerEntriesField;

        private AuditFileSourceDocuments sourceDocumentsField;

        /// <remarks/>
        public AuditFileHeader Header
        {
            get
            {
                return this.headerField;
            }
            set
            {
                this.headerField = value;
            }
        }

        /// <remarks/>
        public AuditFileMasterFiles MasterFiles
        {
            get
            {
                return this.masterFilesField;
            }
            set
            {
                this.masterFilesField = value;
            }
        }

        /// <remarks/>
        public AuditFileGeneralLedgerEntries GeneralLedgerEntries
        {
            get
            {
                return this.generalLedgerEntriesField;
            }
            set
            {
                this.generalLedgerEntriesField = value;
            }
        }

        /// <remarks/>
        public AuditFileSourceDocuments SourceDocuments
        {
            get
            {
                return this.sourceDocumentsField;
            }
            set
            {
                this.sourceDocumentsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public partial class AuditFileHeader : HeaderStructure
    {
        private AuditFileHeaderTaxAccountingBasis taxAccountingBasisField;

        private string taxEntityField;

        public static Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {nameof(TaxAccountingBasis), nameof(TaxAccountingBasisProxy)}
                };
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string TaxAccountingBasisProxy {
            set
            {
                if (Enum.TryParse(value, out AuditFileHeaderTaxAccountingBasis taxAccountingBasis) && Enum.IsDefined(typeof(AuditFileHeaderTaxAccountingBasis), taxAccountingBasis))
                {
                    TaxAccountingBasis = taxAccountingBasis;
                    TaxAccountingBasisSpecified = true;
                }
                else if (!string.IsNullOrEmpty(value))
                {
                    InvalidEnumValues.InvalidTaxAccountingBasis.Enqueue(InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool TaxAccountingBasisSpecified { get; set; }

        /// <remarks/>
        public AuditFileHeaderTaxAccountingBasis TaxAccountingBasis
        {
            get
            {
                return this.taxAccountingBasisField;
            }
            set
            {
                this.taxAccountingBasisField = value;
            }
        }

        /// <remarks/>
        public string TaxEntity
        {
            get
            {
                return this.taxEntityField;
            }
            set
            {
                this.taxEntityField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public partial class HeaderStructure
    {
        private string auditFileVersionField;

        private string auditFileCountryField;

        private string auditFileRegionField;

        private System.DateTime auditFileDateCreatedField;

        private string softwareCompanyNameField;

        private string softwareIDField;

        private string softwareVersionField;

        private CompanyHeaderStructure companyField;

        private string defaultCurrencyCodeField;

        private SelectionCriteriaStructure selectionCriteriaField;

        private string headerCommentField;

        private string segmentIndexField;
        private string totalSegmentsInsequenceField;

        /// <remarks/>
        public string AuditFileVersion
        {
            get
            {
                return this.auditFileVersionField;
            }
            set
            {
                this.auditFileVersionField = value;
            }
        }

        /// <remarks/>
        public string AuditFileCountry
        {
            get
            {
                return this.auditFileCountryField;
            }
            set
            {
                this.auditFileCountryField = value;
            }
        }

        /// <remarks/>
        public string AuditFileRegion
        {
            get
            {
                return this.auditFileRegionField;
            }
            set
            {
                this.auditFileRegionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime AuditFileDateCreated
        {
            get
            {
                return this.auditFileDateCreatedField;
            }
            set
            {
                this.auditFileDateCreatedField = value;
            }
        }

        /// <remarks/>
        public string SoftwareCompanyName
        {
            get
            {
                return this.softwareCompanyNameField;
            }
            set
            {
                this.softwareCompanyNameField = value;
            }
        }

        /// <remarks/>
        public string SoftwareID
        {
            get
            {
                return this.softwareIDField;
            }
            set
            {
                this.softwareIDField = value;
            }
        }

        /// <remarks/>
        public string SoftwareVersion
        {
            get
            {
                return this.softwareVersionField;
            }
            set
            {
                this.softwareVersionField = value;
            }
        }

        /// <remarks/>
        public CompanyHeaderStructure Company
        {
            get
            {
                return this.companyField;
            }
            set
            {
                this.companyField = value;
            }
        }

        /// <remarks/>
        public string DefaultCurrencyCode
        {
            get
            {
                return this.defaultCurrencyCodeField;
            }
            set
            {
                this.defaultCurrencyCodeField = value;
            }
        }

        /// <remarks/>
        public SelectionCriteriaStructure SelectionCriteria
        {
            get
            {
                return this.selectionCriteriaField;
            }
            set
            {
                this.selectionCriteriaField = value;
            }
        }

        /// <remarks/>
        public string HeaderComment
        {
            get
            {
                return this.headerCommentField;
            }
            set
            {
                this.headerCommentField = value;
            }
        }

        /// <remarks/>
        public string SegmentIndex
        {
            get
            {
                return this.segmentIndexField;
            }
            set
            {
                this.segmentIndexField = value;
            }
        }
        /// <remarks/>
        public string TotalSegmentsInsequence
        {
            get
            {
                return this.totalSegmentsInsequenceField;
            }
            set
            {
                this.totalSegmentsInsequenceField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class CompanyHeaderStructure : CompanyStructure, IBaseElement<CompanyHeaderStructure>
    {
        public static Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {nameof(RegistrationNumber), nameof(RegistrationNumber)},
                    {nameof(Name), nameof(Name)}
                };
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string LineID { get; set; }

        public void CompleteHeader(List<AddressStructure> addresses, List<ContactInformationStructure> contacts, List<TaxIDStructure> taxRegistrations, List<BankAccountStructure> bankAccounts)
        {
            Address = addresses.Where(a => a.HasData()).ToArray();
            Contact = contacts.Where(c => c.HasData()).ToArray();
            TaxRegistration = taxRegistrations.Where(tr => tr.HasData()).ToArray();
            BankAccount = bankAccounts.Where(b => b.HasData()).ToArray();
        }

        public bool HasSameKey(CompanyHeaderStructure element)
        {
            return LineID == element.LineID && LineID != null;
        }

        public Func<CompanyHeaderStructure, string> KeySelector => element => element.LineID;
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CompanyHeaderStructure))]
    public partial class CompanyStructure
    {

        private string registrationNumberField;

        private string nameField;

        private AddressStructure[] addressField;

        private ContactInformationStructure[] contactField;

        private TaxIDStructure[] taxRegistrationField;

        private BankAccountStructure[] bankAccountField;

        /// <remarks/>
        public string RegistrationNumber
        {
            get
            {
                return this.registrationNumberField;
            }
            set
            {
                this.registrationNumberField = value;
            }
        }

        /// <remarks/>
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Address")]
        public AddressStructure[] Address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Contact")]
        public ContactInformationStructure[] Contact
        {
            get
            {
                return this.contactField;
            }
            set
            {
                this.contactField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TaxRegistration")]
        public TaxIDStructure[] TaxRegistration
        {
            get
            {
                return this.taxRegistrationField;
            }
            set
            {
                this.taxRegistrationField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("BankAccount")]
        public BankAccountStructure[] BankAccount
        {
            get
            {
                return this.bankAccountField;
            }
            set
            {
                this.bankAccountField = value;
            }
        }

        public void Complete(AddressStructure address, ContactInformationStructure contact, TaxIDStructure taxRegistration, BankAccountStructure bankAccount)
        {
            if (address.HasData())
            {
                Address = new AddressStructure[1];
                Address[0] = address;
            }

            if (contact.HasData())
            {
                Contact = new ContactInformationStructure[1];
                Contact[0] = contact;
            }

            if (taxRegistration.HasData())
            {
                TaxRegistration = new TaxIDStructure[1];
                TaxRegistration[0] = taxRegistration;
            }

            if (bankAccount.HasData())
            {
                BankAccount = new BankAccountStructure[1];
                BankAccount[0] = bankAccount;
            }
        }

        public void Complete(List<AddressStructure> addresses, List<ContactInformationStructure> contacts, List<TaxIDStructure> taxRegistrations, List<BankAccountStructure> bankAccounts)
        {
            if (addresses != null)
            {
                Address = addresses.Where(a => a.HasData()).ToArray();
            }

            if (contacts != null)
            {
                Contact = contacts.Where(c => c.HasData()).ToArray();
            }

            if (taxRegistrations != null)
            {
                TaxRegistration = taxRegistrations.Where(tr => tr.HasData()).ToArray();
            }

            if (bankAccounts != null)
            {
                BankAccount = bankAccounts.Where(b => b.HasData()).ToArray();
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public class ShippingPointStructure : BaseStructure, IBaseElement<ShippingPointStructure>
    {
        private string deliveryIDField;

        private System.DateTime deliveryDateField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime DeliveryDate
        {
            get
            {
                return this.deliveryDateField;
            }
            set
            {
                this.deliveryDateField = value;
            }
        }

        private bool deliveryDateFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeliveryDateSpecified
        {
            get
            {
                return this.deliveryDateFieldSpecified;
            }
            set
            {
                this.deliveryDateFieldSpecified = value;
            }
        }

        private string warehouseIDField;

        private string locationIDField;

        private string uCRField;

        private AddressStructure addressField;

        private AddressStructureAddressType _addressTypeProxy;

        [System.Xml.Serialization.XmlIgnore]
        public AddressStructureAddressType AddressTypeProxy
        {
            get => _addressTypeProxy;
            set
            {
                _addressTypeProxy = value;
                Address.AddressType = value;
                Address.AddressTypeSpecified = true;
            }
        }

        public static Dictionary<string, string> Mappings
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {nameof(DeliveryID),nameof(DeliveryID)},
                    {nameof(DeliveryDate),nameof(DeliveryDateProxy)},
                    {nameof(WarehouseID),nameof(WarehouseID)},
                    {nameof(LocationID),nameof(LocationID)},
                    {nameof(UCR),nameof(UCR)},

                    { nameof(Address.StreetName), nameof(Address) + "."+nameof(Address.StreetName)},
                    { nameof(Address.Number), nameof(Address) + "."+nameof(Address.Number)},
                    { nameof(Address.AdditionalAddressDetail), nameof(Address) + "."+nameof(Address.AdditionalAddressDetail)},
                    { nameof(Address.Building), nameof(Address) + "."+nameof(Address.Building)},
                    { nameof(Address.City),nameof(Address) + "."+ nameof(Address.City)},
                    { nameof(Address.PostalCode), nameof(Address) + "."+nameof(Address.PostalCode)},
                    { nameof(Address.Region), nameof(Address) + "."+nameof(Address.Region)},
                    { nameof(Address.Country), nameof(Address) + "."+nameof(Address.Country)},
                    { nameof(Address.AddressType), nameof(Address) + "."+nameof(AddressTypeProxy) },
                    { "NetTotal",nameof(SacrificeForNull)}
                };
            }
        }

        #region IBaseElement Props

        /// <remarks/>
        public string DeliveryID
        {
            get
            {
                return this.deliveryIDField;
            }
            set
            {
                this.deliveryIDField = value;
            }
        }

        /// <remarks/>
        public string WarehouseID
        {
            get
            {
                return this.warehouseIDField;
            }
            set
            {
                this.warehouseIDField = value;
            }
        }

        /// <remarks/>
        public string LocationID
        {
            get
            {
                return this.locationIDField;
            }
            set
            {
                this.locationIDField = value;
            }
        }

        /// <remarks/>
        public string UCR
        {
            get
            {
                return this.uCRField;
            }
            set
            {
                this.uCRField = value;
            }
        }

        /// <remarks/>
        public AddressStructure Address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string DeliveryDateProxy
        {
            set
            {
                if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("ro-RO"), DateTimeStyles.None, out var deliveryDate))
                {
                    DeliveryDate = deliveryDate;
                    DeliveryDateSpecified = true;
                }
                else if (!string.IsNullOrWhiteSpace(value))
                {
                    InvalidEnumValues.InvalidDates.Enqueue(InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string SacrificeForNull { get; set; }

        #region Interface Implementation

        /// <summary>
        /// This Func selects the parent id used to tell whether two sub elements are the same
        /// </summary>
        public Func<ShippingPointStructure, string> KeySelector => element => element.ParentID;

        public bool HasSameKey(ShippingPointStructure element)
        {
            return ParentID == element.ParentID && ParentID != null;
        }

        #endregion

        public bool HasData()
        {
            if (string.IsNullOrEmpty(DeliveryID) && !DeliveryDateSpecified && string.IsNullOrEmpty(WarehouseID) && string.IsNullOrEmpty(LocationID) && string.IsNullOrEmpty(UCR))
            {
                return Address?.HasData() ?? false;
            }

            return true;
        }

        #endregion

    }




}

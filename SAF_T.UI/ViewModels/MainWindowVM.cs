/*
 * A WPF view model for the main window that builds on XMLHeaderVM. It checks user input before one
 * of three runs (the XML header run, the Saga run and the Tip run), and it drives the visibility
 * of the progress and validator sections. It also builds display strings and the option lists that
 * the form binds to. Each Validate method returns the first problem it finds, or null when the
 * inputs pass. Property setters route through SetProperty, so bindings are notified. Every
 * visibility change except the Tip section's also resets the progress bar.
 */
using Newtonsoft.Json;
using SAF_T.Core;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SAF_T.UI.ViewModels
{
    public class MainWindowVM : XMLHeaderVM
    {
        #region Fields
        /// <summary>
        /// Members marked JsonIgnore are runtime UI state that Newtonsoft.Json skips. The three
        /// configuration visibilities are not marked, so JSON serialization of this object includes
        /// them.
        /// </summary>
        [JsonIgnore]
        bool _isXMLValidating;
        [JsonIgnore]
        bool _isNotProcessingData = true;
        Visibility _advancedConfigurationVisibility = Visibility.Collapsed;
        Visibility _sagaConfigurationVisibility;
        Visibility _tipConfigurationVisibility = Visibility.Hidden;
        [JsonIgnore]
        Visibility _progressSectionVisibility = Visibility.Collapsed;
        [JsonIgnore]
        Visibility _validatorCounterVisibility = Visibility.Collapsed;
        [JsonIgnore]
        string _progressStatus;
        [JsonIgnore]
        string _timeSpent;
        [JsonIgnore]
        string _validatorStatus;
        [JsonIgnore]
        DateTime? _expiryDate;
        [JsonIgnore]
        int _progressBarValue;
        #endregion
        #region Constructor
        /// <summary>
        /// These defaults make the HeaderComment and TaxAccountingBasis checks in the validators
        /// pass on a fresh instance. "L" is also the first entry of HeaderCommentValues.
        /// </summary>
        public MainWindowVM()
        {
            HeaderComment = "L";
            TaxAccountingBasis = "A";
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Wraps the C# member name produced by nameof into a fixed Romanian message, so the user
        /// sees the property identifier, such as TaxEntity, and not a friendly label.
        /// </summary>
        private string GenerateErrorMessage(string fieldName) => $"Nu s-a introdus o valoare pentru {fieldName}!";
        #endregion
        #region Public functions
        /// <summary>
        /// Loads an .ico embedded in this assembly. The resource name is built from the enum member
        /// name in lower case, so a member named Warning would map to
        /// "SAF_T.UI.Resources.warning.ico". When no resource matches, GetManifestResourceStream
        /// returns null and the bitmap has no stream to decode.
        /// </summary>
        public ImageSource GetErrorImageIcon(ErrorType imageType)
        {
            BitmapImage bitmapImage = new BitmapImage();

            bitmapImage.BeginInit();
            bitmapImage.StreamSource = Assembly.GetExecutingAssembly().
                    GetManifestResourceStream($"SAF_T.UI.Resources.{ imageType.ToString().ToLower() }.ico");
            bitmapImage.EndInit();
            return bitmapImage;
        }

        /// <summary>
        /// Checks the header fields in a fixed order and stops at the first failure, so the user
        /// fixes one field at a time. It returns null only when every check passes.
        /// </summary>
        public string ValidateUserInputData()
        {
            if (string.IsNullOrEmpty(TaxEntity))
            {
                return GenerateErrorMessage(nameof(TaxEntity));
            }
            else if (string.IsNullOrEmpty(TaxAccountingBasis))
            {
                return GenerateErrorMessage(nameof(TaxAccountingBasis));
            }
            else if (string.IsNullOrEmpty(AuditFileVersion))
            {
                return GenerateErrorMessage(nameof(AuditFileVersion));
            }
            else if (string.IsNullOrEmpty(DefaultCurrencyCode))
            {
                return GenerateErrorMessage(nameof(DefaultCurrencyCode));
            }
            else if (string.IsNullOrEmpty(HeaderComment))
            {
                return GenerateErrorMessage(nameof(HeaderComment));
            }
            else if (string.IsNullOrEmpty(AuditFileCountry))
            {
                return GenerateErrorMessage(nameof(AuditFileCountry));
            }
            else if(string.IsNullOrEmpty(AuditFileRegion))
            {
                return GenerateErrorMessage(nameof(AuditFileRegion));
            }
            else if(string.IsNullOrEmpty(PathToInputFiles))
            {
                return "Nu s-a selectat calea catre directorul care contine datele necesare pentru generarea fisierului XML!";
            }
            else if (string.IsNullOrEmpty(PathWhereToSaveXMLFile))
            {
                return "Nu s-a selectat calea catre directorul unde se va salva fisierul XML generat!";
            }
            else if (!System.IO.Directory.Exists(PathWhereToSaveXMLFile))
            {
                return "Calea catre directorul undes se va salva fisierul XML este invalida!";
            }
            else if(ComputerID == Guid.Empty.ToString())
            {
                return "Nu se poate identifica ID-ul calculatorului! Va rugam contactati echipa de suport utilizand adresa de email support@vendor.example sau telefonul 0700 000 000.";
            }
            return null;
        }

        /// <summary>
        /// Validates the Saga run, first the paths and the period, then the Saga settings fields,
        /// and finally HeaderComment from the generation tab. Returns the first failure message, or
        /// null.
        /// </summary>
        public string ValidateSagaInputData()
        {          
            if(string.IsNullOrEmpty(PathToExcelsExportedFromSaga))
            {
                return "Nu s-a selectat calea catre directorul unde se vor salva datele exportate din Saga!";
            }
            else if(string.IsNullOrEmpty(PathToSagaClientDirectory))
            {
                return "Nu s-a selectat calea catre directorul care contine clientul procesat din Saga!";
            }
            else if(StartDate > EndDate)
            {
                return "Data de inceput a perioadei de raportare nu poate sa fie mai mare decat data de sfarsit a perioadei de raportare!";
            }
            else if(ComputerID == Guid.Empty.ToString())
            {
                return "Nu se poate identifica ID-ul calculatorului! Va rugam contactati echipa de suport utilizand adresa de email support@vendor.example sau telefonul 0700 000 000.";
            }
            else if(string.IsNullOrEmpty(RegistrationNumber))
            {
                return "Va rugam completati campul CUI in tab-ul de Setari Saga!";
            }
            else if(string.IsNullOrEmpty(Name))
            {
                return "Va rugam completati campul Nume in tab-ul de Setari Saga!";
            }
            else if(string.IsNullOrEmpty(StreetName))
            {
                return "Va rugam completati campul Strada in tab-ul de Setari Saga!";
            }
            else if(string.IsNullOrEmpty(Number)) 
            {
                return "Va rugam completati campul Numar in tab-ul de Setari Saga!";
            }
            else if (string.IsNullOrEmpty(City))
            {
                return "Va rugam completati campul Oras in tab-ul de Setari Saga!";
            }
            else if (string.IsNullOrEmpty(Country)) 
            {
                return "Va rugam completati campul Tara in tab-ul de Setari Saga!";
            }
            else if(string.IsNullOrEmpty(IBANNumber) && string.IsNullOrEmpty(BankAccountNumber)) 
            {
                return "Va rugam completati campul IBAN sau Numar alocat contului de catre banca in tab-ul de Setari Saga!";
            }
            else if(string.IsNullOrEmpty(LastName))
            {
                return "Va rugam completati campul Nume in tab-ul de Setari Saga!";
            }
            else if(string.IsNullOrEmpty(FirstName))
            {
                return "Va rugam completati Prenume CUI in tab-ul de Setari Saga!";
            }
            else if(string.IsNullOrEmpty(Telephone))
            {
                return "Va rugam completati campul Telefon in tab-ul de Setari Saga!";
            }
            else if(string.IsNullOrEmpty(Email))
            {
                return "Va rugam completati campul Email in tab-ul de Setari Saga!";
            }
            else if(string.IsNullOrEmpty(HeaderComment))
            {
                return "Va rugam completati campul HeaderComment in tab-ul Generare!";
            }
            return null;
        }

        /// <summary>
        /// Validates the Tip run with separate if statements that each return at once, so the order
        /// sets which message appears when several fields are missing. Its messages are in English,
        /// unlike the two validators above.
        /// </summary>
        public string ValidateTipInputData()
        {
            if (StartDateTip > EndDateTip)
            {
                return "Data de inceput a perioadei de raportare nu poate sa fie mai mare decat data de sfarsit a perioadei de raportare!";
            }
            if (ComputerID == Guid.Empty.ToString())
            {
                return "Unable to identify the ID of the current computer! Please contact the support team using email support@vendor.example or telephone 0700 000 000.";
            }
            // The emptiness check runs before TIP.Helper.IsValidCompanyCode, so an empty value
            // gets the "complete" message and not the "valid number" one.
            if (string.IsNullOrEmpty(RegistrationNumberTip))
            {
                return "Please complete CUI field in tab Tip!";
            }
            if (!TIP.Helper.IsValidCompanyCode(RegistrationNumberTip))
            {
                return "Please enter a valid company registration number in the CUI field on tab Tip!";
            }
            if (string.IsNullOrEmpty(NameTip))
            {
                return "Please complete Name field in tab Tip!";
            }
            if (string.IsNullOrEmpty(StreetNameTip))
            {
                return "Please complete Street field in tab Tip!";
            }
            if (string.IsNullOrEmpty(NumberTip))
            {
                return "Please complete Numer field in tab Tip!";
            }
            if (string.IsNullOrEmpty(CityTip))
            {
                return "Please complete City field in tab Tip!";
            }
            if (string.IsNullOrEmpty(CountryTip))
            {
                return "Please complete Country field in tab Tip!";
            }
            if (string.IsNullOrEmpty(IBANNumberTip) && string.IsNullOrEmpty(BankAccountNumberTip))
            {
                return "Please complete IBAN field or Bank No. in tab Tip!";
            }
            if (string.IsNullOrEmpty(LastNameTip))
            {
                return "Please complete Last name field in tab Tip!!";
            }
            if (string.IsNullOrEmpty(FirstNameTip))
            {
                return "Please complete First name field in tab Tip!";
            }
            if (string.IsNullOrEmpty(TelephoneTip))
            {
                return "Please complete Telephone field in tab Tip!";
            }
            if (string.IsNullOrEmpty(EmailTip))
            {
                return "Please complete Email field in tab Tip!";
            }
            // HeaderComment is shared with the other runs and is edited on the Generare tab, not
            // on the Tip tab.
            if (string.IsNullOrEmpty(HeaderComment))
            {
                return "Please complete the HeaderComment field on Generare tab!";
            }
            if (string.IsNullOrEmpty(PathToTipClientDirectory))
            {
                return "Please select the path to the import directory!";
            }
            if (string.IsNullOrEmpty(PathToExcelsExportedFromTip))
            {
                return "Please select a directory where the converted files should be stored!";
            }
            return null;
        }

        #endregion
        #region Properties
        /// <summary>
        /// The setter adjusts the sections before storing the value. When XML validation is not
        /// running, the progress section is shown while processing (value false) and collapsed when
        /// done, and the validator counter is hidden. During validation only the validator counter
        /// is shown, and the progress section keeps its state.
        /// </summary>
        [JsonIgnore]
        public bool IsNotProcessingData
        {
            get => _isNotProcessingData;
            set
            {                
                // Reads IsXMLValidating at the moment of the call, so callers need to set
                // IsXMLValidating before they change IsNotProcessingData to get the validator
                // layout.
                if(IsXMLValidating == false)
                {
                    ProgressSectionVisibility = value ? Visibility.Collapsed : Visibility.Visible;
                    ValidatorCounterVisibility = Visibility.Collapsed;
                }
                else
                {
                    ValidatorCounterVisibility = Visibility.Visible;
                }
                SetProperty(ref _isNotProcessingData, value);
            }

        }
        [JsonIgnore]
        public bool IsXMLValidating { get => _isXMLValidating; set => SetProperty(ref _isXMLValidating, value); }
        /// <summary>
        /// Like the other visibility setters below, this resets ProgressBarValue to 0 on every
        /// assignment, even when the value does not change. Showing or hiding a section therefore
        /// restarts the bar.
        /// </summary>
        public Visibility AdvancedConfigurationVisibility
        {
            get => _advancedConfigurationVisibility;
            set
            {
                ProgressBarValue = 0;
                SetProperty(ref _advancedConfigurationVisibility, value);
            }
        }
        public Visibility SagaConfigurationVisibility
        {
            get => _sagaConfigurationVisibility;
            set
            {
                ProgressBarValue = 0;
                SetProperty(ref _sagaConfigurationVisibility, value);
            }
        }

        /// <summary>
        /// Unlike the sibling configuration visibilities, setting this one leaves ProgressBarValue
        /// untouched.
        /// </summary>
        public Visibility TipConfigurationVisibility
        {
            get => _tipConfigurationVisibility;
            set => SetProperty(ref _tipConfigurationVisibility, value);
        }
        [JsonIgnore]
        public Visibility ProgressSectionVisibility
        {
            get => _progressSectionVisibility;
            set
            {
                ProgressBarValue = 0;
                SetProperty(ref _progressSectionVisibility, value);
            }
        }
        [JsonIgnore]
        public Visibility ValidatorCounterVisibility
        {
            get => _validatorCounterVisibility;
            set
            {
                ProgressBarValue = 0;
                SetProperty(ref _validatorCounterVisibility, value);
            }
        }
        /// <summary>
        /// Derived from IsCheckingContentXML in the base class. Nothing in this class raises a
        /// change notification for it.
        /// </summary>
        [JsonIgnore]
        public Visibility RedLabelVisibility => IsCheckingContentXML ? Visibility.Visible : Visibility.Collapsed;
        [JsonIgnore]
        public string ProgressStatus { get => _progressStatus; set => SetProperty(ref _progressStatus, value); }
        [JsonIgnore]
        public string TimeSpent { get => _timeSpent; set => SetProperty(ref _timeSpent, value); }

        [JsonIgnore]
        public string ValidatorStatus { get => _validatorStatus; set => SetProperty(ref _validatorStatus, value); }

        /// <summary>
        /// This and the next two strings are computed on each read. The setters in this class never
        /// notify for them, so bindings pick up a new ComputerID or SoftwareVersion only when they
        /// read again.
        /// </summary>
        [JsonIgnore]
        public string ComputerIDPrefixed => $"Computer ID: {ComputerID}";
        [JsonIgnore]
        public string SchemaVersionPrefixed => $"Schema: {Validator.SCHEMA_VERSION}";
        [JsonIgnore]
        public string SoftwareVersionDescription => $"Versiune: {SoftwareVersion}";
        /// <summary>
        /// In the format, "/" is the culture's date separator and the day and month are
        /// zero-padded. A null ExpiryDate gives an empty string, so the label shows nothing.
        /// </summary>
        [JsonIgnore]
        public string LicenseExpiryDate => ExpiryDate == null ? "" : $"Data expirare licenta: {ExpiryDate.Value.ToString("dd/MM/yyyy")}";
        /// <summary>
        /// LicenseExpiryDate is derived from this value, so the setter raises its change by hand to
        /// keep the label in sync.
        /// </summary>
        [JsonIgnore]
        public DateTime? ExpiryDate { get => _expiryDate; set { SetProperty(ref _expiryDate, value); RaisePropertyChanged(nameof(LicenseExpiryDate)); } }
        [JsonIgnore]
        public int ProgressBarValue { get => _progressBarValue; set => SetProperty(ref _progressBarValue, value); }

        

        /// <summary>
        /// Lists the names of the AuditFileHeaderTaxAccountingBasis members, so the choices follow
        /// that enum's declaration order.
        /// </summary>
        public List<string> TaxAccountingBasisTypes => Enum.GetNames(typeof(AuditFileHeaderTaxAccountingBasis)).ToList();

        /// <summary>
        /// Each read of these list properties builds a new list, so changes made to a returned list
        /// are not kept.
        /// </summary>
        public List<string> HeaderCommentValues => new List<string> { "L", "T", "A", "C", "NL", "NT" };

        public List<string> ExcelTypes => new List<string> { ".xlsx", ".xls" };

        public List<string> DeclarationTypes => new List<string> { "d406", "d406t" };

        #endregion
    }
}

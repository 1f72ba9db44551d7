using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.IO;
using Newtonsoft.Json;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.Infrastructure;
using SAF_T.Core;

namespace SAF_T.UI.ViewModels
{
	/// <summary>
	/// View model for the main window. Adds input validation, progress and validator visibility,
	/// and licence display to the header fields it inherits.
	/// </summary>
	public class MainWindowVM : XMLHeaderVM
	{
		#region Functions
		private string GenerateErrorMessage(string Message)
		{
			return $"Nu s-a introdus o valoare pentru {Message}!";
		}

		/// <summary>
		/// Generates an image based on error type
		/// </summary>
		/// <param name="imageType"></param>
		/// <returns></returns>
		public ImageSource GetErrorImageIcon(ErrorType imageType)
		{
			BitmapImage bmd = new BitmapImage();
			bmd.BeginInit();
			// The resource name is built from the lower-cased enum name, so every ErrorType member
			// needs a matching embedded .ico resource.
			bmd.StreamSource = Assembly.GetExecutingAssembly().GetManifestResourceStream($"SAF_T.UI.Resources.{imageType.ToString().ToLower()}.ico");
			bmd.EndInit();
			return bmd;
		}

		/// <summary>
		/// Returns the message for the first failed check, or null when every check passes. The
		/// checks run in order, so only one problem is reported per call.
		/// </summary>
		public string ValidateUserInputData()
		{
			if (string.IsNullOrEmpty(TaxEntity))
			{
				return GenerateErrorMessage("TaxEntity");
			}

			if (String.IsNullOrEmpty(TaxAccountingBasis))
			{
				return GenerateErrorMessage("TaxAccountingBasis");
			}

			if (String.IsNullOrEmpty(AuditFileVersion))
			{
				return GenerateErrorMessage("AuditFileVersion");
			}

			if (String.IsNullOrEmpty(DefaultCurrencyCode))
			{
				return GenerateErrorMessage("DefaultCurrencyCode");
			}

			if (String.IsNullOrEmpty(HeaderComment))
			{
				return GenerateErrorMessage("HeaderComment");
			}

			if (String.IsNullOrEmpty(AuditFileCountry))
			{
				return GenerateErrorMessage("AuditFileCountry");
			}

			if (String.IsNullOrEmpty(AuditFileRegion))
			{
				return GenerateErrorMessage("AuditFileRegion");
			}

			if (String.IsNullOrEmpty(PathToInputFiles))
			{
				return "Nu s-a selectat calea catre directorul care contine datele necesare pentru generarea fisierului XML!";
			}

			if (String.IsNullOrEmpty(PathWhereToSaveXMLFile))
			{
				return "Nu s-a selectat calea catre directorul unde se va salva fisierul XML generat!";
			}

			// The save directory must already exist. The input path is only checked for being
			// non-empty.
			if (!Directory.Exists(PathWhereToSaveXMLFile))
			{
				return "Calea catre directorul undes se va salva fisierul XML este invalida!";
			}

			// A computer ID equal to the all-zero Guid string counts as unidentified.
			if (ComputerID == Guid.Empty.ToString())
			{
				return "Nu se poate identifica ID-ul calculatorului! Va rugam contactati echipa de suport utilizand adresa de email support@helpdesk.example sau telefonul 0700 000 000.";
			}

			return null;
		}

		/// <summary>
		/// Like ValidateUserInputData, this returns the first failure or null. It covers the
		/// reporting period and the company fields from the Saga settings tab.
		/// </summary>
		public string ValidateSagaInputData()
		{
			if (string.IsNullOrEmpty(PathToExcelsExportedFromSaga))
			{
				return "Nu s-a selectat calea catre directorul unde se vor salva datele exportate din Saga!";
			}

			if (string.IsNullOrEmpty(PathToSagaClientDirectory))
			{
				return "Nu s-a selectat calea catre directorul care contine clientul procesat din Saga!";
			}

			// A start date equal to the end date is accepted. Only a start date after the end date
			// is rejected.
			if (StartDate > EndDate)
			{
				return "Data de inceput a perioadei de raportare nu poate sa fie mai mare decat data de sfarsit a perioadei de raportare!";
			}

			if (ComputerID == Guid.Empty.ToString())
			{
				return "Nu se poate identifica ID-ul calculatorului! Va rugam contactati echipa de suport utilizand adresa de email support@helpdesk.example sau telefonul 0700 000 000.";
			}

			if (string.IsNullOrEmpty(RegistrationNumber))
			{
				return "Va rugam completati campul CUI in tab-ul de Setari Saga!";
			}

			if (string.IsNullOrEmpty(Name))
			{
				return "Va rugam completati campul Nume in tab-ul de Setari Saga!";
			}

			if (string.IsNullOrEmpty(StreetName))
			{
				return "Va rugam completati campul Strada in tab-ul de Setari Saga!";
			}

			if (string.IsNullOrEmpty(Number))
			{
				return "Va rugam completati campul Numar in tab-ul de Setari Saga!";
			}

			if (string.IsNullOrEmpty(City))
			{
				return "Va rugam completati campul Oras in tab-ul de Setari Saga!";
			}

			if (string.IsNullOrEmpty(Country))
			{
				return "Va rugam completati campul Tara in tab-ul de Setari Saga!";
			}

			// Either an IBAN or a bank-assigned account number is enough. The check fails only
			// when both are empty.
			if (string.IsNullOrEmpty(IBANNumber) && string.IsNullOrEmpty(BankAccountNumber))
			{
				return "Va rugam completati campul IBAN sau Numar alocat contului de catre banca in tab-ul de Setari Saga!";
			}

			if (string.IsNullOrEmpty(LastName))
			{
				return "Va rugam completati campul Nume in tab-ul de Setari Saga!";
			}

			if (string.IsNullOrEmpty(FirstName))
			{
				return "Va rugam completati Prenume CUI in tab-ul de Setari Saga!";
			}

			if (string.IsNullOrEmpty(Telephone))
			{
				return "Va rugam completati campul Telefon in tab-ul de Setari Saga!";
			}

			if (string.IsNullOrEmpty(Email))
			{
				return "Va rugam completati campul Email in tab-ul de Setari Saga!";
			}

			if (string.IsNullOrEmpty(HeaderComment))
			{
				return "Va rugam completati campul HeaderComment in tab-ul Generare!";
			}

			return null;
		}

		#endregion

		#region Properties
		[JsonIgnore]
		private bool _isNotProcessingData = true;
		[JsonIgnore]
		public bool IsNotProcessingData
		{
			get { return _isNotProcessingData; }
			set
			{
				// Progress and validator-counter visibility are set only here, from the value
				// being assigned. So IsXMLValidating has to be set before IsNotProcessingData, or
				// the wrong section is shown.
				if (!IsXMLValidating)
				{
					// When processing starts (value false), the progress section is shown. When it
					// ends, the section is hidden.
					ProgressSectionVisibility = value ? Visibility.Hidden : Visibility.Visible;
					ValidatorCounterVisibility = Visibility.Hidden;
				} else
				{
					// While the XML is validating, only the counter is made visible and the
					// progress section is left as it was.
					ValidatorCounterVisibility = Visibility.Visible;
				}
				SetProperty(ref _isNotProcessingData, value);
			}
		}

		[JsonIgnore]
		private bool _isXMLValidating;
		[JsonIgnore]
		public bool IsXMLValidating
		{
			get { return _isXMLValidating; }
			set { SetProperty(ref _isXMLValidating, value); }
		}

		private Visibility _advancedConfigurationVisibility = Visibility.Hidden;
		public Visibility AdvancedConfigurationVisibility
		{
			get { return _advancedConfigurationVisibility; }
			set
			{
				// Any change to a configuration section's visibility clears the progress bar, so a
				// value from an earlier run is never left showing.
				ProgressBarValue = 0;
				SetProperty(ref _advancedConfigurationVisibility, value);
			}
		}

		private Visibility _sagaConfigurationVisibility;
		public Visibility SagaConfigurationVisibility
		{
			get { return _sagaConfigurationVisibility; }
			set
			{
				ProgressBarValue = 0;
				SetProperty(ref _sagaConfigurationVisibility, value);
			}
		}

		[JsonIgnore]
		private Visibility _progressSectionVisibility = Visibility.Hidden;
		[JsonIgnore]
		public Visibility ProgressSectionVisibility
		{
			get { return _progressSectionVisibility; }
			set
			{
				// The setter always resets the progress bar, even when the visibility is
				// unchanged.
				ProgressBarValue = 0;
				SetProperty(ref _progressSectionVisibility, value);
			}
		}

		[JsonIgnore]
		private Visibility _validatorCounterVisibility = Visibility.Hidden;
		[JsonIgnore]
		public Visibility ValidatorCounterVisibility
		{
			get { return _validatorCounterVisibility; }
			set
			{
				// The validator counter setter also resets the progress bar, so hiding or showing
				// the counter clears any shown progress.
				ProgressBarValue = 0;
				SetProperty(ref _validatorCounterVisibility, value);
			}
		}

		[JsonIgnore]
		public Visibility RedLabelVisibility
		{
			get
			{
				return IsCheckingContentXML ? Visibility.Visible : Visibility.Hidden;
			}
		}

		[JsonIgnore]
		private string _progressStatus;
		[JsonIgnore]
		public string ProgressStatus
		{
			get { return _progressStatus; }
			set { SetProperty(ref _progressStatus, value); }
		}

		[JsonIgnore]
		private string _timeSpent;
		[JsonIgnore]
		public string TimeSpent
		{
			get { return _timeSpent; }
			set { SetProperty(ref _timeSpent, value); }
		}

		[JsonIgnore]
		private string _validatorStatus;
		[JsonIgnore]
		public string ValidatorStatus
		{
			get { return _validatorStatus; }
			set { SetProperty(ref _validatorStatus, value); }
		}

		[JsonIgnore]
		public string ComputerIDPrefixed
		{
			get { return $"Computer ID: {ComputerID}"; }
		}

		[JsonIgnore]
		public string SchemaVersionPrefixed
		{
			get { return $"Schema: {Validator.SCHEMA_VERSION}"; }
		}
		[JsonIgnore]
		public string SoftwareVersionDescription
		{
			get { return $"Versiune: {SoftwareVersion}"; }
		}

		[JsonIgnore]
		public string LicenseExpiryDate
		{
			get
			{
				if (ExpiryDate != null)
				{
					// The date is formatted as day/month/year, for example 31/12/2025. When no
					// expiry date is set, an empty string is returned.
					return $"Data expirare licenta: {((DateTime)ExpiryDate).ToString("dd/MM/yyyy")}";
				}

				return "";
			}
		}

		[JsonIgnore]
		private DateTime? _expiryDate;
		[JsonIgnore]
		public DateTime? ExpiryDate
		{
			get { return _expiryDate; }
			set
			{
				SetProperty(ref _expiryDate, value);
				// LicenseExpiryDate is computed from this value, so its change has to be raised
				// explicitly or the binding keeps the old text.
				RaisePropertyChanged(nameof(LicenseExpiryDate));
			}
		}

		[JsonIgnore]
		private int _progressBarValue;
		[JsonIgnore]
		public int ProgressBarValue
		{
			get { return _progressBarValue; }
			set { SetProperty(ref _progressBarValue, value); }
		}

		public List<string> TaxAccountingBasisTypes
		{
			get
			{
				// The names are read straight from the enum, so this list follows any change to
				// AuditFileHeaderTaxAccountingBasis.
				return Enum.GetNames(typeof(AuditFileHeaderTaxAccountingBasis)).ToList();
			}
		}

		public List<string> HeaderCommentValues
		{
			get
			{
				// A new list is built on every get, so changes a caller makes to it are not kept.
				return new List<string>()
				{
					"L",
					"T",
					"A",
					"C",
					"NL",
					"NT"
				};
			}
		}

		public List<string> ExcelTypes
		{
			get
			{
				return new List<string>()
				{
					".xlsx",
					".xls"
				};
			}
		}

		public List<string> DeclarationTypes
		{
			get
			{
				return new List<string>()
				{
					"d406",
					"d406t"
				};
			}
		}
		#endregion

		public MainWindowVM() : base()
		{
			// Defaults to "L" from HeaderCommentValues and "A" for the accounting basis, so both
			// checks pass until the user clears them.
			HeaderComment = "L";
			TaxAccountingBasis = "A";
		}
	}
}

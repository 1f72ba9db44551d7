using System.Linq;

namespace SAF_T.DataModel
{
    /// <summary>
    /// Holds all the header information for a SAF-t file. Intended to be used thoughout the process of generating a file.
    /// </summary>
    public class XMLHeaderVM : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XMLHeaderVM"/> class.
        /// </summary>
        public XMLHeaderVM()
        {
            // Defaults to UI mode. Newtonsoft.Json uses a public parameterless constructor when
            // one exists, and IsUiMode has no setter, so an instance read from JSON is also in UI
            // mode.
            _isUiMode = true;
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="XMLHeaderVM"/> class.
        /// With initialization based on wheter is UI or not
        /// </summary>
        /// <param name="IsUiMode">if set to <c>true</c> [is UI mode].</param>
        public XMLHeaderVM(bool IsUiMode)
        {
            // This is the only way to get a non-UI instance, since the mode cannot change after
            // construction.
            _isUiMode = IsUiMode;
        }

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance is UI mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is UI mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsUiMode
        {
            // Written only by the constructors, so it stays fixed for the lifetime of the
            // instance.
            get { return _isUiMode; }
        }
        /// <summary>
        /// Gets or sets the ID of the computer where the XML file is generated.
        /// </summary>
        /// <value>
        /// The ID of the computer.
        /// </value>
        public string ComputerID
        {
            get { return _computerID; }
            set { SetProperty(ref _computerID, value); }
        }                

        /// <summary>
        /// Gets the name of the software company.
        /// </summary>
        /// <value>
        /// The name of the software company.
        /// </value>
        public string SoftwareCompanyName
        {
            get
            {
                // GetExecutingAssembly returns the assembly that contains this class. The values
                // therefore come from that file's version resource, which is the launched
                // executable only when this class is compiled into it. The resource is read again
                // on every access, with no caching and no change notification.
                var thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                System.Diagnostics.FileVersionInfo fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(thisExe.Location);
                return fileInfo.CompanyName;
            }
        }

        /// <summary>
        /// Gets the software ID.
        /// </summary>
        /// <value>
        /// The software ID.
        /// </value>
        public string SoftwareID
        {
            get
            {
                var thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                System.Diagnostics.FileVersionInfo fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(thisExe.Location);
                // The product name from the version resource serves as the software ID.
                return fileInfo.ProductName;
            }
        }

        /// <summary>
        /// Gets the software version.
        /// </summary>
        /// <value>
        /// The software version.
        /// </value>
        public string SoftwareVersion
        {
            get
            {
                var thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                System.Diagnostics.FileVersionInfo fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(thisExe.Location);
                // FileVersion is the string in the file's version resource, which can differ from
                // the assembly version.
                return fileInfo.FileVersion;
            }
        }

        /// <summary>
        /// Gets the complete software information (ProductName + Version)
        /// </summary>
        /// <value>
        /// The software information.
        /// </value>
        public string SoftwareInfo
        {
            get
            {
                return SoftwareID + " " + SoftwareVersion;
            }
        }

        /// <summary>
        /// Gets the software copyright.
        /// </summary>
        /// <value>
        /// The software copyright.
        /// </value>
        public string SoftwareCopyright
        {
            get
            {
                // Company name X gives "© X".
                return "© " + SoftwareCompanyName;
            }
        }

        /// <summary>
        /// Gets or sets the country of the company or division. It is a ISO 3166-1-alpha 2 code of the company's country of origin.
        /// </summary>
        /// <value>
        /// The audit file country.
        /// </value>
        public string AuditFileCountry
        {
            get
            {
                // Null stays null; otherwise the value is upper-cased on read as well as on write,
                // so "ro" reads back as "RO". ToUpper uses the current culture.
                return _auditFileCountry?.ToUpper();
            }
            set
            {
                // Normalized before storing, so SetProperty receives the upper-case value.
                SetProperty(ref _auditFileCountry, value?.ToUpper());
            }
        }

        /// <summary>
        /// Gets or sets the audit file region.
        /// </summary>
        /// <value>
        /// The audit file region.
        /// </value>
        public string AuditFileRegion
        {
            get { return _auditFileRegion; }
            set { SetProperty(ref _auditFileRegion, value); }
        }                
        
        /// <summary>
        /// Gets or sets the ISO 4217 code of the currency, which is the default currency being used for entries.
        /// </summary>
        /// <value>
        /// The default currency code.
        /// </value>
        public string DefaultCurrencyCode
        {
            get { return _defaultCurrencyCode; }
            set { SetProperty(ref _defaultCurrencyCode, value); }
        }

        /// <summary>
        /// Gets or sets the version of the audit file.
        /// </summary>
        /// <value>
        /// The audit file version.
        /// </value>
        public string AuditFileVersion
        {
            get { return _auditFileVersion; }
            set { SetProperty(ref _auditFileVersion, value); }
        }

        /// <summary>
        /// Gets or sets the path to input Excel files.
        /// </summary>
        /// <value>
        /// The path to input files.
        /// </value>
        public string PathToInputFiles
        {
            get { return _pathToInputFiles; }
            set { SetProperty(ref _pathToInputFiles, value); }
        }
                
        /// <summary>
        /// Gets or sets the path to excels exported from saga.
        /// </summary>
        /// <value>
        /// The path to excels exported from saga.
        /// </value>
        public string PathToExcelsExportedFromSaga
        {
            get { return _pathToExcelsExportedFromSaga; }
            set { SetProperty(ref _pathToExcelsExportedFromSaga, value); }
        }
                
        /// <summary>
        /// Gets or sets the path to saga client directory.
        /// </summary>
        /// <value>
        /// The path to saga client directory.
        /// </value>
        public string PathToSagaClientDirectory
        {
            get { return _pathToSagaClientDirectory; }
            set { SetProperty(ref _pathToSagaClientDirectory, value); }
        }
        #region Excel path tip                          
        /// <summary>
        /// Gets or sets the path to excels exported from tip.
        /// </summary>
        /// <value>
        /// The path to excels exported from tip.
        /// </value>
        public string PathToExcelsExportedFromTip
        {
            get { return _pathToExcelsExportedFromTip; }
            set { SetProperty(ref _pathToExcelsExportedFromTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the path to tip client directory.
        /// </summary>
        /// <value>
        /// The path to tip client directory.
        /// </value>
        public string PathToTipClientDirectory
        {
            get { return _pathToTipClientDirectory; }
            set { SetProperty(ref _pathToTipClientDirectory, value); }
        }
        #endregion                

        /// <summary>
        /// Gets or sets the start date for the operations to be exported.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        public System.DateTime StartDate
        {
            // Start and end are stored independently; setting one never adjusts the other.
            get { return _startDate; }
            set { SetProperty(ref _startDate, value); }
        }

        /// <summary>
        /// Gets or sets the end date for the operations to be exported.
        /// </summary>
        /// <value>
        /// The end date.
        /// </value>
        public System.DateTime EndDate
        {
            get { return _endDate; }
            set { SetProperty(ref _endDate, value); }
        }

        /// <summary>
        /// Gets or sets the path where to save XML file.
        /// </summary>
        /// <value>
        /// The path where to save XML file.
        /// </value>
        public string PathWhereToSaveXMLFile
        {
            get { return _pathWhereToSaveXMLFile; }
            set { SetProperty(ref _pathWhereToSaveXMLFile, value); }
        }

        /// <summary>
        /// Gets or sets the name of the company or division for which the file is submitted, as used by the company.
        /// </summary>
        /// <value>
        /// The name of the tax entity.
        /// </value>
        public string TaxEntity
        {
            get { return _taxEntity; }
            set { SetProperty(ref _taxEntity, value); }
        }
                
        /// <summary>
        /// Gets or sets the accounting basis to be used.
        /// </summary>
        /// <value>
        /// The tax accounting basis that should be used for the file (ex: A - accrcal basis; C - Cash basis).
        /// </value>
        public string TaxAccountingBasis
        {
            get { return _taxAccountingBasis; }
            set { SetProperty(ref _taxAccountingBasis, value); }
        }
                
        /// <summary>
        /// Gets or sets the header comment.
        /// </summary>
        /// <value>
        /// The header comment.
        /// </value>
        public string HeaderComment
        {
            get { return _headerComment; }
            set { SetProperty(ref _headerComment, value); }
        }

        /// <summary>
        /// Gets or sets the index of the segment.
        /// </summary>
        /// <value>
        /// The index of the segment.
        /// </value>
        public string SegmentIndex
        {
            get { return _segmentIndex; }
            set { SetProperty(ref _segmentIndex, value); }
        }

        /// <summary>
        /// Gets or sets the number of total segments in sequence.
        /// </summary>
        /// <value>
        /// The total segments in sequence.
        /// </value>
        public string TotalSegmentsInSequence
        {
            get { return _totalSegmentsInSequence; }
            set { SetProperty(ref _totalSegmentsInSequence, value); }
        }

        /// <summary>
        /// Gets or sets the type of the excel exported from.
        /// </summary>
        /// <value>
        /// The type of the excel.
        /// </value>
        public string ExcelType
        {
            get { return _excelType; }
            set { SetProperty(ref _excelType, value); }
        }

        /// <summary>
        /// Gets or sets the type of the declaration.
        /// </summary>
        /// <value>
        /// The type of the declaration.
        /// </value>
        public string DeclarationType
        {
            get { return _declarationType; }
            set { SetProperty(ref _declarationType, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the XML is validating.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is validating; otherwise, <c>false</c>.
        /// </value>
        public bool IsValidatingXML
        {
            get { return _isValidatingXML; }
            set 
            {
                // Turning validation off also clears content checking, before the new value is
                // stored, so listeners to IsCheckingContentXML are notified first. Content
                // checking can still be set directly while validation is off, and turning
                // validation on again does not restore it.
                if (value == false)
                {
                    IsCheckingContentXML = false;
                }
                SetProperty(ref _isValidatingXML, value); 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is valid XML checking content].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is valid XML checking content]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckingContentXML
        {
            get { return _isCheckingContentXML; }
            set
            {
                SetProperty(ref _isCheckingContentXML, value);
                // Raised each time the setter runs, after the store, so anything bound to
                // RedLabelVisibility sees the new content-check value.
                RaisePropertyChanged("RedLabelVisibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [shrink XML].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [shrink XML]; otherwise, <c>false</c>.
        /// </value>
        public bool ShrinkXML
        {
            get { return _shrinkXML; }
            set { SetProperty(ref _shrinkXML, value); }
        }

        #region Company
        /// <summary>
        /// Gets or sets the registration number.
        /// </summary>
        /// <value>
        /// The registration number.
        /// </value>
        public string RegistrationNumber
        {
            get { return _registrationNumber; }
            set { SetProperty(ref _registrationNumber, value); }
        }
                
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
                
        /// <summary>
        /// Gets or sets the name of the street.
        /// </summary>
        /// <value>
        /// The name of the street.
        /// </value>
        public string StreetName
        {
            get { return _streetName; }
            set { SetProperty(ref _streetName, value); }
        }
                
        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        /// <value>
        /// The number.
        /// </value>
        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }
                
        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>
        /// The city.
        /// </value>
        public string City
        {
            get { return _city; }
            set { SetProperty(ref _city, value); }
        }
                
        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        /// <value>
        /// The country.
        /// </value>
        public string Country
        {
            get { return _country; }
            set { SetProperty(ref _country, value); }
        }
                
        /// <summary>
        /// Gets or sets the IBAN number.
        /// </summary>
        /// <value>
        /// The IBAN number.
        /// </value>
        public string IBANNumber
        {
            get { return _IBANNumber; }
            set { SetProperty(ref _IBANNumber, value); }
        }
                
        /// <summary>
        /// Gets or sets the bank account number.
        /// </summary>
        /// <value>
        /// The bank account number.
        /// </value>
        public string BankAccountNumber
        {
            get { return _bankAccountNumber; }
            set { SetProperty(ref _bankAccountNumber, value); }
        }
                
        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>
        /// The first name.
        /// </value>
        public string FirstName
        {
            get { return _firstName; }
            set { SetProperty(ref _firstName, value); }
        }
                
        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>
        /// The last name.
        /// </value>
        public string LastName
        {
            get { return _lastName; }
            set { SetProperty(ref _lastName, value); }
        }
                
        /// <summary>
        /// Gets or sets the telephone.
        /// </summary>
        /// <value>
        /// The telephone.
        /// </value>
        public string Telephone
        {
            get { return _telephone; }
            set { SetProperty(ref _telephone, value); }
        }
                
        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }
        #endregion

        #region Company - TIP
        /// <summary>
        /// Gets or sets the registration number tip.
        /// </summary>
        /// <value>
        /// The registration number tip.
        /// </value>
        public string RegistrationNumberTip
        {
            // The Tip company properties have their own backing fields; setting one never changes
            // the matching company property above.
            get { return _registrationNumberTip; }
            set { SetProperty(ref _registrationNumberTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the name of the tip.
        /// </summary>
        /// <value>
        /// The name of the tip.
        /// </value>
        public string NameTip
        {
            get { return _nameTip; }
            set { SetProperty(ref _nameTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the name of the street tip.
        /// </summary>
        /// <value>
        /// The name of the street tip.
        /// </value>
        public string StreetNameTip
        {
            get { return _streetNameTip; }
            set { SetProperty(ref _streetNameTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the number tip.
        /// </summary>
        /// <value>
        /// The number tip.
        /// </value>
        public string NumberTip
        {
            get { return _numberTip; }
            set { SetProperty(ref _numberTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the city tip.
        /// </summary>
        /// <value>
        /// The city tip.
        /// </value>
        public string CityTip
        {
            get { return _cityTip; }
            set { SetProperty(ref _cityTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the country tip.
        /// </summary>
        /// <value>
        /// The country tip.
        /// </value>
        public string CountryTip
        {
            get { return _countryTip; }
            set { SetProperty(ref _countryTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the IBAN number tip.
        /// </summary>
        /// <value>
        /// The IBAN number tip.
        /// </value>
        public string IBANNumberTip
        {
            get { return _IBANNumberTip; }
            set { SetProperty(ref _IBANNumberTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the bank account number tip.
        /// </summary>
        /// <value>
        /// The bank account number tip.
        /// </value>
        public string BankAccountNumberTip
        {
            get { return _bankAccountNumberTip; }
            set { SetProperty(ref _bankAccountNumberTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the first name tip.
        /// </summary>
        /// <value>
        /// The first name tip.
        /// </value>
        public string FirstNameTip
        {
            get { return _firstNameTip; }
            set { SetProperty(ref _firstNameTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the last name tip.
        /// </summary>
        /// <value>
        /// The last name tip.
        /// </value>
        public string LastNameTip
        {
            get { return _lastNameTip; }
            set { SetProperty(ref _lastNameTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the telephone tip.
        /// </summary>
        /// <value>
        /// The telephone tip.
        /// </value>
        public string TelephoneTip
        {
            get { return _telephoneTip; }
            set { SetProperty(ref _telephoneTip, value); }
        }
                
        /// <summary>
        /// Gets or sets the email tip.
        /// </summary>
        /// <value>
        /// The email tip.
        /// </value>
        public string EmailTip
        {
            get { return _emailTip; }
            set { SetProperty(ref _emailTip, value); }
        }

        /// <summary>
        /// Gets or sets the start date for the operations to be exported.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        public System.DateTime StartDateTip
        {
            // Separate from StartDate and EndDate, though documented alike; the Tip dates also
            // default to today.
            get { return _startDateTip; }
            set { SetProperty(ref _startDateTip, value); }
        }

        /// <summary>
        /// Gets or sets the end date for the operations to be exported.
        /// </summary>
        /// <value>
        /// The end date.
        /// </value>
        public System.DateTime EndDateTip
        {
            get { return _endDateTip; }
            set { SetProperty(ref _endDateTip, value); }
        }
        #endregion

        /// <summary>
        /// Gets or sets all errors.
        /// </summary>
        /// <value>
        /// All errors.
        /// </value>
        [Newtonsoft.Json.JsonIgnore()]
        public System.Collections.Generic.List<ViewModels.ErrorModel> AllErrors
        {
            // Messages are runtime state. JsonIgnore keeps them, the log company ID and the
            // selected index out of the JSON form of this object.
            get { return _allErrors; }
            set { SetProperty(ref _allErrors, value); }
        }
                
        /// <summary>
        /// Gets or sets the log company ID.
        /// </summary>
        /// <value>
        /// The log company ID.
        /// </value>
        [Newtonsoft.Json.JsonIgnore()]
        public string LogCompanyID
        {
            get { return _logCompanyID; }
            set { SetProperty(ref _logCompanyID, value); }
        }
                
        /// <summary>
        /// Gets or sets the index of the selected item for the list view that shows the errors
        /// </summary>
        /// <value>
        /// The index of the list view selected.
        /// </value>
        [Newtonsoft.Json.JsonIgnore()]
        public int ListViewSelectedIndex
        {
            get { return _listViewSelectedIndex; }
            set { SetProperty(ref _listViewSelectedIndex, value); }
        }
        #endregion

        /// <summary>
        /// This is a public delegate field rather than an event, and Newtonsoft.Json serializes
        /// public fields by default; JsonIgnore keeps it out. Any holder of the instance can add,
        /// replace or invoke the handlers.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore()]
        public System.EventHandler ExceptionCatchedEvent;

        #region Private Members
        private bool _isUiMode;
        private string _computerID;
        private string _auditFileCountry;
        private string _auditFileRegion;
        private string _defaultCurrencyCode;
        private string _auditFileVersion;
        private string _pathToInputFiles;
        private string _pathToExcelsExportedFromSaga;
        private string _pathToSagaClientDirectory;
        private string _pathToExcelsExportedFromTip;
        private string _pathToTipClientDirectory;
        /// <summary>
        /// Both periods default to today's date at local midnight, taken when the instance is
        /// created; a value from JSON replaces it.
        /// </summary>
        private System.DateTime _startDate = System.DateTime.Today;
        private System.DateTime _endDate = System.DateTime.Today;
        private System.DateTime _startDateTip = System.DateTime.Today;
        private System.DateTime _endDateTip = System.DateTime.Today;
        private string _pathWhereToSaveXMLFile;
        private string _taxEntity;
        private string _taxAccountingBasis;
        private string _headerComment;
        private string _segmentIndex;
        private string _totalSegmentsInSequence;
        private string _excelType;
        private string _declarationType;
        private bool _isValidatingXML;
        private bool _isCheckingContentXML;
        private bool _shrinkXML;
        private string _registrationNumber;
        private string _name;
        private string _streetName;
        private string _number;
        private string _city;
        private string _country;
        private string _IBANNumber;
        private string _bankAccountNumber;
        private string _firstName;
        private string _lastName;
        private string _telephone;
        private string _email;
        private string _registrationNumberTip;
        private string _nameTip;
        private string _streetNameTip;
        private string _numberTip;
        private string _cityTip;
        private string _countryTip;
        private string _IBANNumberTip;
        private string _bankAccountNumberTip;
        private string _firstNameTip;
        private string _lastNameTip;
        private string _telephoneTip;
        private string _emailTip;
        [Newtonsoft.Json.JsonIgnore()]
        private string _logCompanyID;
        /// <summary>
        /// AllErrors must stay non-null: every Add method and GetSortedErrorsByPriority use it
        /// without a null check.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore()]
        private System.Collections.Generic.List<ViewModels.ErrorModel> _allErrors = new System.Collections.Generic.List<ViewModels.ErrorModel>();
        /// <summary>
        /// -1 means no row is selected in the error list.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore()]
        private int _listViewSelectedIndex = -1;

        #endregion

        #region Helper methods
        /// <summary>
        /// Gets the sorted errors by priority.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<ViewModels.ErrorModel> GetSortedErrorsByPriority()
        {
            // Builds a new list grouped by severity: Error, then Validation, then Warning, then
            // Information, then Consistency. Insertion order is kept within each group, and AllErrors itself is
            // not changed. For example, [Information a, Error b, Validation c, Error d] gives [b,
            // d, c, a].
            System.Collections.Generic.List<ViewModels.ErrorModel> listToReturn = new System.Collections.Generic.List<ViewModels.ErrorModel>();
            listToReturn.AddRange(AllErrors.Where(e => e.ErrorType == ViewModels.ErrorType.Error));
            listToReturn.AddRange(AllErrors.Where(e => e.ErrorType == ViewModels.ErrorType.Validation));
            listToReturn.AddRange(AllErrors.Where(e => e.ErrorType == ViewModels.ErrorType.Warning));
            listToReturn.AddRange(AllErrors.Where(e => e.ErrorType == ViewModels.ErrorType.Information));
            // Success entries are always left out, since none of the five passes selects them.
            listToReturn.AddRange(AllErrors.Where(e => e.ErrorType == ViewModels.ErrorType.Consistency));
            // An empty result becomes a single Success entry with a fixed message, so callers
            // always get at least one item. This also happens when AllErrors holds only Success
            // entries.
            if (listToReturn.Count == 0)
            {
                listToReturn.Add(new ViewModels.ErrorModel() { ErrorType = ViewModels.ErrorType.Success, ErrorMessage = "Procesul s-a incheiat cu succes! Nu exista erori!" });
            }
            return listToReturn;
        }

        /// <summary>
        /// Adds the error message and raises the ExceptionCatchedEvent.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="OriginatorType">Type of the originator.</param>
        public void AddErrorMessage(System.Exception exception, System.Type OriginatorType)
        {
            // The message is "TypeName - exception message": type Reader and message "File not
            // found" give "Reader - File not found". Both arguments must be non-null, because
            // their members are read here. The exception and the originator type are also kept on
            // the entry.
            ViewModels.ErrorModel em = new ViewModels.ErrorModel() { ErrorType = ViewModels.ErrorType.Error, ErrorMessage = OriginatorType.Name + " - " + exception.Message, Exception = exception, ClassType = OriginatorType };

            // Added before the event fires, so handlers already find the entry in AllErrors.
            AllErrors.Add(em);

            // The sender is the new ErrorModel and the event args are null, so handlers must take
            // the details from the sender. None of the AddStatusMessage overloads raise this
            // event.
            if (ExceptionCatchedEvent != null)
            {
                ExceptionCatchedEvent(em, null);
            }

        }

        /// <summary>
        /// Adds the error message of an exception that has no originator, and raises the ExceptionCatchedEvent.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public void AddErrorMessage(System.Exception exception)
        {
            ViewModels.ErrorModel em = new ViewModels.ErrorModel() { ErrorType = ViewModels.ErrorType.Error, ErrorMessage = exception.Message, Exception = exception };
            AllErrors.Add(em);
            ExceptionCatchedEvent?.Invoke(em, null);
        }

        /// <summary>
        /// Adds a new error message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void AddStatusMessage(string message) => AddStatusMessage(message, ViewModels.ErrorType.Error);

        /// <summary>
        /// Adds a new message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="messageType">Type of the message.</param>
        public void AddStatusMessage(string message, ViewModels.ErrorType messageType)
        {
            // No originator prefix and no event, even when messageType is Error.
            AllErrors.Add(new ViewModels.ErrorModel() { ErrorType = messageType, ErrorMessage = message });
        }

        /// <summary>
        /// Adds a new message, identifing also the type of the class that created the message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="messageType">Type of the message.</param>
        /// <param name="OriginatorType">Type of the originator.</param>
        public void AddStatusMessage(string message, ViewModels.ErrorType messageType, System.Type OriginatorType)
        {
            // A null originator gives the bare message. The prefix uses " - " with spaces, as in
            // AddErrorMessage, and ClassType is not set on the entry.
            if (OriginatorType != null)
            {
                AllErrors.Add(new ViewModels.ErrorModel() { ErrorType = messageType, ErrorMessage = OriginatorType.Name + " - " + message });
            }
            else
            {
                AllErrors.Add(new ViewModels.ErrorModel() { ErrorType = messageType, ErrorMessage = message });
            }
        }

        /// <summary>
        /// Adds a new message, identifing also the type of the class that created the message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="type">Type of the message.</param>
        /// <param name="xmlNode">The originator - like a class or XML node name.</param>
        public void AddStatusMessage(string message, ViewModels.ErrorType type, string xmlNode)
        {
            // A null or empty originator gives the bare message. This overload joins with "-" and
            // no spaces, so "Reader" and "done" give "Reader-done", while the Type overload gives
            // "Reader - done".
            if (!string.IsNullOrEmpty(xmlNode))
            {
                AllErrors.Add(new ViewModels.ErrorModel() { ErrorType = type, ErrorMessage = xmlNode + "-" + message });
            }
            else
            {
                AllErrors.Add(new ViewModels.ErrorModel() { ErrorType = type, ErrorMessage = message });
            }
        }
        #endregion
    }
}

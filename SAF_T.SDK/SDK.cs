/*
 * Builds a declaration XML in stages. The constructor prepares a header view model and a fresh
 * temporary directory. Each Add method passes one data section, with that shared view model, to a
 * section class's WriteDataToExcel, and takes effect only on its first call. Generate requires
 * AddHeader to have run, fills every missing section with an empty template, then runs the static
 * CreateXML path, which checks authorisation, generates, post-processes and validates the XML, and
 * writes companion files beside it.
 */
using SAF_T.Common;
using SAF_T.Common.Helpers;
using SAF_T.DataModel;
using SAF_T.DataModel.ViewModels;
using SAF_T.FlatModels;
using SAF_T.Infrastructure;
using SAF_T.SagaProvider.Implementations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SAF_T.SDK
{
	/// <summary>
	/// Clasa SDK se foloseste pentru a genera XML prin accesarea metodelor aferente
	/// si respectand ordinea invocarii acestora.
	/// </summary>
	public class SDK
	{
		#region Atributes

		/// <summary>
		/// Shared state for the whole run: the constructor sets paths and defaults, AddHeader
		/// copies header fields into it, every section writer receives it, and Generate passes it
		/// to CreateXML.
		/// </summary>
		private XMLHeaderVM _vm;
		/// <summary>
		/// Set only by the first AddHeader call; Generate throws while it is false.
		/// </summary>
		private bool _isHeaderAdded;
		/// <summary>
		/// Names of Add methods already run, used by IsSourceNodeNotAdded as a once-only guard per
		/// section.
		/// </summary>
		private List<string> _nodes = new List<string>();

		#endregion Atributes

		#region Constructor

		/// <summary>
		/// Constructorul cer ca parametrii de intrare urmatoarele: <br />
		/// <br />
		/// TempPath - Calea fizica unde fisierele temporare vor fi stocate. In aceasta cale se creaza <br /> 
		///            un director temporar nou la apelul constructorului. <br />
		/// <br />
		/// OutputPath - Calea fizica unde se va genera declaratia D406 <br />
		/// <br />
		/// Se apeleaza metoda GetComputerID care returneaza ComputerID-ul echipamentului. <br />
		/// </summary>
		public SDK(
			string TempPath,
			string OutputPath)
		{
			// The temporary directory must already exist because the constructor creates a
			// subdirectory inside it.
			if (!Directory.Exists(TempPath))
			{
				throw new Exception("Director temporar invalid sau inexistent!");
			}

			// A null or empty OutputPath skips this check and is stored as is; only a non-empty
			// path must exist.
			if (!string.IsNullOrEmpty(OutputPath) && !Directory.Exists(OutputPath))
			{
				throw new Exception("Directorul de stocare a declaratie D406 este invalid sau inexistent!");
			}

			_vm = new XMLHeaderVM();
			_vm.ComputerID = ComputerHelper.GetComputerID();
			_vm.ExcelType = ".xlsx";
			// Each instance gets its own GUID-named subdirectory, e.g. TempPath C:\tmp gives
			// C:\tmp\ followed by a new GUID, so two SDK objects sharing one TempPath get separate
			// directories; both path properties point at it.
			_vm.PathToExcelsExportedFromSaga = Path.Combine(TempPath, Guid.NewGuid().ToString());
			_vm.PathToInputFiles = _vm.PathToExcelsExportedFromSaga;
			_vm.PathWhereToSaveXMLFile = OutputPath;
			_vm.IsValidatingXML = true;
			_vm.IsCheckingContentXML = true;
			// Holds only until AddHeader overwrites it with the header model's
			// DefaultCurrencyCode.
			_vm.DefaultCurrencyCode = "RON";
			Directory.CreateDirectory(_vm.PathToExcelsExportedFromSaga);
		}

		/// <summary>
		/// Returneaza identificatorul unic al echipamentului.
		/// </summary>
		/// <returns></returns>
		public string GetComputerID()
		{
			// Queries the helper again on each call rather than returning the value stored in _vm.
			return ComputerHelper.GetComputerID();
		}

		#endregion Constructor

		#region Helpers

		/// <summary>
		/// Se verifica daca metodele de tip Add au fost apelate,
		/// pentru a nu se crea duplicate in excel.
		/// </summary>
		/// <param name="Name"></param>
		/// <returns></returns>
		private bool IsSourceNodeNotAdded(string Name)
		{
			// The key is the calling method's name from MethodBase.GetCurrentMethod, e.g.
			// "AddCustomers"; the first call records it and returns true, and any later call
			// returns false, so a section is written once and later data for it is dropped.
			if (!_nodes.Contains(Name))
			{
				_nodes.Add(Name);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Passes data to every section Add method except AddHeader; sections the caller already
		/// added are skipped by the once-only guard, so only missing sections receive these
		/// templates.
		/// </summary>
		private void PopulateEmptyTemplates()
		{
			#region Analysis

			// Analysis gets one row whose four fields hold the strings "1" to "4" instead of an
			// empty list.
			AddAnalysis(new List<FlatAnalysisTypeTable>
			{
				new FlatAnalysisTypeTable()
				{
					AnalysisID = "1",
					AnalysisIDDescription = "2",
					AnalysisType = "3",
					AnalysisTypeDescription = "4",
				},
			});

			#endregion Analysis

			#region Assets

			AddAssets(new FlatAssetEntries()
			{
				FlatAssetsAsset = new List<FlatAssetsAsset>(),
				FlatAssetsAssetSupplier = new List<FlatAssetsAssetSupplier>(),
				FlatAssetsAssetValuation = new List<FlatAssetsAssetValuation>()
			});

			AddAssetTransactions(new List<FlatAssetTransactionsAssetTransaction>());

			#endregion Assets

			AddCompanyHeaderStructure(new List<FlatCompanyHeaderStructure>());

			AddCustomers(new List<FlatCustomer>());

			AddGeneralLedgerAccounts(new List<FlatGeneralLedgerAccount>());

			#region GLE

			// General ledger entries get one entry with empty journal, transaction and line lists
			// and a default totals object, rather than an empty outer list.
			AddGeneralLedgerEntries(new List<FlatGeneralLedgerEntries> {
					new FlatGeneralLedgerEntries {
						FlatGeneralLedgerEntriesJournals = new List<FlatGeneralLedgerEntriesJournal> (),
						FlatGeneralLedgerEntriesTransactions = new List<FlatGeneralLedgerEntriesTransaction>(),
						FlatGeneralLedgerEntriesTransactionLines = new List<FlatGeneralLedgerEntriesTransactionLine>(),
						FlatGeneralLedgerEntriesTotals = new FlatGeneralLedgerEntriesTotals(),
							}
						});

			#endregion GLE

			AddMovementOfGoods(new List<FlatMovementOfgoodsEntries>());

			AddMovementTypeTable(new List<FlatMovementTypeTable>());

			AddOwners(new List<FlatOwners>());

			AddPayments(new List<FlatPayment>());

			AddPaymentLine(new List<FlatPaymentLine>());

			AddPhysicalStock(new List<FlatPhysicalStock>());

			AddProducts(new List<FlatProduct>());

			AddPurchaseInvoiceLine(new List<FlatPurchaseInvoiceLine>());

			AddPurchaseInvoices(new List<FlatPurchaseInvoice>());

			AddSalesInvoiceLine(new List<FlatSalesInvoiceLine>());

			AddSalesInvoices(new List<FlatSalesInvoice>());

			AddSelectionCriteriaStructure(new List<FlatSelectionCriteriaStructure>());

			AddSuppliers(new List<FlatSupplier>());

			AddTaxTable(new List<FlatTaxTable>());

			AddUOMTable(new List<FlatUOMTable>());
		}

		/// <summary>
		/// Progress callback used by Generate; it ignores the message and progress value and
		/// returns 0, so Generate reports no progress to its caller.
		/// </summary>
		private static int ProcesMessagesFromGeneratorAndValidator(string Message, int Progress)
		{
			return 0;
		}

		#endregion Helpers

		#region Call Process

		/// <summary>
		/// Creaza XML-ul bazat pe viewModel-ul trimis si actualizeaza progresul de validare. Poate returna erori.
		/// </summary>
		/// <param name="viewModel"></param>
		/// <param name="UpdateProgress"></param>
		/// <returns></returns>
		public static int CreateXML(
			XMLHeaderVM viewModel,
			Func<string, int, int> UpdateProgress)
		{
			// Blocks on the asynchronous authorisation call through .Result; the message is
			// printed whatever the outcome, and an unauthorised computer ends the run with -7
			// before anything is generated.
			var isComputerAuthorised = HttpHelper.IsComputerAuthorised(viewModel.ComputerID, null, false).Result;
			Console.WriteLine(isComputerAuthorised.Message);
			if (!isComputerAuthorised.IsAuthorised)
				return -7;

			// Apart from -7, the result is -8 if writing the test copy fails, otherwise the number
			// of status messages, where 0 means none.
			return CreateAuthorisedXML(viewModel, UpdateProgress);
		}

		/// <summary>
		/// The steps that CreateXML runs once the licence check has passed.
		/// </summary>
		internal static int CreateAuthorisedXML(
			XMLHeaderVM viewModel,
			Func<string, int, int> UpdateProgress)
		{
			UpdateProgress("Generatorul XML se initializeaza...", 0);

			// The returned output path is what the later steps post-process, validate, copy and
			// name their companion files after.
			var outputFile = Generator.Generate(viewModel, UpdateProgress, true);

			// Post-processing runs before validation, so validation sees the post-processed file.
			Generator.PostProcess(viewModel, UpdateProgress, outputFile);

			// Validation errors are added to the view model as ErrorType.Error messages alongside
			// whatever messages it already holds; they are counted below, not thrown.
			if (viewModel.IsValidatingXML == true)
			{
				// Call XSD
				var errors = Validator.Validate(viewModel, outputFile, UpdateProgress).ToList();

				foreach (var error in errors)
				{
					viewModel.AddStatusMessage(error, ErrorType.Error);
				}
			}

			// For the "d406t" type the file is copied line by line to a sibling, e.g. out.xml to
			// out-test.xml, with the d406 namespace string rewritten to the d406t one; the
			// original file is left unchanged.
			if (viewModel.DeclarationType == "d406t")
			{
				try
				{
					UpdateProgress("Se creaza xml-ul pentru serverul de test", 99);

					using (StreamReader reader = File.OpenText(outputFile))
					{
						using (StreamWriter writer = new StreamWriter(outputFile.Replace(".xml", "-test.xml")))
						{
							string line = null;

							while ((line = reader.ReadLine()) != null)
							{
								if (line.Contains("mfp:anaf:dgti:d406:declaratie:v1"))
								{
									line = line.Replace(
										"mfp:anaf:dgti:d406:declaratie:v1",
										"mfp:anaf:dgti:d406t:declaratie:v1");
								}

								writer.WriteLine(line);
							}
						}
					}
				}
				catch (Exception)
				{
					// A failure while copying returns -8 at once, so no validation-messages file
					// is written for that run.
					return -8;
				}
			}

			// Every message held by the view model counts here, not only the XSD errors added
			// above.
			var errorMessages = viewModel.GetSortedErrorsByPriority();

			if (errorMessages.Count > 0)
			{
				UpdateProgress(string.Format("In urma procesului de validare au rezultat {0} mesaje!", errorMessages.Count), 100);

				// Written next to the output as -validation-messages.txt only when there is at
				// least one message.
				StreamWriter validationFileWriter = new StreamWriter(File.Create(outputFile.Replace(".xml", "-validation-messages.txt")));

				foreach (var errorMessage in errorMessages)
				{
					// Each entry is the numeric ErrorType, a bar and the text; WriteLine plus
					// Environment.NewLine leaves a blank line after each entry.
					validationFileWriter.WriteLine($"{(int)errorMessage.ErrorType} | {errorMessage.ErrorMessage}{Environment.NewLine}");
				}

				validationFileWriter.Dispose();

				// The VALIDATION: prefix with the XML path is sent last, at progress 100, after
				// the messages file is closed.
				UpdateProgress($"VALIDATION:{outputFile}", 100);
			}

			return errorMessages.Count;
		}

		public void Generate()
		{
			if (_isHeaderAdded == false)
			{
				throw new Exception("Inainte de a apela metoda Generate() " +
					"trebuie sa apelati obligatoriu metoda AddHeader(List<FlatHeader> Model) " +
					"si sa transmiteti datele companiei pentru care se face generarea!");
			}
			// Templates are filled before CreateXML so every section has data; afterwards every
			// Add method is registered and further calls do nothing.
			PopulateEmptyTemplates();
			// The CreateXML result code is discarded here, and Generate returns nothing.
			CreateXML(_vm, ProcesMessagesFromGeneratorAndValidator);
		}

		#endregion Call Process

		#region Section Procesors

		/// <summary>
		/// Copies the header fields into the shared view model before writing, so later sections
		/// and CreateXML see them; a second call changes nothing and the first header stays.
		/// </summary>
		public void AddHeader(FlatHeader Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				_vm.TaxEntity = Model.TaxEntity;
				_vm.TaxAccountingBasis = Model.TaxAccountingBasis;
				_vm.AuditFileVersion = Model.AuditFileVersion;
				_vm.AuditFileCountry = Model.AuditFileCountry;
				_vm.AuditFileRegion = Model.AuditFileRegion;
				_vm.DefaultCurrencyCode = Model.DefaultCurrencyCode;
				_vm.HeaderComment = Model.HeaderComment;
				_vm.SegmentIndex = Model.SegmentIndex;
				_vm.TotalSegmentsInSequence = Model.TotalSegmentsInSequence;

				_isHeaderAdded = true;

				new Header().WriteDataToExcel(_vm,
					new List<FlatHeader>
					{
						Model
					});
			}
		}

		public void AddAnalysis(List<FlatAnalysisTypeTable> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new AnalysisTypeTable().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddAssets(FlatAssetEntries Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				// The single assets model is wrapped in a one-item list, as AddHeader does with
				// its model.
				new Assets().WriteDataToExcel(_vm,
					new List<FlatAssetEntries>
					{
						Model
					});
			}
		}

		public void AddAssetTransactions(List<FlatAssetTransactionsAssetTransaction> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new AssetTransactions().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddCompanyHeaderStructure(List<FlatCompanyHeaderStructure> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new CompanyHeaderStructure().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddCustomers(List<FlatCustomer> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new Customers().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddGeneralLedgerAccounts(List<FlatGeneralLedgerAccount> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new GeneralLedgerAccounts().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddGeneralLedgerEntries(List<FlatGeneralLedgerEntries> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new GeneralLedgerEntries().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddMovementOfGoods(List<FlatMovementOfgoodsEntries> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new MovementOfGoods().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddMovementTypeTable(List<FlatMovementTypeTable> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new MovementTypeTable().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddOwners(List<FlatOwners> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new Owners().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddPayments(List<FlatPayment> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new Payments().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddPaymentLine(List<FlatPaymentLine> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new PaymentLine().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddPhysicalStock(List<FlatPhysicalStock> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new PhysicalStock().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddProducts(List<FlatProduct> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new Products().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddPurchaseInvoiceLine(List<FlatPurchaseInvoiceLine> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new PurchaseInvoiceLine().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddPurchaseInvoices(List<FlatPurchaseInvoice> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new PurchaseInvoices().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddSalesInvoiceLine(List<FlatSalesInvoiceLine> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new SalesInvoiceLine().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddSalesInvoices(List<FlatSalesInvoice> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new SalesInvoices().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddSelectionCriteriaStructure(List<FlatSelectionCriteriaStructure> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new SelectionCriteriaStructure().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddSuppliers(List<FlatSupplier> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new Suppliers().WriteDataToExcel(_vm, Model);
			}
		}

		public void AddTaxTable(List<FlatTaxTable> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new TaxTable().WriteDataToExcel(_vm, Model);
			}
		}

		/// <summary>
		/// Like the other section methods, calling this after Generate has no effect, because
		/// PopulateEmptyTemplates has already recorded its name.
		/// </summary>
		public void AddUOMTable(List<FlatUOMTable> Model)
		{
			if (IsSourceNodeNotAdded(MethodBase.GetCurrentMethod().Name))
			{
				new UOMTable().WriteDataToExcel(_vm, Model);
			}
		}

		#endregion Section Procesors
	}
}

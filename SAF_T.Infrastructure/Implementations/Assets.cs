/*
 * Reads fixed-asset master data from the Assets, AssetSuppliers and AssetValuations sheets of an
 * Excel workbook and stores it in the audit file's master files. Suppliers and valuations are
 * attached to assets by AssetID, and extraordinary depreciation lines are attached to valuations
 * by LineID. Rows that match no parent are dropped and raise one of four static warning flags.
 * ProcessAuditFile clears the flags before reading and reports them afterwards through
 * AddMissingLinksMessages. Because the flags are static, every instance shares them, and they hold
 * whatever the most recent read set.
 */
using Syncfusion.XlsIO;
using SAF_T.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using SAF_T.DataModel;
using SAF_T.Core.Validations;
using SAF_T.Infrastructure.Extensions;
using System.IO;

namespace SAF_T.Infrastructure.Implementations
{
    class Assets : Interfaces.IProcessor
    {
		/// <summary>
		/// Static flags, one per kind of unlinked row, set during reading and turned into warnings
		/// by AddMissingLinksMessages.
		/// </summary>
		private static bool _suppliersWOAssets;
		private static bool _assetsWOValuations;
		private static bool _valuationsWOAssets;
		private static bool _depreciationLinesWOValuations;

		private void ClearWarnings()
		{
			_suppliersWOAssets = false;
			_assetsWOValuations = false;
			_valuationsWOAssets = false;
			_depreciationLinesWOValuations = false;
		}

		public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
		{
			try
			{
				// Reset first so warnings left from a previously processed file are not reported
				// again for this one.
				ClearWarnings();
				InvalidEnumValues.CurrentFileProcessed = "Assets";
				string sheetpath = Path.Combine(HeaderInfo.PathToInputFiles, "Assets" + HeaderInfo.ExcelType);
				if (Helper.ShouldSkipNode(GetType().Name, HeaderInfo.HeaderComment, ""))
				{
					// A skipped node still gets an empty array rather than null, so later code can
					// enumerate Assets.
					File.MasterFiles.Assets = new List<AuditFileMasterFilesAsset>().ToArray();
					return;
				}

				File.MasterFiles.Assets = ComplexTypeReader.Read<AuditFileMasterFilesAsset>(sheetpath
						).ToArray() ?? new List<AuditFileMasterFilesAsset>().ToArray();
				// Must run after the read, since the flags it checks are set while the sheets are
				// read.
				AddMissingLinksMessages(HeaderInfo);
			}
			catch (Exception ex)
			{
				// Exceptions are recorded on HeaderInfo instead of being rethrown, so processing
				// of other files can continue.
				HeaderInfo.AddErrorMessage(ex, this.GetType());
				}
			}

		public static IEnumerable<AuditFileMasterFilesAsset> Read(IWorkbook workbook, string filePath)
		{
			var resultList = new List<AuditFileMasterFilesAsset>();
			var assets = ReadAssets(workbook, filePath);
			var assetSuppliers = ReadAssetSuppliers(workbook, filePath);
			var valuations = ReadAssetValuations(workbook, filePath);

			foreach (var asset in assets)
			{
				// Each asset scans the full supplier and valuation lists, so rows whose ParentID
				// matches no AssetID are never attached.
				var suppliers = assetSuppliers.Where(a => a.ParentID == asset.AssetID);
				var vals = valuations.Where(a => a.ParentID == asset.AssetID);
				resultList.Add(CompleteAsset(asset, suppliers.ToList(), vals.ToList()));
            }

			// Checked on assets, which are the same objects CompleteAsset filled in. An asset
			// whose valuation rows all lack data ends up with an empty array and is flagged.
			_assetsWOValuations = assets.Any(a => a.Valuations == null || !a.Valuations.Any());
			// Only data-bearing valuations are compared, using the element type's equality,
			// against those actually attached to some asset.
			_valuationsWOAssets = valuations.Where(av => av.HasData()).Except(resultList.Where(r => r.Valuations != null).SelectMany(r => r.Valuations)).Any();
			_suppliersWOAssets = assetSuppliers
				.Where(ass => ass.HasData()).Except(resultList.Where(r => r.AssetSupplier != null).SelectMany(r => r.AssetSupplier)).Any();
			return resultList;
		}

		private static List<AuditFileMasterFilesAsset> ReadAssets(IWorkbook workbook, string filePath)
		{
			IWorksheet currentWorksheet = workbook.Worksheets["Assets"];
			var debugFile = $"{filePath}, sheet-ul Assets";
			var lastRow = currentWorksheet.GetLastRowIndex(debugFile);
			var result = new List<AuditFileMasterFilesAsset>();
			// The sheet is read only when lastRow is above 1, so a sheet holding nothing past its
			// first row yields an empty list.
			if (lastRow > 1)
			{
				var assets = currentWorksheet.ExportData<AuditFileMasterFilesAsset>(1, 1, lastRow, currentWorksheet.GetLastColumnIndex(debugFile), AuditFileMasterFilesAsset.Mappings);
				result.AddRange(assets);
			}
            return result;
		}


		private static List<AuditFileMasterFilesAssetAssetSupplier> ReadAssetSuppliers(IWorkbook workbook, string filePath)
		{
			IWorksheet currentWorksheet = workbook.Worksheets["AssetSuppliers"];
			var debugFile = $"{filePath}, sheet-ul AssetSuppliers";
			var lastRow = currentWorksheet.GetLastRowIndex(debugFile);
			var result = new List<AuditFileMasterFilesAssetAssetSupplier>();
			if (lastRow > 1)
			{
				var lastCol = currentWorksheet.GetLastColumnIndex(debugFile);
				var suppliers = currentWorksheet.ExportData<AuditFileMasterFilesAssetAssetSupplier>(1, 1, lastRow, lastCol, AuditFileMasterFilesAssetAssetSupplier.Mappings);
				result.AddRange(suppliers);
			}
            return result;
		}

		private static List<AuditFileMasterFilesAssetValuation> ReadAssetValuations(IWorkbook workbook, string filePath)
		{
			IWorksheet currentWorksheet = workbook.Worksheets["AssetValuations"];
			var debugFile = $"{filePath}, sheet-ul AssetValuations";
			var lastRow = currentWorksheet.GetLastRowIndex(debugFile);
			var result = new List<AuditFileMasterFilesAssetValuation>();
			if (lastRow > 1)
			{
				var lastCol = currentWorksheet.GetLastColumnIndex(debugFile);
				var valuations = currentWorksheet.ExportData<AuditFileMasterFilesAssetValuation>(1, 1, lastRow, lastCol, AuditFileMasterFilesAssetValuation.Mappings);
				// The same rows are exported a second time as depreciation lines, so one row can
				// carry both valuation and depreciation columns.
				var depreciations = currentWorksheet.ExportData<AuditFileMasterFilesAssetValuationExtraordinaryDepreciationForPeriod>(1, 1, lastRow, lastCol, AuditFileMasterFilesAssetValuationExtraordinaryDepreciationForPeriod.Mappings);
				// Only valuations are deduplicated. Depreciation rows exported from the same row
				// range are kept as they are.
				valuations.RemoveDuplicates();

				
				// Left outer join on LineID. If valuations L1 and L2 exist and two depreciation
				// rows have parent L1, L1 gets both, while L2's group is null through
				// DefaultIfEmpty.
				result.AddRange(valuations.GroupJoin(depreciations.GroupByParentID()
															, avl => avl.LineID
															, dl => dl.Key
														   , (avl, groupedDepreciationLines) => new { avl, groupedDepreciationLines })
														   .SelectMany(a => a.groupedDepreciationLines.DefaultIfEmpty()
														   , (a, gdl) => CompleteValuationLine(a.avl, gdl?.ToList())));
				// Set when a data-bearing depreciation line was attached to no valuation, which
				// happens when its parent ID matched no LineID.
				_depreciationLinesWOValuations = depreciations.Where(d => d.HasData()).Except(result.Where(r => r.ExtraordinaryDepreciationsForPeriod != null).SelectMany(r => r.ExtraordinaryDepreciationsForPeriod)).Any();
			}
            return result;
		}

		private static AuditFileMasterFilesAssetValuation CompleteValuationLine(AuditFileMasterFilesAssetValuation valuationLine, List<AuditFileMasterFilesAssetValuationExtraordinaryDepreciationForPeriod> depreciations)
		{
			// FixChoices runs on every valuation, including those without depreciation lines.
			valuationLine.FixChoices();
			// A null list comes from an unmatched join and leaves
			// ExtraordinaryDepreciationsForPeriod untouched.
			if (depreciations != null)
			{
				valuationLine.ExtraordinaryDepreciationsForPeriod = depreciations
																  .Where(d => d.HasData())
																  .ToArray();
			}

			return valuationLine;
		}

		private static AuditFileMasterFilesAsset CompleteAsset(AuditFileMasterFilesAsset asset, List<AuditFileMasterFilesAssetAssetSupplier> suppliers, List<AuditFileMasterFilesAssetValuation> valuations)
		{
			// Rows without data are filtered out, so an asset with no matching rows gets empty
			// arrays rather than null.
			asset.AssetSupplier = suppliers.Where(s => s.HasData()).ToArray();
			asset.Valuations = valuations.Where(v => v.HasData()).ToArray();
			return asset;
		}

		private void AddMissingLinksMessages(XMLHeaderVM HeaderInfo)
		{
			// Each set flag adds exactly one warning, however many rows caused it. The messages
			// are in Romanian, like the sheet labels used in the debug strings.
			if (_assetsWOValuations)
			{
				HeaderInfo.AddStatusMessage("Exista intrari de tip Asset pe sheet-ul Assets care nu sunt legate de nici un Valuation de pe sheet-ul AssetValuations prin coloana de legatura AssetID!", DataModel.ViewModels.ErrorType.Warning, GetType());
            }
			if (_depreciationLinesWOValuations)
			{
				HeaderInfo.AddStatusMessage("Exista intrari de tip ExtraordinaryDepreciationForPeriod care nu sunt legate de un Valuation prin coloana de legatura LineID pe sheet-ul AssetValuations! Aceste intrari nu vor fi prezente in XML-ul generat!", DataModel.ViewModels.ErrorType.Warning, GetType());
            }
			if (_valuationsWOAssets)
			{
				HeaderInfo.AddStatusMessage("Exista intrari de tip Valuation pe sheet-ul AssetValuations care nu sunt legate de un Asset de pe sheet-ul Assets prin coloana de legatura AssetID! Aceste intrari nu vor fi prezente in XML-ul generat!", DataModel.ViewModels.ErrorType.Warning, GetType());
            }
			if (_suppliersWOAssets)
			{
				HeaderInfo.AddStatusMessage("Exista intrari de tip AssetSupplier pe sheet-ul AssetSuppliers care nu sunt legate de un Asset de pe sheet-ul Assets prin coloana de legatura AssetID! Aceste intrari nu vor fi prezente in XML-ul generat!", DataModel.ViewModels.ErrorType.Warning, GetType());
            }
		}
	}
}

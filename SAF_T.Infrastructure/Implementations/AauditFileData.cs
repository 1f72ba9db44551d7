/*
 * Builds the audit file's header, either from values already held on HeaderInfo (UI mode) or from
 * the first row of the Header workbook in the input folder. In the workbook case, that row's
 * values are first copied onto HeaderInfo, and File.Header is then filled from HeaderInfo in both
 * cases. Any exception is passed to HeaderInfo.AddErrorMessage and not rethrown, so File.Header
 * can be left partly filled. The static Read turns a worksheet range into AuditFileHeader objects.
 */
#region

using SAF_T.Infrastructure.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SAF_T.Core;
using SAF_T.Core.Validations;
using SAF_T.DataModel;
using Syncfusion.XlsIO;

#endregion

namespace SAF_T.Infrastructure.Implementations
{
    internal class AauditFileData : IProcessor
    {
        public void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File)
        {
            try
            {
                File.Header = new AuditFileHeader();
                // In UI mode the flag stays true; otherwise it is replaced below by the workbook
                // row's value.
                var TaxAccountingBasisSpecified = HeaderInfo.IsUiMode;
                if (!HeaderInfo.IsUiMode)
                {
                    // The static name is shared by every processor, so it is set before this read,
                    // as each processor overwrites it.
                    InvalidEnumValues.CurrentFileProcessed = "Header";
                    // Only the first row is used, and a sheet with no rows gives a null headerRow.
                    var headerRow = ComplexTypeReader
                        .Read<AuditFileHeader>(
                            Path.Combine(HeaderInfo.PathToInputFiles, $"Header{HeaderInfo.ExcelType}")).FirstOrDefault();
                    // Without a row the flag becomes false.
                    TaxAccountingBasisSpecified = headerRow?.TaxAccountingBasisSpecified ?? false;
                    HeaderInfo.TaxEntity = headerRow?.TaxEntity;
                    // Without a row this falls back to the name of member A, so the Enum.Parse
                    // below still gets a valid name.
                    HeaderInfo.TaxAccountingBasis = headerRow?.TaxAccountingBasis.ToString() ?? AuditFileHeaderTaxAccountingBasis.A.ToString();
                    HeaderInfo.AuditFileVersion = headerRow?.AuditFileVersion;
                    HeaderInfo.DefaultCurrencyCode = headerRow?.DefaultCurrencyCode;
                    HeaderInfo.HeaderComment = headerRow?.HeaderComment;
                    HeaderInfo.AuditFileCountry = headerRow?.AuditFileCountry;
                    HeaderInfo.AuditFileRegion = headerRow?.AuditFileRegion;
                    HeaderInfo.SegmentIndex = headerRow?.SegmentIndex;
                    HeaderInfo.TotalSegmentsInSequence = headerRow?.TotalSegmentsInsequence;
                }

                File.Header.TaxEntity = HeaderInfo.TaxEntity;
                // Enum.Parse throws on a string that names no member, for example a bad value from
                // UI mode; the catch then leaves only TaxEntity set.
                File.Header.TaxAccountingBasis = Enum.Parse<AuditFileHeaderTaxAccountingBasis>(HeaderInfo.TaxAccountingBasis);
                File.Header.TaxAccountingBasisSpecified = TaxAccountingBasisSpecified;
                File.Header.AuditFileVersion = HeaderInfo.AuditFileVersion;
                File.Header.AuditFileCountry = HeaderInfo.AuditFileCountry;
                File.Header.AuditFileRegion = HeaderInfo.AuditFileRegion;
                // Stamped with the local time of processing, not taken from any input.
                File.Header.AuditFileDateCreated = DateTime.Now;
                File.Header.SoftwareCompanyName = HeaderInfo.SoftwareCompanyName;
                File.Header.SoftwareID = HeaderInfo.SoftwareID;
                File.Header.SoftwareVersion = HeaderInfo.SoftwareVersion;
                File.Header.DefaultCurrencyCode = HeaderInfo.DefaultCurrencyCode;
                File.Header.HeaderComment = HeaderInfo.HeaderComment;
                File.Header.SegmentIndex = HeaderInfo.SegmentIndex;
                File.Header.TotalSegmentsInsequence = HeaderInfo.TotalSegmentsInSequence;
            }
            catch (Exception ex)
            {
                HeaderInfo.AddErrorMessage(ex, GetType());
            }
        }

        public static IEnumerable<AuditFileHeader> Read(IWorksheet worksheet, int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex)
        {
            var items = new List<AuditFileHeader>();
            // When lastRowIndex is 1 or less, nothing is exported and an empty list is returned.
            if (lastRowIndex > 1)
            {
                // Unlike the table reader, this passes AuditFileHeader.Mappings and keeps every
                // exported row without a HasData filter.
                var values = worksheet.ExportData<AuditFileHeader>(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex, AuditFileHeader.Mappings);
                items.AddRange(values.ToList());
            }
            return items;
        }
    }
}

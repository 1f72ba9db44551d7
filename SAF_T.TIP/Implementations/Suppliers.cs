/*
 * Builds the supplier list from the client's Suppliers Excel export. LoadData honours the skip
 * setting, checks that the file exists, keeps valid supplier rows and reshapes them into a table
 * of registration number, name, city, country, account and opening and closing balances for the
 * base MapData to turn into FlatSupplier objects. Balances come from two amount columns with their
 * sign flipped. Rows whose only amounts sit in two other columns get empty balances and a warning.
 * FixData then shortens country names and encodes the IDs.
 */
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;

using Syncfusion.XlsIO;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SAF_T.TIP.Implementations
{
    public class Suppliers : BaseWriter<FlatSupplier>, ITipWriter
    {
        public const int baseColumnIndex = 0;

        /// <summary>
        /// Returns null, not an empty DataSet, when the node is skipped or the file is missing, and
        /// the missing-file case also records an error status. Source columns are read by position:
        /// 1 is the account suffix, 2 the name, 3 the registration number, 4 the city, and 7 and 10
        /// the opening and closing amounts. Columns 6 and 9 are read only when those two amounts
        /// are both zero.
        /// </summary>
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            List<string> fileNames = new List<string>() { "Suppliers" };
            // When Core.Helper.ShouldSkipNode returns true for this class name and header comment,
            // nothing is loaded.
            if (Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, ""))
            {
                return null;
            }

            string msg = Helper.CheckMandatoryFileExists(headerInfo.PathToTipClientDirectory, fileNames, headerInfo.ExcelType, this);

            if (!string.IsNullOrEmpty(msg))
            {
                headerInfo.AddStatusMessage(msg, DataModel.ViewModels.ErrorType.Error);
                return null;
            }

            // An export with no valid supplier lines gives an empty sheet.
            using ExcelEngine engine = new();
            // Rows failing IsLegitSupplierRow are dropped before reshaping, and the filtered
            // table's column types seed the new table's text columns.
            DataTable suppliersTable = Helper.Filter(GeneralLedgerEntries.GetData(headerInfo, engine.Excel, "Suppliers", true, 0, null), IsLegitSupplierRow);
            DataTable agregatTable = new DataTable();

            agregatTable.Columns.Add("RegistrationNumber", suppliersTable.Columns[3].DataType);
            agregatTable.Columns.Add("Name", suppliersTable.Columns[2].DataType);
            agregatTable.Columns.Add("City", suppliersTable.Columns[4].DataType);
            agregatTable.Columns.Add("Country", suppliersTable.Columns[5].DataType);
            agregatTable.Columns.Add("AccountID", suppliersTable.Columns[1].DataType);

            agregatTable.Columns.Add("OpeningDebitBalance", typeof(double));
            agregatTable.Columns.Add("OpeningCreditBalance", typeof(double));
            agregatTable.Columns.Add("ClosingDebitBalance", typeof(double));
            agregatTable.Columns.Add("ClosingCreditBalance", typeof(double));
            // The account root carries over between rows. A non-empty column 0 replaces it after
            // the words are stripped and trimmed, and rows with a blank column 0 reuse the last
            // value, starting from "401".
            string contSystemRollOver = "401";

            foreach (DataRow row in suppliersTable.Rows)
            {
                if (!string.IsNullOrEmpty(row[baseColumnIndex].ToString()))
                {
                    contSystemRollOver = row[baseColumnIndex].ToString();
                    contSystemRollOver = contSystemRollOver.Replace("Intercompany", "").Replace("Interompnay", "").Trim();
                }

                DataRow newRow = agregatTable.NewRow();

                newRow["RegistrationNumber"] = row[3];
                newRow["Name"] = row[2];
                newRow["City"] = row[4];

                // The first two characters of the registration number, or the whole of a shorter
                // one; IsLegitSupplierRow only rejects empty ones.
                string country = string.Concat(row[3].ToString().Take(2));
                // A prefix containing a digit is read as a bare domestic code, so the country
                // becomes "RO"; letters are kept as the country.
                if (country.Any(char.IsDigit))
                    country = "RO";

                newRow["Country"] = country;
                // The converted root and column 1 are joined with no separator; a null column 1
                // adds nothing.
                newRow["AccountID"] = Helper.ConvertAccountToRomanianAccountType(contSystemRollOver) + row[1]?.ToString();

                //Special case where supplier or client is not detected  in nomenclator we should use 'Intercompany' as name
                if (newRow["Name"].ToString().Contains("(blank)"))
                    newRow["Name"] = "Intercompany";
                // Missing amounts count as zero, and both amounts are negated, so a negative
                // source value becomes a positive credit balance; for example, -250.5 becomes
                // 250.5.
                var opening = row[7].Equals(DBNull.Value) ? 0 : Convert.ToDouble(row[7]);
                var closing = row[10].Equals(DBNull.Value) ? 0 : Convert.ToDouble(row[10]);
                opening *= -1;
                closing *= -1;

                if(opening == 0 && closing == 0)
                {
                    var openingDebTurn = row[6].Equals(DBNull.Value) ? 0 : Convert.ToDouble(row[6]);
                    var closingDebTurn = row[9].Equals(DBNull.Value) ? 0 : Convert.ToDouble(row[9]);
                    // When both negated amounts are zero but column 6 or 9 is non-zero, the
                    // balance side cannot be set. All four balances are then left DBNull, a
                    // warning names the registration number, and the row is still added.
                    if (openingDebTurn != 0 || closingDebTurn != 0)
                    {
                        //set everything to null
                        newRow["OpeningDebitBalance"] = DBNull.Value;
                        newRow["ClosingDebitBalance"] = DBNull.Value;
                        newRow["OpeningCreditBalance"] = DBNull.Value;
                        newRow["ClosingCreditBalance"] = DBNull.Value;

                        headerInfo.AddStatusMessage($"Suppliers: Unable to detect OpeningDebit/OpeningCredit! Please review the conversion results for the entry with registration number: {newRow["RegistrationNumber"]} ! ", DataModel.ViewModels.ErrorType.Warning);

                        agregatTable.Rows.Add(newRow);
                        continue;
                    }
                }

                // On this path debit balances are set to 0 and only credit balances carry amounts.
                // Values within ±0.001 are written as exactly 0.
                newRow["OpeningDebitBalance"] = 0;
                newRow["ClosingDebitBalance"] = 0;

                newRow["OpeningCreditBalance"] = (opening < 0.001 && opening > -0.001) ? 0 : opening;                
                newRow["ClosingCreditBalance"] = (closing < 0.001 && closing > -0.001) ? 0 : closing;


                agregatTable.Rows.Add(newRow);
            }

            return new DataSet
            {
                Tables = { agregatTable }
            };
        }

        /// <summary>
        /// The country is shortened first because both ID encodings then receive that short
        /// country. SupplierID is encoded the same way as RegistrationNumber.
        /// </summary>
        public override List<FlatSupplier> FixData(XMLHeaderVM headerInfo, List<FlatSupplier> models)
        {
            foreach (FlatSupplier row in models)
            {
                row.Country = Helper.ConvertLongCountryToShortCountry(row.Country);
                row.SupplierID = Helper.EncodeCompanyID(row.SupplierID, row.Country);
                row.RegistrationNumber = Helper.EncodeCompanyID(row.RegistrationNumber, row.Country);
                row.AccountID = Helper.EncodeAccountID(row.AccountID);
            }
            return models;
        }

        /// <summary>
        /// Rejects rows with an empty registration number, rows whose registration number is the
        /// literal text "VAT registration number", and rows whose column 1 is "xxx".
        /// </summary>
        public static bool IsLegitSupplierRow(DataRow row)
        {
            return !string.IsNullOrEmpty(row[3].ToString()) && row[3].ToString() != "VAT registration number" && row[1].ToString() != "xxx";
        }
    }
}

/*
 * Reads the Customers workbook into one row per customer, then normalises country, IDs and account
 * for output. LoadData keeps only rows with a registration number, builds each AccountID from a GL
 * prefix carried down from earlier rows, and puts all balances on the debit side. FixData converts
 * the country before encoding the IDs that depend on it. IsLegitCustomerRow is shared with
 * GeneralLedgerAccounts, so both sections filter the customer rows the same way.
 */
using System.Collections.Generic;
using SAF_T.FlatModels;
using SAF_T.DataModel;
using System.Data;

using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;
using SAF_T.DataModel.ViewModels;
using System;
using Syncfusion.XlsIO;

namespace SAF_T.TIP.Implementations
{
    public class Customers : BaseWriter<FlatCustomer>, ITipWriter
    {
        /// <summary>
        /// Returns null when the section is skipped or the Customers file is missing. In the
        /// missing-file case, the error is first recorded in headerInfo's status messages.
        /// </summary>
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            if (SAF_T.Core.Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment))
            {
                return null;
            }

            var initialValidationError = Helper.CheckMandatoryFileExists(headerInfo.PathToTipClientDirectory, new() { "Customers" }, headerInfo.ExcelType, this);
            if (!string.IsNullOrEmpty(initialValidationError))
            {
                headerInfo.AddStatusMessage(initialValidationError, ErrorType.Error);
                return null;
            }

            using ExcelEngine engine = new();
            // Source columns are read by position: 0 is the GL prefix, 1 the account suffix, 2 the
            // name, 3 the registration number, 4 the city, 5 the country, and 7 and 8 the opening
            // and closing balances.
            var table = Helper.Filter(GeneralLedgerEntries.GetData(headerInfo, engine.Excel, "Customers", true), IsLegitCustomerRow);

            var outputDataTable = new DataTable();
            outputDataTable.Columns.Add("RegistrationNumber", table.Columns[3].DataType);
            outputDataTable.Columns.Add("Name", table.Columns[2].DataType);
            outputDataTable.Columns.Add("City", table.Columns[4].DataType);
            outputDataTable.Columns.Add("Country", table.Columns[5].DataType);
            outputDataTable.Columns.Add("AccountID", table.Columns[1].DataType);
            outputDataTable.Columns.Add("OpeningDebitBalance", typeof(double));
            outputDataTable.Columns.Add("OpeningCreditBalance", typeof(double));
            outputDataTable.Columns.Add("ClosingDebitBalance", typeof(double));
            outputDataTable.Columns.Add("ClosingCreditBalance", typeof(double));
            // Column 0 may be empty on later rows of a group, so those rows reuse the last
            // non-empty prefix.
            string prefix = string.Empty;
            foreach (DataRow row in table.Rows)
            {
                if (!string.IsNullOrEmpty(row[0].ToString()))
                {
                    prefix = row[0].ToString();
                }

                DataRow newRow = outputDataTable.NewRow();
                newRow["RegistrationNumber"] = row[3];
                newRow["Name"] = row[2];
                newRow["City"] = row[4];
                newRow["Country"] = row[5];
                // The converted prefix and column 1 are joined with no separator, unlike the
                // dotted IDs built in GeneralLedgerAccounts.
                newRow["AccountID"] = Helper.ConvertAccountToRomanianAccountType(prefix) + row[1]?.ToString();
                // Empty balance cells count as 0.
                var openingBalance = row[7].Equals(System.DBNull.Value) ? 0 : Convert.ToDouble(row[7]);
                var closingBalance = row[8].Equals(System.DBNull.Value) ? 0 : Convert.ToDouble(row[8]);
                if (openingBalance == 0 && closingBalance == 0)
                {
                    newRow["OpeningDebitBalance"] = 0;
                    newRow["ClosingDebitBalance"] = 0;
                    newRow["OpeningCreditBalance"] = 0;
                    newRow["ClosingCreditBalance"] = 0;
                }
                else
                {
                    // Every balance goes to the debit columns with its sign kept, e.g. -150.5
                    // stays -150.5 as a debit. Amounts within ±0.001, such as 0.0004, become 0,
                    // and the credit columns are always 0.
                    newRow["OpeningDebitBalance"] = openingBalance < 0.001 && openingBalance > -0.001 ? 0 : openingBalance;
                    newRow["ClosingDebitBalance"] = closingBalance < 0.001 && closingBalance > -0.001 ? 0 : closingBalance;
                    newRow["OpeningCreditBalance"] = 0;
                    newRow["ClosingCreditBalance"] = 0;
                }

                outputDataTable.Rows.Add(newRow);
            }

            return new DataSet { Tables = { outputDataTable } };
        }

        public override List<FlatCustomer> FixData(XMLHeaderVM headerInfo, List<FlatCustomer> models)
        {
            foreach(var customer in models)
            {
                // The country must be converted first, because both EncodeCompanyID calls read
                // customer.Country.
                customer.Country = Helper.ConvertLongCountryToShortCountry(customer.Country);
                customer.CustomerID = Helper.EncodeCompanyID(customer.CustomerID, customer.Country);
                customer.RegistrationNumber = Helper.EncodeCompanyID(customer.RegistrationNumber, customer.Country);
                customer.AccountID = Helper.EncodeAccountID(customer.AccountID);
            }

            return models;
        }

        /// <summary>
        /// Rejects rows with nothing in column 3 and rows whose column 3 holds the text VatNr.
        /// </summary>
        public static bool IsLegitCustomerRow(DataRow row) => !string.IsNullOrEmpty(row[3].ToString()) && row[3].ToString() != "VatNr";
    }
}

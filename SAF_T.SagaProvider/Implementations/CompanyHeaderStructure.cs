/*
 * Builds the company header record straight from the header view model instead of from a Saga
 * export.
 */
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace SAF_T.SagaProvider.Implementations
{
    public class CompanyHeaderStructure : BaseWriter<FlatCompanyHeaderStructure>, IWriter
    {
        /// <summary>
        /// The DataSet is never read and there is no skip check here, so the result is always a
        /// single record, whatever data is passed in.
        /// </summary>
        public override List<FlatCompanyHeaderStructure> MapData(XMLHeaderVM headerInfo, DataSet data)
        {
            var company = new FlatCompanyHeaderStructure
            {
                RegistrationNumber = headerInfo.RegistrationNumber,
                Name = headerInfo.Name,
                StreetName = headerInfo.StreetName,
                Number = headerInfo.Number,
                City = headerInfo.City,
                Country = headerInfo.Country,
                FirstName = headerInfo.FirstName,
                LastName = headerInfo.LastName,
                Telephone = headerInfo.Telephone,
                Email = headerInfo.Email,
                IBANNumber = headerInfo.IBANNumber,
                BankAccountNumber = headerInfo.BankAccountNumber
            };
            return new List<FlatCompanyHeaderStructure> { company };
        }
    }
}

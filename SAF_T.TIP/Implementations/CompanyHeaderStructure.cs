/*
 * Builds the single company-header row from the Tip fields already held on XMLHeaderVM rather than
 * from any spreadsheet.
 */
using System.Collections.Generic;
using SAF_T.FlatModels;
using SAF_T.DataModel;
using System.Data;

using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;

namespace SAF_T.TIP.Implementations
{
    public class CompanyHeaderStructure : BaseWriter<FlatCompanyHeaderStructure>, ITipWriter
    {
        /// <summary>
        /// The DataSet argument is not read. The result always holds exactly one model, copied
        /// field by field from headerInfo, and this method runs no ShouldSkipNode check of its own.
        /// </summary>
        public override List<FlatCompanyHeaderStructure> MapData(XMLHeaderVM headerInfo, DataSet data)
        {
            FlatCompanyHeaderStructure model = new FlatCompanyHeaderStructure()
            {
                RegistrationNumber = headerInfo.RegistrationNumberTip,
                Name = headerInfo.NameTip,
                StreetName = headerInfo.StreetNameTip,
                Number = headerInfo.NumberTip,
                City = headerInfo.CityTip,
                Country = headerInfo.CountryTip,
                FirstName = headerInfo.FirstNameTip,
                LastName = headerInfo.LastNameTip,
                Telephone = headerInfo.TelephoneTip,
                Email = headerInfo.EmailTip,
                IBANNumber = headerInfo.IBANNumberTip,
                BankAccountNumber = headerInfo.BankAccountNumberTip,
            };

            return new List<FlatCompanyHeaderStructure> { model };
        }
        
    }
}

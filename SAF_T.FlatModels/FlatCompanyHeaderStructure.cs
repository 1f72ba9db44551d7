namespace SAF_T.FlatModels
{
    using System;

    /// <summary>
    /// The company row: the columns of the partner rows up to the bank details, so that address,
    /// contact, tax registration and bank details start at columns 3, 12, 24 and 29.
    /// </summary>
    public class FlatCompanyHeaderStructure : FlatModel
    {
        public string RegistrationNumber { get; set; }

        public string Name { get; set; }

        public string StreetName { get; set; }

        public string Number { get; set; }

        public string AdditionalAddressDetail { get; set; }

        public string Building { get; set; }

        public string City { get; set; }

        public string PostalCode { get; set; }

        public string Region { get; set; }

        public string Country { get; set; }

        public string AddressType { get; set; }

        public string Title { get; set; }

        public string FirstName { get; set; }

        public string Initials { get; set; }

        public string LastNamePrefix { get; set; }

        public string LastName { get; set; }

        public string BirthName { get; set; }

        public string Salutation { get; set; }

        public string OtherTitles { get; set; }

        public string Telephone { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string Website { get; set; }

        public string TaxRegistrationNumber { get; set; }

        public string TaxType { get; set; }

        public string TaxNumber { get; set; }

        public string TaxAuthority { get; set; }

        /// <summary>
        /// Nullable, so a company with no verification date carries null rather than a default
        /// date.
        /// </summary>
        public DateTime? TaxVerificationDate { get; set; }

        public string IBANNumber { get; set; }

        public string BankAccountNumber { get; set; }

        public string BankAccountName { get; set; }

        public string SortCode { get; set; }
    }
}

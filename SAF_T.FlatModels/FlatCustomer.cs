/*
 * Holds one customer as a single flat row of strings, a nullable date and nullable doubles. Its
 * properties up to SortCode repeat FlatCompanyHeaderStructure in the same order, so address,
 * contact, tax registration and bank details keep the positions that class documents. The
 * customer's own ID, self-billing flag, account and four balances follow after that shared block.
 */
namespace SAF_T.FlatModels
{
    using System;

    /// <summary>
    /// One flattened customer row holding address, contact, tax registration, bank details and
    /// balances together.
    /// </summary>
    public class FlatCustomer : FlatModel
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

        /// <summary>
        /// A plain string here, unlike the AddressStructureAddressType enum of AddressStructure, so
        /// any text is accepted without the enum check.
        /// </summary>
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
        /// Nullable, so one with no verification date carries null rather than a default
        /// date.
        /// </summary>
        public DateTime? TaxVerificationDate { get; set; }

        public string IBANNumber { get; set; }

        public string BankAccountNumber { get; set; }

        public string BankAccountName { get; set; }

        public string SortCode { get; set; }

        /// <summary>
        /// Counting properties in order, CustomerID is the 33rd, right after SortCode; adding
        /// fields above it shifts every later position.
        /// </summary>
        public string CustomerID { get; set; }

        public string SelfBillingIndicator { get; set; }

        public string AccountID { get; set; }

        /// <summary>
        /// Nullable, so a balance with no value stays null rather than 0; the opening and closing
        /// amounts each keep debit and credit apart.
        /// </summary>
        public double? OpeningDebitBalance { get; set; }

        public double? OpeningCreditBalance { get; set; }

        public double? ClosingDebitBalance { get; set; }

        public double? ClosingCreditBalance { get; set; }
    }
}

/*
 * Holds one tax table entry: a tax type and code with their validity dates, the rate and base rate
 * as double?, an amount with its currency fields as strings, and the country and region the entry
 * applies to.
 */
namespace SAF_T.FlatModels
{
    using System;

    public class FlatTaxTable : FlatModel
    {
        public string TaxType { get; set; }

        public string Description { get; set; }

        public string TaxCode { get; set; }

        public DateTime? EffectiveDate { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public string TaxCodeDescription { get; set; }

        /// <summary>
        /// A double? here, whereas the invoice and payment models keep TaxPercentage as a string.
        /// </summary>
        public double? TaxPercentage { get; set; }

        public string Amount { get; set; }

        public string CurrencyCode { get; set; }

        public string CurrencyAmount { get; set; }

        public string ExchangeRate { get; set; }

        public double? BaseRate { get; set; }

        public string Country { get; set; }

        public string Region { get; set; }

        public string LineID { get; set; }
    }
}

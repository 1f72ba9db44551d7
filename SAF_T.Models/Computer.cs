/*
 * Stores one record with two string identifiers, an expiry date, three feature flags and an
 * inherited integer ID.
 */
using System;

namespace SAF_T.Models {
    public class Computer : EntityBase  {
        public string CID { get; set; }
        public string CNAME { get; set; }
        /// <summary>
        /// Not nullable, unlike the ExpiryDate in APIResponse.
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        public bool ShowAdvancedConfiguration { get; set; }
        public bool SagaEnabled { get; set; }
        public bool TipEnabled { get; set; }
    }
}

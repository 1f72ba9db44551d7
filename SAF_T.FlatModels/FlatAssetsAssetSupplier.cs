namespace SAF_T.FlatModels
{
    /// <summary>
    /// The supplier of one fixed asset, with its postal address. It links to FlatAssetsAsset
    /// through AssetID.
    /// </summary>
    public class FlatAssetsAssetSupplier : FlatModel
    {
        public string AssetID { get; set; }

        public string SupplierName { get; set; }

        public string SupplierID { get; set; }

        public string StreetName { get; set; }

        public string Number { get; set; }

        public string AdditionalAddressDetail { get; set; }

        public string Building { get; set; }

        public string City { get; set; }

        public string PostalCode { get; set; }

        public string Region { get; set; }

        public string Country { get; set; }

        public string AddressType { get; set; }
    }
}

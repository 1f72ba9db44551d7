namespace SAF_T.Core
{
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuditFileMasterFilesTaxTableEntryTaxCodeDetails : SAF_T.Core.Mapping.Base.BaseStructure
    {

        private string taxCodeField;

        private System.DateTime effectiveDateField;

        private bool effectiveDateFieldSpecified;

        private System.DateTime expirationDateField;

        private bool expirationDateFieldSpecified;

        private string descriptionField;

        private object itemField;

        private decimal[] baseRateField;

        private string countryField;

        private string regionField;

        public string TaxCode
        {
            get
            {
                return this.taxCodeField;
            }
            set
            {
                this.taxCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime EffectiveDate
        {
            get
            {
                return this.effectiveDateField;
            }
            set
            {
                this.effectiveDateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EffectiveDateSpecified
        {
            get
            {
                return this.effectiveDateFieldSpecified;
            }
            set
            {
                this.effectiveDateFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime ExpirationDate
        {
            get
            {
                return this.expirationDateField;
            }
            set
            {
                this.expirationDateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpirationDateSpecified
        {
            get
            {
                return this.expirationDateFieldSpecified;
            }
            set
            {
                this.expirationDateFieldSpecified = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("FlatTaxRate", typeof(SAF_T.Core.AmountStructure))]
        [System.Xml.Serialization.XmlElementAttribute("TaxPercentage", typeof(decimal))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("BaseRate")]
        public decimal[] BaseRate
        {
            get
            {
                return this.baseRateField;
            }
            set
            {
                this.baseRateField = value;
            }
        }

        public string Country
        {
            get
            {
                return this.countryField;
            }
            set
            {
                this.countryField = value;
            }
        }

        public string Region
        {
            get
            {
                return this.regionField;
            }
            set
            {
                this.regionField = value;
            }
        }

        public static System.Collections.Generic.Dictionary<string, string> Mappings
        {
            get
            {
                return new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "TaxCode", nameof(TaxCode) },
                    { "EffectiveDate", $"{nameof(EffectiveDateProxy)}" },
                    { "ExpirationDate", $"{nameof(ExpirationDateProxy)}" },
                    { "TaxCodeDescription", nameof(Description) },
                    { "TaxPercentage", nameof(TaxPercentage) },
                    { "Amount", $"{nameof(FlatTaxRate)}.AmountProxy" },
                    { "CurrencyCode", $"{nameof(FlatTaxRate)}.CurrencyCode" },
                    { "CurrencyAmount", $"{nameof(FlatTaxRate)}.CurrencyAmountProxy" },
                    { "ExchangeRate", $"{nameof(FlatTaxRate)}.ExchangeRateProxy" },
                    { "BaseRate", $"{nameof(BaseRateSingle)}" },
                    { "Country", $"{nameof(Country)}" },
                    { "Region", $"{nameof(Region)}" },
                };
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string EffectiveDateProxy
        {
            set
            {

                if (System.DateTime.TryParse(
                    value,
                    System.Globalization.CultureInfo.GetCultureInfo("ro-RO"),
                    System.Globalization.DateTimeStyles.None,
                    out System.DateTime validDateTime))
                {

                    this.EffectiveDate = validDateTime;
                    this.EffectiveDateSpecified = true;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {

                        Validations.InvalidEnumValues.InvalidDates.Enqueue(Validations.InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                    }
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string ExpirationDateProxy
        {
            set
            {
                if (System.DateTime.TryParse(
                    value,
                    System.Globalization.CultureInfo.GetCultureInfo("ro-RO"),
                    System.Globalization.DateTimeStyles.None,
                    out System.DateTime validDateTime))
                {

                    this.ExpirationDate = validDateTime;
                    this.ExpirationDateSpecified = true;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {

                        Validations.InvalidEnumValues.InvalidDates.Enqueue(Validations.InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                    }
                }
            }
        }

        decimal _taxPercentage;

        [System.Xml.Serialization.XmlIgnore]
        public decimal TaxPercentage
        {
            set
            {
                _taxPercentage = value;
                TaxPercentageSpecified = true;
            }
            get { return _taxPercentage; }
        }

#pragma warning disable IDE1006 // Naming Styles
        [System.Xml.Serialization.XmlIgnore]
        public AmountStructure FlatTaxRate { get; set; }
#pragma warning restore IDE1006 // Naming Styles

        [System.Xml.Serialization.XmlIgnore]
        public bool TaxPercentageSpecified { set; get; }

        decimal _baseRateSingle;

        [System.Xml.Serialization.XmlIgnore]
        public decimal BaseRateSingle
        {
            set
            {
                _baseRateSingle = value;
                BaseRateSpecified = true;
            }
            get => _baseRateSingle;
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool BaseRateSpecified { set; get; }

        [System.Xml.Serialization.XmlIgnore]
        public bool ItemSpecified { set; get; }

        public void Fix()
        {

            if (this.BaseRateSpecified)
            {
                this.BaseRate = new decimal[1];
                this.BaseRate[0] = this.BaseRateSingle;
            }

            if (this.TaxPercentageSpecified && (this.FlatTaxRate == null || !this.FlatTaxRate.HasData()))
            {
                this.Item = this.TaxPercentage;
                this.ItemSpecified = true;
            }
            else
            {
                this.Item = this.FlatTaxRate;
                this.ItemSpecified = true;
            }
        }

        public bool HasData()
        {

            return !(
                string.IsNullOrEmpty(this.TaxCode) &&
                !this.EffectiveDateSpecified &&
                !this.ExpirationDateSpecified &&
                string.IsNullOrEmpty(this.Description) &&
                (this.FlatTaxRate == null || !this.FlatTaxRate.HasData()) &&
                !this.TaxPercentageSpecified &&
                (this.BaseRate == null || this.BaseRate.Length == 0) &&
                string.IsNullOrEmpty(this.Country) &&
                string.IsNullOrEmpty(this.Region)
                );
        }
    }

    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuditFileMasterFilesUOMTableEntry
    {

        private string unitOfMeasureField;

        private string descriptionField;

        public string UnitOfMeasure
        {
            get
            {
                return this.unitOfMeasureField;
            }
            set
            {
                this.unitOfMeasureField = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuditFileMasterFilesAnalysisTypeTableEntry : SAF_T.Core.Mapping.Base.BaseStructure
    {

        private string analysisTypeField;

        private string analysisTypeDescriptionField;

        private string analysisIDField;

        private string analysisIDDescriptionField;

        public string AnalysisType
        {
            get
            {
                return this.analysisTypeField;
            }
            set
            {
                this.analysisTypeField = value;
            }
        }

        public string AnalysisTypeDescription
        {
            get
            {
                return this.analysisTypeDescriptionField;
            }
            set
            {
                this.analysisTypeDescriptionField = value;
            }
        }

        public string AnalysisID
        {
            get
            {
                return this.analysisIDField;
            }
            set
            {
                this.analysisIDField = value;
            }
        }

        public string AnalysisIDDescription
        {
            get
            {
                return this.analysisIDDescriptionField;
            }
            set
            {
                this.analysisIDDescriptionField = value;
            }
        }

        public bool HasData()
        {
            return
                !string.IsNullOrEmpty(AnalysisType) ||
                !string.IsNullOrEmpty(AnalysisTypeDescription) ||
                !string.IsNullOrEmpty(AnalysisID) ||
                !string.IsNullOrEmpty(AnalysisIDDescription);
        }
    }

    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuditFileMasterFilesMovementTypeTableEntry : SAF_T.Core.Mapping.Base.BaseStructure
    {

        private string movementTypeField;

        private string descriptionField;

        public string MovementType
        {
            get
            {
                return this.movementTypeField;
            }
            set
            {
                this.movementTypeField = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        public bool HasData()
        {

            return
                !string.IsNullOrEmpty(MovementType) ||
                !string.IsNullOrEmpty(Description);
        }
    }

    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuditFileMasterFilesProduct : SAF_T.Core.Mapping.Base.IBaseElement<AuditFileMasterFilesProduct>
    {

        private string productCodeField;

        private string goodsServicesIDField;

        private string productGroupField;

        private string descriptionField;

        private string productCommodityCodeField;

        private string productNumberCodeField;

        private string valuationMethodField;

        private string uOMBaseField;

        private string uOMStandardField;

        private decimal uOMToUOMBaseConversionFactorField;

        private AuditFileMasterFilesProductTax[] taxField;

        public static System.Collections.Generic.Dictionary<string, string> Mappings
        {
            get
            {
                return new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "ProductCode", nameof(ProductCode) },
                    { "UnitPrice", nameof(UnitPrice) },
                    { "GoodsServicesID", nameof(GoodsServicesID) },
                    { "ProductGroup", nameof(ProductGroup) },
                    { "Description", nameof(Description) },
                    { "ProductCommodityCode", nameof(ProductCommodityCode) },
                    { "ProductNumberCode", nameof(ProductNumberCode) },
                    { "ValuationMethod", nameof(ValuationMethod) },
                    { "UOMBase", nameof(UOMBase) },
                    { "UOMStandard", nameof(UOMStandard) },
                    { "UOMToUOMBaseConversionFactor", $"{nameof(UOMToUOMBaseConversionFactorProxy)}" },

                 };
            }
        }

        public string ProductCode
        {
            get
            {
                return this.productCodeField;
            }
            set
            {
                this.productCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool UOMToUOMBaseConversionFactorSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal UOMToUOMBaseConversionFactorProxy
        {
            set
            {
                this.UOMToUOMBaseConversionFactor = value;
                this.UOMToUOMBaseConversionFactorSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal UnitPrice { set; get; }

        public string GoodsServicesID
        {
            get
            {
                return this.goodsServicesIDField;
            }
            set
            {
                this.goodsServicesIDField = value;
            }
        }

        public string ProductGroup
        {
            get
            {
                return this.productGroupField;
            }
            set
            {
                this.productGroupField = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        public string ProductCommodityCode
        {
            get
            {
                return this.productCommodityCodeField;
            }
            set
            {
                this.productCommodityCodeField = value;
            }
        }

        public string ProductNumberCode
        {
            get
            {
                return this.productNumberCodeField;
            }
            set
            {
                this.productNumberCodeField = value;
            }
        }

        public string ValuationMethod
        {
            get
            {
                return this.valuationMethodField;
            }
            set
            {
                this.valuationMethodField = value;
            }
        }

        public string UOMBase
        {
            get
            {
                return this.uOMBaseField;
            }
            set
            {
                this.uOMBaseField = value;
            }
        }

        public string UOMStandard
        {
            get
            {
                return this.uOMStandardField;
            }
            set
            {
                this.uOMStandardField = value;
            }
        }

        public decimal UOMToUOMBaseConversionFactor
        {
            get
            {
                return this.uOMToUOMBaseConversionFactorField;
            }
            set
            {
                this.uOMToUOMBaseConversionFactorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Tax")]
        public AuditFileMasterFilesProductTax[] Tax
        {
            get
            {
                return this.taxField;
            }
            set
            {
                this.taxField = value;
            }
        }

        public bool HasSameKey(AuditFileMasterFilesProduct element)
        {
            throw new System.NotSupportedException();
        }

        public System.Func<AuditFileMasterFilesProduct, string> KeySelector
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }
    }

    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuditFileMasterFilesProductTax
    {

        private string taxTypeField;

        private string taxCodeField;

        public string TaxType
        {
            get
            {
                return this.taxTypeField;
            }
            set
            {
                this.taxTypeField = value;
            }
        }

        public string TaxCode
        {
            get
            {
                return this.taxCodeField;
            }
            set
            {
                this.taxCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public string ProductCode { set; get; }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal UnitPrice { set; get; }

        public bool HasData()
        {

            return !string.IsNullOrEmpty(TaxType) ||
                   !string.IsNullOrEmpty(TaxCode);
        }
    }

    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuditFileMasterFilesPhysicalStockEntry : SAF_T.Core.Mapping.Base.BaseStructure, SAF_T.Core.Mapping.Base.IBaseElement<AuditFileMasterFilesPhysicalStockEntry>
    {

        private string warehouseIDField;

        private string locationIDField;

        private string productCodeField;

        private string stockAccountNoField;

        private string productTypeField;

        private string productStatusField;

        private string stockAccountCommodityCodeField;

        private string ownerIDField;

        private string uOMPhysicalStockField;

        private decimal uOMToUOMBaseConversionFactorField;

        private decimal unitPriceField;

        private decimal openingStockQuantityField;

        private decimal openingStockValueField;

        private decimal closingStockQuantityField;

        private decimal closingStockValueField;

        private AuditFileMasterFilesPhysicalStockEntryStockCharacteristics stockCharacteristicsField;

        public string WarehouseID
        {
            get
            {
                return this.warehouseIDField;
            }
            set
            {
                this.warehouseIDField = value;
            }
        }

        public string LocationID
        {
            get
            {
                return this.locationIDField;
            }
            set
            {
                this.locationIDField = value;
            }
        }

        public string ProductCode
        {
            get
            {
                return this.productCodeField;
            }
            set
            {
                this.productCodeField = value;
            }
        }

        public string StockAccountNo
        {
            get
            {
                return this.stockAccountNoField;
            }
            set
            {
                this.stockAccountNoField = value;
            }
        }

        public string ProductType
        {
            get
            {
                return this.productTypeField;
            }
            set
            {
                this.productTypeField = value;
            }
        }

        public string ProductStatus
        {
            get
            {
                return this.productStatusField;
            }
            set
            {
                this.productStatusField = value;
            }
        }

        public string StockAccountCommodityCode
        {
            get
            {
                return this.stockAccountCommodityCodeField;
            }
            set
            {
                this.stockAccountCommodityCodeField = value;
            }
        }

        public string OwnerID
        {
            get
            {
                return this.ownerIDField;
            }
            set
            {
                this.ownerIDField = value;
            }
        }

        public string UOMPhysicalStock
        {
            get
            {
                return this.uOMPhysicalStockField;
            }
            set
            {
                this.uOMPhysicalStockField = value;
            }
        }

        public decimal UOMToUOMBaseConversionFactor
        {
            get
            {
                return this.uOMToUOMBaseConversionFactorField;
            }
            set
            {
                this.uOMToUOMBaseConversionFactorField = value;
            }
        }

        public decimal UnitPrice
        {
            get
            {
                return this.unitPriceField;
            }
            set
            {
                this.unitPriceField = value;
            }
        }

        public decimal OpeningStockQuantity
        {
            get
            {
                return this.openingStockQuantityField;
            }
            set
            {
                this.openingStockQuantityField = value;
            }
        }

        public decimal OpeningStockValue
        {
            get
            {
                return this.openingStockValueField;
            }
            set
            {
                this.openingStockValueField = value;
            }
        }

        public decimal ClosingStockQuantity
        {
            get
            {
                return this.closingStockQuantityField;
            }
            set
            {
                this.closingStockQuantityField = value;
            }
        }

        public decimal ClosingStockValue
        {
            get
            {
                return this.closingStockValueField;
            }
            set
            {
                this.closingStockValueField = value;
            }
        }

        public AuditFileMasterFilesPhysicalStockEntryStockCharacteristics StockCharacteristics
        {
            get
            {
                return this.stockCharacteristicsField;
            }
            set
            {
                this.stockCharacteristicsField = value;
            }
        }

        public static System.Collections.Generic.Dictionary<string, string> Mappings
        {
            get
            {
                return new System.Collections.Generic.Dictionary<string, string>()
                {
                    { nameof(UOMToUOMBaseConversionFactor), $"{nameof(UOMToUOMBaseConversionFactorProxy)}" },
                    { nameof(UnitPrice), $"{nameof(UnitPriceProxy)}" },
                    { nameof(OpeningStockQuantity), $"{nameof(OpeningStockQuantityProxy)}" },
                    { nameof(OpeningStockValue), $"{nameof(OpeningStockValueProxy)}" },
                    { nameof(ClosingStockQuantity), $"{nameof(ClosingStockQuantityProxy)}" },
                    { nameof(ClosingStockValue), $"{nameof(ClosingStockValueProxy)}" },
                    { "LineID", $"{nameof(ParentID)}" },
                };
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool UOMToUOMBaseConversionFactorSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal UOMToUOMBaseConversionFactorProxy
        {
            set
            {
                this.UOMToUOMBaseConversionFactor = value;
                this.UOMToUOMBaseConversionFactorSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool UnitPriceSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal UnitPriceProxy
        {
            set
            {
                this.UnitPrice = value;
                this.UnitPriceSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool OpeningStockQuantitySpecified { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal OpeningStockQuantityProxy
        {
            set
            {
                this.OpeningStockQuantity = value;
                this.OpeningStockQuantitySpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool OpeningStockValueSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal OpeningStockValueProxy
        {
            set
            {
                this.OpeningStockValue = value;
                this.OpeningStockValueSpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool ClosingStockQuantitySpecified { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal ClosingStockQuantityProxy
        {
            set
            {
                this.ClosingStockQuantity = value;
                this.ClosingStockQuantitySpecified = true;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool ClosingStockValueSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public decimal ClosingStockValueProxy
        {
            set
            {
                this.ClosingStockValue = value;
                this.ClosingStockValueSpecified = true;
            }
        }

        public System.Func<AuditFileMasterFilesPhysicalStockEntry, string> KeySelector
        {
            get
            {
                return delegate (AuditFileMasterFilesPhysicalStockEntry element)
                {
                    return element.ParentID;
                };
            }
        }

        public bool HasSameKey(AuditFileMasterFilesPhysicalStockEntry element)
        {
            return this.ParentID == element.ParentID && this.ParentID != null;
        }

    }

    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuditFileMasterFilesPhysicalStockEntryStockCharacteristics : SAF_T.Core.Mapping.Base.BaseStructure
    {

        private string[] stockCharacteristicField;

        private string[] stockCharacteristicValueField;

        [System.Xml.Serialization.XmlElementAttribute("StockCharacteristic")]
        public string[] StockCharacteristic
        {
            get
            {
                return this.stockCharacteristicField;
            }
            set
            {
                this.stockCharacteristicField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("StockCharacteristicValue")]
        public string[] StockCharacteristicValue
        {
            get
            {
                return this.stockCharacteristicValueField;
            }
            set
            {
                this.stockCharacteristicValueField = value;
            }
        }

        public static System.Collections.Generic.Dictionary<string, string> Mappings
        {
            get
            {
                return new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "StockCharacteristic", nameof(StockCharacteristicProxy) },
                    { "StockCharacteristicValue", nameof(StockCharacteristicValueProxy) },
                    { "LineID",nameof(ParentID) },
                 };
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string StockCharacteristicProxy { set; get; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string StockCharacteristicValueProxy { set; get; }

        public bool HasData()
        {
            return !string.IsNullOrEmpty(StockCharacteristicProxy) || !string.IsNullOrEmpty(StockCharacteristicValueProxy);
        }
    }

    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuditFileMasterFilesOwner : SAF_T.Core.Mapping.Base.IBaseElement<AuditFileMasterFilesOwner>
    {

        private CompanyStructure companyStructureField;

        private string ownerIDField;

        private string accountIDField;

        public CompanyStructure CompanyStructure
        {
            get
            {
                return this.companyStructureField;
            }
            set
            {
                this.companyStructureField = value;
            }
        }

        public static System.Collections.Generic.Dictionary<string, string> Mappings
        {
            get
            {
                return new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "RegistrationNumber", nameof(CompanyStructure) + "."+nameof(CompanyStructure.RegistrationNumber) },
                    { "Name", nameof(CompanyStructure) + "."+nameof(CompanyStructure.Name) },
                    { "OwnerID", nameof(OwnerID) },
                    { "AccountID", nameof(AccountID) },

                 };
            }
        }

        public string OwnerID
        {
            get
            {
                return this.ownerIDField;
            }
            set
            {
                this.ownerIDField = value;
            }
        }

        public string AccountID
        {
            get
            {
                return this.accountIDField;
            }
            set
            {
                this.accountIDField = value;
            }
        }

        public bool HasSameKey(AuditFileMasterFilesOwner element)
        {
            return this.OwnerID == element.OwnerID && this.OwnerID != null;

        }

        public System.Func<AuditFileMasterFilesOwner, string> KeySelector
        {
            get
            {
                return delegate (AuditFileMasterFilesOwner element)
                {
                    return element.OwnerID;
                };
            }
        }

    }

    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuditFileMasterFilesAsset
    {

        private string assetIDField;

        private string accountIDField;

        private string descriptionField;

        private AuditFileMasterFilesAssetAssetSupplier[] assetSupplierField;

        private System.DateTime purchaseOrderDateField;

        private bool purchaseOrderDateFieldSpecified;

        private System.DateTime dateOfAcquisitionField;

        private System.DateTime startUpDateField;

        private AuditFileMasterFilesAssetValuation[] valuationsField;

        public string AssetID
        {
            get
            {
                return this.assetIDField;
            }
            set
            {
                this.assetIDField = value;
            }
        }

        public string AccountID
        {
            get
            {
                return this.accountIDField;
            }
            set
            {
                this.accountIDField = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("AssetSupplier")]
        public AuditFileMasterFilesAssetAssetSupplier[] AssetSupplier
        {
            get
            {
                return this.assetSupplierField;
            }
            set
            {
                this.assetSupplierField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime PurchaseOrderDate
        {
            get
            {
                return this.purchaseOrderDateField;
            }
            set
            {
                this.purchaseOrderDateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PurchaseOrderDateSpecified
        {
            get
            {
                return this.purchaseOrderDateFieldSpecified;
            }
            set
            {
                this.purchaseOrderDateFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime DateOfAcquisition
        {
            get
            {
                return this.dateOfAcquisitionField;
            }
            set
            {
                this.dateOfAcquisitionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime StartUpDate
        {
            get
            {
                return this.startUpDateField;
            }
            set
            {
                this.startUpDateField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Valuation", IsNullable = false)]
        public AuditFileMasterFilesAssetValuation[] Valuations
        {
            get
            {
                return this.valuationsField;
            }
            set
            {
                this.valuationsField = value;
            }
        }

        public static System.Collections.Generic.Dictionary<string, string> Mappings
        {
            get
            {
                return new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "AssetID", nameof(AssetID) },
                    { "AccountID", nameof(AccountID) },
                    { "Description", nameof(Description) },
                    { "PurchaseOrderDate", $"{nameof(PurchaseOrderDateProxy)}" },
                    { "DateOfAcquisition", $"{nameof(DateOfAcquisitionProxy)}" },
                    { "StartUpDate",$"{nameof(StartUpDateProxy)}" }
                 };
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public string PurchaseOrderDateProxy
        {
            set
            {
                if (System.DateTime.TryParse(
                    value,
                    System.Globalization.CultureInfo.GetCultureInfo("ro-RO"),
                    System.Globalization.DateTimeStyles.None,
                    out System.DateTime validDateTime))
                {

                    this.PurchaseOrderDate = validDateTime;
                    this.PurchaseOrderDateSpecified = true;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {

                        Validations.InvalidEnumValues.InvalidDates.Enqueue(Validations.InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                    }
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool DateOfAcquisitionSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public string DateOfAcquisitionProxy
        {
            set
            {
                if (System.DateTime.TryParse(
                         value,
                         System.Globalization.CultureInfo.GetCultureInfo("ro-RO"),
                         System.Globalization.DateTimeStyles.None,
                         out System.DateTime validDateTime))
                {

                    this.DateOfAcquisition = validDateTime;
                    this.DateOfAcquisitionSpecified = true;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {

                        Validations.InvalidEnumValues.InvalidDates.Enqueue(Validations.InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                    }
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool StartUpDateSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public string StartUpDateProxy
        {
            set
            {
                if (System.DateTime.TryParse(
                    value,
                    System.Globalization.CultureInfo.GetCultureInfo("ro-RO"),
                    System.Globalization.DateTimeStyles.None,
                    out System.DateTime validDateTime))
                {

                    this.StartUpDate = validDateTime;
                    this.StartUpDateSpecified = true;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {

                        Validations.InvalidEnumValues.InvalidDates.Enqueue(Validations.InvalidEnumValues.CurrentFileProcessed + " - Valoarea " + value);
                    }
                }
            }
        }
    }
}

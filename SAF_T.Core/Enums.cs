namespace SAF_T.Core
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public enum AuditFileMasterFilesAccountAccountType
    {
        Activ,
        Pasiv,
        Bifunctional
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public enum InvoiceStructureInvoiceLineDebitCreditIndicator
    {
        C,
        D
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public enum AuditFileSourceDocumentsPaymentsPaymentPaymentLineDebitCreditIndicator
    {
        C,
        D
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public enum AddressStructureAddressType
    {
        StreetAddress,
        PostalAddress,
        BillingAddress,
        ShipToAddress,
        ShipFromAddress
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1")]
    public enum TaxIDStructureTaxAuthority
    {
        ANAF
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum ItemChoiceType
    {
        OpeningCreditBalance,
        OpeningDebitBalance
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum ItemChoiceType1
    {
        OpeningCreditBalance,
        OpeningDebitBalance
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum ItemChoiceType2
    {
        OpeningCreditBalance,
        OpeningDebitBalance
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum Item1ChoiceType
    {
        ClosingCreditBalance,
        ClosingDebitBalance
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum Item1ChoiceType1
    {
        ClosingCreditBalance,
        ClosingDebitBalance
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum Item1ChoiceType2
    {
        ClosingCreditBalance,
        ClosingDebitBalance
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum ItemChoiceType3
    {
        AssetLifeMonth,
        AssetLifeYear
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum ItemChoiceType4
    {
        CreditAmount,
        DebitAmount
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum ItemChoiceType5
    {
        CustomerID,
        Name
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum ItemChoiceType6
    {
        Name,
        SupplierID
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        BankAccountName,
        BankAccountNumber,
        IBANNumber,
        SortCode
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "mfp:anaf:dgti:d406:declaratie:v1", IncludeInSchema = false)]
    public enum ItemsChoiceType1
    {
        PeriodEnd,
        PeriodEndYear,
        PeriodStart,
        PeriodStartYear,
        SelectionEndDate,
        SelectionStartDate
    }
}

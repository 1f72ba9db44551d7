using System;
using System.Xml.Serialization;
namespace SAF_T.Core {

	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode("xsd", "4.8.3928.0")]
	[XmlType(AnonymousType= true, Namespace= "mfp:anaf:dgti:d406:declaratie:v1")]
	public enum AuditFileHeaderTaxAccountingBasis
	{
		A,

		I,

		IFRS,

		BANK,

		INSURANCE,

		NORMA39,

		IFN,

		NORMA36,

		NORMA14,

		ONG,
	}
}

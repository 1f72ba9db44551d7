/*
 * Decides whether an XML node with a given name is left out, based on a header code. Each code
 * selects one static list of node names to keep, and any other name, or any unrecognized code, is
 * skipped. The custom converter node is kept for one customer ID only.
 */
using System.Collections.Generic;

namespace SAF_T.Core
{
    public class Helper
    {
        /// <summary>
        /// Node names kept for codes L, T, NL and NT.
        /// </summary>
        static List<string> _noduriLunare = new List<string>
        {
            "GeneralLedgerAccounts",
            "Customers",
            "Suppliers",
            "TaxTable",
            "UOMTable",
            "AnalysisTypeTable",
            "Products",
            "GeneralLedgerEntries",
            "SalesInvoices",
            "SalesInvoiceLine",
            "PurchaseInvoices",
            "PurchaseInvoiceLine",
            "Payments",
            "PaymentLine",
            "CompanyHeaderStructure",
            "AuditFileData",
            "SelectionCriteriaStructure"
        };

        /// <summary>
        /// Node names kept for code A.
        /// </summary>
        static List<string> _noduriAnuale = new List<string>
        {
            "AssetTransactions",
            "Assets",
            "CompanyHeaderStructure",
            "AuditFileData",
            "SelectionCriteriaStructure",
            "GeneralLedgerAccounts"
        };

        /// <summary>
        /// Node names kept for code C.
        /// </summary>
        static List<string> _noduriLaCerere = new List<string>
        {
            "MovementTypeTable",
            "MovementOfGoods",
            "PhysicalStock",
            "Owners",
            "CompanyHeaderStructure",
            "AuditFileData",
            "SelectionCriteriaStructure"
        };

        /// <summary>
        /// Returns true to skip. Example: "Assets" with code "L" is not in the monthly list, so the
        /// switch breaks and the method returns true.
        /// </summary>
        public static bool ShouldSkipNode(string nodeName, string headerComment, string customerID = "")
        {
            if (nodeName == "A_CustomConverter" && customerID == "RO12345678")
                return false;

            // Checked after the customer match, so every other customer, including the default
            // empty ID, skips this node.
            if (nodeName == "A_CustomConverter")
                return true;

            switch(headerComment)
            {
                case "L":
                case "T":
                    if (_noduriLunare.Contains(nodeName))
                        return false;
                    break;


                case "NL":
                case "NT":
                    if (_noduriLunare.Contains(nodeName))
                        return false;
                    break;
                case "A":
                    if (_noduriAnuale.Contains(nodeName))
                        return false;
                    break;
                case "C":
                    if (_noduriLaCerere.Contains(nodeName))
                        return false;
                    break;
            }

            // Also reached for unknown or null codes, so those skip every node.
            return true;
        }
    }
}

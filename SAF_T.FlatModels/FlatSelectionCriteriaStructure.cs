/*
 * Holds the selection criteria as ten string properties; even the start and end dates and periods
 * are text rather than DateTime?, so comparing them as dates needs parsing first.
 */
namespace SAF_T.FlatModels
{
    public class FlatSelectionCriteriaStructure : FlatModel
    {
        public string TaxReportingJurisdiction { get; set; }

        public string CompanyEntity { get; set; }

        public string SelectionStartDate { get; set; }

        public string SelectionEndDate { get; set; }

        public string PeriodStart { get; set; }

        public string PeriodStartYear { get; set; }

        public string PeriodEnd { get; set; }

        public string PeriodEndYear { get; set; }

        public string DocumentType { get; set; }

        public string OtherCriteria { get; set; }
    }
}

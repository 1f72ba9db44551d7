namespace SAF_T.FlatModels
{
    /// <summary>
    /// One analysis type with one of its analysis IDs.
    /// </summary>
    public class FlatAnalysisTypeTable : FlatModel
    {
        public string AnalysisType { get; set; }

        public string AnalysisTypeDescription { get; set; }

        public string AnalysisID { get; set; }

        public string AnalysisIDDescription { get; set; }
    }
}

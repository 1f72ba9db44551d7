/*
 * Builds the selection criteria without reading any file. MapData returns one record holding the
 * header's TIP start and end dates formatted as day/month/year.
 */
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace SAF_T.TIP.Implementations
{
    public class SelectionCriteriaStructure : BaseWriter<FlatSelectionCriteriaStructure>, ITipWriter
    {
        /// <summary>
        /// InvariantCulture keeps "/" as the separator even on machines whose culture uses another
        /// one.
        /// </summary>
        public override List<FlatSelectionCriteriaStructure> MapData(XMLHeaderVM headerInfo, DataSet data)
        {
            FlatSelectionCriteriaStructure selectionCriteria = new FlatSelectionCriteriaStructure()
            {
                SelectionStartDate = headerInfo.StartDateTip.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                SelectionEndDate = headerInfo.EndDateTip.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
            };

            return new List<FlatSelectionCriteriaStructure>() { selectionCriteria };
        }
    }
}

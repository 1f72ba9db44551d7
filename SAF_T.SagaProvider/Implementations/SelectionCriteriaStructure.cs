/*
 * Builds the selection-criteria section from the header's start and end dates alone; the loaded
 * data set is ignored.
 */
using Syncfusion.XlsIO;
using System.Collections.Generic;
using SAF_T.DataModel;
using System.Data;
using System.Globalization;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using SAF_T.FlatModels;

namespace SAF_T.SagaProvider.Implementations
{
    public class SelectionCriteriaStructure : BaseWriter<FlatSelectionCriteriaStructure>, IWriter
    {
        /// <summary>
        /// The section holds a single entry built only from the header dates, formatted
        /// day/month/year.
        /// </summary>
        public override List<FlatSelectionCriteriaStructure> MapData(XMLHeaderVM headerInfo, DataSet data)
        {
            // InvariantCulture keeps each "/" as a literal slash, where some machine cultures
            // would swap in their own date separator.
            FlatSelectionCriteriaStructure model = new()
            {
                SelectionStartDate = headerInfo.StartDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                SelectionEndDate = headerInfo.EndDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
            };
            // The section always holds exactly one row, whatever the data set contains.
            return new List<FlatSelectionCriteriaStructure>() { model };
        }
    }
}

/*
 * Produces the unit-of-measure rows from the JSON unit mapping rather than from client files.
 * LoadData returns an empty DataSet, and MapData builds one FlatUOMTable per mapping entry, with
 * its SAFTunit and description, only when the header comment is "L" in any case.
 */
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.Models.MapModels;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;

using System.Collections.Generic;
using System.Data;

namespace SAF_T.TIP.Implementations
{
    public class UOMTable : BaseWriter<FlatUOMTable>, ITipWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            return new DataSet();
        }

        public override List<FlatUOMTable> MapData(XMLHeaderVM headerInfo, DataSet data)
        {
            List<FlatUOMTable> flatUOMTables = new List<FlatUOMTable>();
            if (!headerInfo.HeaderComment.ToUpper().Equals("L"))
            {
                return flatUOMTables;
            }

            // GetUOMMappings throws when the mapping file is missing or malformed.
            List<UnitOfMeasureMapper> uoms = GetUOMMappings();
            foreach (UnitOfMeasureMapper uom in uoms)
            {
                flatUOMTables.Add(new FlatUOMTable
                {
                    UnitOfMeasure = uom.SAFTunit,
                    Description = uom.Description
                });
            }

            return flatUOMTables;
        }
    }
}

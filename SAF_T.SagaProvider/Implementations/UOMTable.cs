/*
 * Produces unit-of-measure rows from GetUOMMappings rather than from loaded files. LoadData
 * returns an empty DataSet, and MapData ignores it. Rows are returned only when HeaderComment is
 * "L" in any case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SAF_T.DataModel;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using Syncfusion.XlsIO;
using SAF_T.FlatModels;
using SAF_T.Models.MapModels;

namespace SAF_T.SagaProvider.Implementations
{
    public class UOMTable : BaseWriter<FlatUOMTable>, IWriter
    {

        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            return new DataSet();
        }

        public override List<FlatUOMTable> MapData(XMLHeaderVM headerInfo, DataSet data)
        {
            List<FlatUOMTable> rez = new List<FlatUOMTable>();

            if (!headerInfo.HeaderComment.ToUpper().Equals("L"))
            {
                return rez;
            }

            // Each mapping gives one row, with its SAFT unit and description.
            foreach (UnitOfMeasureMapper item in GetUOMMappings())
            {
                rez.Add(new FlatUOMTable()
                {
                    UnitOfMeasure = item.SAFTunit,
                    Description = item.Description,
                });
            }
            return rez;
        }
    }
}

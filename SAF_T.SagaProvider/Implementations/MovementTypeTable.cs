/*
 * Builds a fixed table of movement types for the export without reading any input file. LoadData
 * fills one DataTable with code and description pairs and wraps it in a DataSet. The only outside
 * input is the skip decision from Core.Helper.ShouldSkipNode; when it says to skip, the method
 * returns null and no table is produced.
 */
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.SagaProvider.Implementations.Base;
using SAF_T.SagaProvider.Interfaces;
using System.Data;

namespace SAF_T.SagaProvider.Implementations
{
    /// <summary>
    /// Only LoadData is overridden here; every other writer step comes from
    /// BaseWriter&lt;FlatMovementTypeTable&gt;.
    /// </summary>
    public class MovementTypeTable : BaseWriter<FlatMovementTypeTable>, IWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            // The class name is the key passed to the skip check together with the header comment,
            // so renaming the class changes which setting turns this table off.
            bool skip = Core.Helper.ShouldSkipNode(this.GetType().Name, headerInfo.HeaderComment, "");
            if (skip)
            {
                return null;
            }

            // The table is named after the class, giving MovementTypeTable; the same name is set
            // again after the table is added to the DataSet.
            var table = new DataTable
            {
                TableName = this.GetType().Name
            };

            // Both columns are text, so codes such as "100" and "101" keep their exact form; the
            // rows keep the order in which they are added below.
            table.Columns.Add("MovementType", typeof(string));
            table.Columns.Add("Description", typeof(string));

            // Each block creates a row from the table schema, fills both columns and appends it;
            // reusing the row variable is harmless because the table keeps its own reference to
            // each added row.
            var row = table.NewRow();
            row["MovementType"] = "10";
            row["Description"] = "Achiziție";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "20";
            row["Description"] = "Producție";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "30";
            row["Description"] = "Vânzare";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "40";
            row["Description"] = "Retur produse vândute";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "50";
            row["Description"] = "Retur produse achiziționate";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "60";
            row["Description"] = "Reduceri comerciale primite";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "70";
            row["Description"] = "Consum";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "80";
            row["Description"] = "Transfer intern";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "90";
            row["Description"] = "Cheltuieli ulterioare incluse în valoarea de intrare";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "100";
            row["Description"] = "Diferențe de preț pozitive";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "101";
            row["Description"] = "Diferențe de preț negative";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "110";
            row["Description"] = "Plus de inventar";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "120";
            row["Description"] = "Minus de inventar";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "130";
            row["Description"] = "Ajustări pentru deprecierea stocurilor";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "140";
            row["Description"] = "Reluări de ajustări pentru deprecierea stocurilor";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "150";
            row["Description"] = "Bunuri acordate cu titlu gratuit";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "160";
            row["Description"] = "Bunuri degradate";
            table.Rows.Add(row);

            row = table.NewRow();
            row["MovementType"] = "170";
            row["Description"] = "Bunuri expirate";
            table.Rows.Add(row);

            // This is the last of 19 rows; a new movement type needs another block like these,
            // placed before AcceptChanges.
            row = table.NewRow();
            row["MovementType"] = "180";
            row["Description"] = "Alte tranzacții";
            table.Rows.Add(row);

            // AcceptChanges marks every added row as Unchanged, so the table carries no pending
            // Added state into later processing.
            table.AcceptChanges();
            var ds = new DataSet();
            ds.Tables.Add(table);
            // The name is set to the same value again, and the DataSet holds exactly one table.
            table.TableName = this.GetType().Name;

            return ds;
        }
    }
}

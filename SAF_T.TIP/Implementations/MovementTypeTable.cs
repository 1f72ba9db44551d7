/*
 * Supplies the fixed table of stock movement types. Unless the node is skipped, LoadData builds a
 * two-column string table named after the class and fills it with nineteen code and description
 * rows. It returns that table as the only table in a new DataSet.
 */
using System.Data;
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;

namespace SAF_T.TIP.Implementations
{
    public class MovementTypeTable : BaseWriter<FlatMovementTypeTable>, ITipWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            // When ShouldSkipNode says so, LoadData returns null rather than an empty DataSet, so
            // callers must handle a null result.
            if (Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, ""))
                return null;

            DataTable dt = new DataTable();
            // The table takes the class name, "MovementTypeTable", as its name; the same name is
            // assigned again after the table joins the DataSet.
            dt.TableName = this.GetType().Name;
            // Both columns hold strings, so codes such as "100" and "101" are text values, not
            // numbers, and would sort as text if ordered.
            dt.Columns.Add("MovementType", typeof(string));
            dt.Columns.Add("Description", typeof(string));

            // Rows are added in ascending code order, mostly in steps of ten; 101 follows 100 as
            // the negative counterpart of the positive price differences.
            DataRow row = dt.NewRow();
            row["MovementType"] = "10";
            row["Description"] = "Achiziție";
            dt.Rows.Add(row);


            row = dt.NewRow();
            row["MovementType"] = "20";
            row["Description"] = "Producție";
            dt.Rows.Add(row);


            row = dt.NewRow();
            row["MovementType"] = "30";
            row["Description"] = "Vânzare";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["MovementType"] = "40";
            row["Description"] = "Retur produse vândute";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["MovementType"] = "50";
            row["Description"] = "Retur produse achiziționate";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["MovementType"] = "60";
            row["Description"] = "Reduceri comerciale primite";
            dt.Rows.Add(row);


            row = dt.NewRow();
            row["MovementType"] = "70";
            row["Description"] = "Consum";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["MovementType"] = "80";
            row["Description"] = "Transfer intern";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["MovementType"] = "90";
            row["Description"] = "Cheltuieli ulterioare incluse în valoarea de intrare";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["MovementType"] = "100";
            row["Description"] = "Diferențe de preț pozitive";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["MovementType"] = "101";
            row["Description"] = "Diferențe de preț negative";
            dt.Rows.Add(row);


            row = dt.NewRow();
            row["MovementType"] = "110";
            row["Description"] = "Plus de inventar";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["MovementType"] = "120";
            row["Description"] = "Minus de inventar";
            dt.Rows.Add(row);


            row = dt.NewRow();
            row["MovementType"] = "130";
            row["Description"] = "Ajustări pentru deprecierea stocurilor";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["MovementType"] = "140";
            row["Description"] = "Reluări de ajustări pentru deprecierea stocurilor";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["MovementType"] = "150";
            row["Description"] = "Bunuri acordate cu titlu gratuit";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row["MovementType"] = "160";
            row["Description"] = "Bunuri degradate";
            dt.Rows.Add(row);


            row = dt.NewRow();
            row["MovementType"] = "170";
            row["Description"] = "Bunuri expirate";
            dt.Rows.Add(row);


            row = dt.NewRow();
            row["MovementType"] = "180";
            row["Description"] = "Alte tranzacții";
            dt.Rows.Add(row);

            // AcceptChanges marks all nineteen rows as Unchanged, so the table carries no pending
            // Added row state into the DataSet it is returned in.
            dt.AcceptChanges();


            // The DataSet holds just this one table; assigning the name again after adding it
            // leaves the table called "MovementTypeTable".
            var result = new DataSet();
            result.Tables.Add(dt);
            dt.TableName = GetType().Name;

            return result;
        }

    }
}

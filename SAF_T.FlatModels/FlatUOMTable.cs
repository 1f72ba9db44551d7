/*
 * Holds one unit of measure code and its description as strings.
 */
namespace SAF_T.FlatModels
{
    public class FlatUOMTable : FlatModel
    {
        public string UnitOfMeasure { get; set; }

        public string Description { get; set; }
    }
}

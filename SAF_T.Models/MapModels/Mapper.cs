/*
 * Holds two strings and a value typed as object, so any value fits.
 */
namespace SAF_T.Models.MapModels {

    public class Mapper {
        public string ColoanaIntrare { get; set; }
        public string ColoanaIesire { get; set; }
        public object Valoare { get; set; }
    }
}

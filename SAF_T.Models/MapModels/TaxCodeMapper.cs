/*
 * Holds one pair of tax code strings, Input and Output, with no logic.
 */
using System;
namespace SAF_T.Models.MapModels {

    public class TaxCodeMapper {
        public String Input { get; set; }
        public String Output { get; set; }
    }
}

/*
 * Describes one unit of measure with three unit strings, a description and a factor.
 */
using System;

namespace SAF_T.Models.MapModels {
    public class UnitOfMeasureMapper {
        public String ERPunit { get; set; }
        public String Description { get; set; }
        public String SAFTunit { get; set; }
        public String SIunit { get; set; }
        /// <summary>
        /// A double that defaults to 0 when not set.
        /// </summary>
        public double ConversionFactor { get; set; }
    }
}

/*
 * Holds one pair of GL account strings: an input value and its output value.
 */
using System;

namespace SAF_T.Models.MapModels {

    public class GLAccountMapper {
        public String InputGLA { get; set; }
        public String OutputGLA { get; set; }
    }
}

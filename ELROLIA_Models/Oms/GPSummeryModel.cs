/*
 * Holds one summary row: two name strings, 64-bit Bag and Box counts and a decimal Weight.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class GPSummeryModel
    {
        public string Unload_Hub { get; set; }
        public string Item_Destination { get; set; }
        public long Bag { get; set; }
        public long Box { get; set; }
        public decimal Weight { get; set; }
    }
}

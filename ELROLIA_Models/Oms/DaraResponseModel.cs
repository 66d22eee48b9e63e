/*
 * Holds a validity flag and a CN_Number string, defaulting to false and null.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class DaraResponseModel
    {
        public bool Is_Valid { get; set; }
        public string CN_Number { get; set; }
    }
}

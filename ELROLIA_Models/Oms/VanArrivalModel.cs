using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class VanArrivalModel
    {
        public string Arrival_Date { get; set; }
        public string Arrival_Time { get; set; }
    }
}

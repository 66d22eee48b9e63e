using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class VanArrivalModel
    {
        public string Arrival_Date { get; set; }
        public TimeSpan Arrival_Time { get; set; }
    }
}

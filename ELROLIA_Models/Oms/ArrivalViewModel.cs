/*
 * Groups a gatepass, a DispatchModel list, one ArrivalModel detail and an ArrivalModel list; every
 * member starts null.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class ArrivalViewModel
    {
        public GatepassModel Gatepass { get; set; }
        public List<DispatchModel> DpList { get; set; }
        public ArrivalModel BagDetail { get; set; }
        public List<ArrivalModel> ListBagItems { get; set; }
    }
}

/*
 * Pairs one GatepassModel with a DispatchModel list in GpDetail; both start null.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class GatePassReportView
    {
        public GatepassModel Gatepass { get; set; }
        public List<DispatchModel> GpDetail { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class GatepassModel
    {
        public uint Branch_Id { get; set; }
        public string Van_No { get; set; }
        public uint Route_Id { get; set; }
        public string Division { get; set; }
        public uint Driver_Id { get; set; }
        public string Driver_Name { get; set; }
        public uint Gc_Id { get; set; }
        public string Gc_Name { get; set; }
        public uint Dest_City_Id { get; set; }
        public string Seal_No { get; set; }
        public string Close_Date { get; set; }
        public bool Is_Open { get; set; }
        public string Transport_Mode { get; set; }
        public string Sync { get; set; }
        public bool Is_Deleted { get; set; }
        public string Created_By { get; set; }
        public string Remarks { get; set; }
        public bool Is_Combined { get; set; }
        public long Trans_Id { get; set; }
        public string Open_Date { get; set; }
        public string Route_Name { get; set; }
        public string Van_Name { get; set; }
    }
}

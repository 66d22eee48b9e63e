/*
 * Carries one van loading row with ids beside matching display names, such as Item_Destination_Id
 * and Item_Destination.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class VanLoadingModel
    {
        public long Trans_Id { get; set; }
        public uint Branch_Id { get; set; }
        public string Van_No { get; set; }
        public string Item { get; set; }
        public int Pcs { get; set; }
        public decimal Weight { get; set; }
        public uint Route_Dest_Id { get; set; }
        public uint Item_Destination_Id { get; set; }
        public uint Item_Origin_Id { get; set; }
        public string Remarks { get; set; }
        public string Bag_Serial { get; set; }
        public string Created_By { get; set; }
        /// <summary>
        /// Trans_Id_From is a second long beside Trans_Id; the two are set independently.
        /// </summary>
        public long Trans_Id_From { get; set; }
        public int Screen_Id { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Dispatch_Date is a string and is not parsed here.
        /// </summary>
        public string Dispatch_Date { get; set; }
        public string Item_Destination { get; set; }
        public string Route_Destination { get; set; }
    }
}

/*
 * Carries one van arrival row, keeping the arrived Pcs and Weight beside the dispatched
 * Dispatch_Pcs and Dispatch_Weight.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class VanArrivalModel
    {
        /// <summary>
        /// The arrival date is a string and the time a TimeSpan, held apart as in ArrivalModel.
        /// </summary>
        public string Arrival_Date { get; set; }
        public TimeSpan Arrival_Time { get; set; }
        public string Item_No { get; set; }
        public string Item_Type { get; set; }
        public uint Origin_Id { get; set; }
        public string Origin { get; set; }
        public uint Dest_Id { get; set; }
        public string Destination { get; set; }
        public string Status { get; set; }
        public int Pcs { get; set; }
        /// <summary>
        /// Both figures are stored as given; no difference or match between arrived and dispatched
        /// values is computed here.
        /// </summary>
        public int Dispatch_Pcs { get; set; }
        public decimal Weight { get; set; }
        public decimal Dispatch_Weight { get; set; }
        public decimal Vol_Weight { get; set; }
        public string Handling_Instruction { get; set; }
        public string Special_Instruction { get; set; }
        public string Van_No { get; set; }
        public long Trans_Id { get; set; }
        public uint Branch_Id { get; set; }
        public string Transit_Type { get; set; }
        public string Bag_Seal { get; set; }
        public uint Route_Dest_Id { get; set; }
        public string Bag_Division { get; set; }
        /// <summary>
        /// Is_Arrived and Is_Extra are ints while Is_None_Gp is a bool.
        /// </summary>
        public int Is_Arrived { get; set; }
        public int Is_Extra { get; set; }
        public bool Is_None_Gp { get; set; }
    }
}

/*
 * Carries one dispatch record as plain auto-properties with no logic. GatePassReportView and
 * ArrivalViewModel both hold lists of it, so a field added here shows up in both.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class DispatchModel
    {
        public int Is_Extra { get; set; }
        public long Trans_Id { get; set; }
        public string Item_No { get; set; }
        public uint Branch_Id { get; set; }
        public string Item_Type { get; set; }
        /// <summary>
        /// Dispatch_Date is a string, so any date format is kept as given and never parsed here.
        /// </summary>
        public string Dispatch_Date { get; set; }
        public int Pcs { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Weight, Vol_Weight and Mbag_Weight are decimal while Amount is double, so mixing them in
        /// arithmetic needs an explicit cast.
        /// </summary>
        public decimal Weight { get; set; }
        public decimal Vol_Weight { get; set; }
        /// <summary>
        /// Origin_Id, Dest_Id, Bag_Origin_Id, Bag_Dest_Id and Route_Dest_Id are separate unsigned
        /// fields; setting one updates no other.
        /// </summary>
        public uint Origin_Id { get; set; }
        public uint Dest_Id { get; set; }
        public string Handling_Instruction { get; set; }
        public string Special_Instruction { get; set; }
        public string Bag_Seal { get; set; }
        public string Van_No { get; set; }
        public decimal Mbag_Weight { get; set; }
        public uint User_Id { get; set; }
        /// <summary>
        /// Is_None_Gp is a bool, while Is_Extra, Is_Print and Is_Arrived are ints.
        /// </summary>
        public bool Is_None_Gp { get; set; }
        public int Screen_Id { get; set; }
        public string Remarks { get; set; }
        public string Bag_Type { get; set; }
        public int Book_Type_Id { get; set; }
        public double Amount { get; set; }
        public uint Client_Id { get; set; }
        public uint Courier_Id { get; set; }
        public string Transit_Type { get; set; }
        public string Heavy { get; set; }
        public uint Bag_Origin_Id { get; set; }
        public string Pbag { get; set; }
        public string Mbag { get; set; }
        public string Bag_No { get; set; }
        public string Bag_Division { get; set; }
        public uint Bag_Dest_Id { get; set; }
        public string Product { get; set; }
        public string Last_Status { get; set; }
        public string CN_Number { get; set; }
        public string Origin { get; set; }
        public string Destination { get; set; }
        public uint Route_Dest_Id { get; set; }
        public int Is_Print { get; set; }
        public int Total_Packets { get; set; }
        public string Bag_Destination { get; set; }
        public string Route_Destination { get; set; }
        public int Is_Arrived { get; set; }
    }
}

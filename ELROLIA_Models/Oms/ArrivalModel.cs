/*
 * Carries one arrival record as plain auto-properties with no logic or checks, so strings start
 * null and numbers start zero until set. ArrivalViewModel uses it both for a single BagDetail and
 * for its ListBagItems list.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class ArrivalModel
    {
        /// <summary>
        /// Is_Extra and Is_Arrived are ints, not bools, so any integer is accepted and readers must
        /// choose their own test for true.
        /// </summary>
        public int Is_Extra { get; set; }
        public string Item_No { get; set; }
        public string Bag_No { get; set; }
        public string Item_Type { get; set; }
        /// <summary>
        /// The date is held as a string while the time of day is a separate TimeSpan; nothing here
        /// parses or joins them.
        /// </summary>
        public string Arrival_Date { get; set; }
        public TimeSpan Arrival_Time { get; set; }
        public uint Branch_Id { get; set; }
        public int Pcs { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Weight is decimal while Amount is double, so arithmetic mixing them needs an explicit
        /// cast.
        /// </summary>
        public decimal Weight { get; set; }
        public double Amount { get; set; }
        public decimal Vol_Weight { get; set; }
        public uint Bag_Origin_Id { get; set; }
        public uint Bag_Dest_Id { get; set; }
        public uint Origin_Id { get; set; }
        public uint Dest_Id { get; set; }
        public string Handling_Instruction { get; set; }
        public string Special_Instruction { get; set; }
        public string Bag_Seal { get; set; }
        public string BH_Remarks { get; set; }
        public string Van_No { get; set; }
        public long Trans_Id { get; set; }
        public decimal Mbag_Weight { get; set; }
        public uint User_Id { get; set; }
        public int Screen_Id { get; set; }
        public string Bag_Type { get; set; }
        public int Book_Type_Id { get; set; }
        public uint Courier_Id { get; set; }
        public uint Client_Id { get; set; }
        public string Remarks { get; set; }
        public string Heavy { get; set; }
        public string Bag_Division { get; set; }
        public string Origin { get; set; }
        public string Destination { get; set; }
        public string Bag_Destination { get; set; }
        public int Total_Packets { get; set; }
        public int Is_Arrived { get; set; }
        public string Transit_Type { get; set; }
        public string Bag_Origin { get; set; }
    }
}

/*
 * Carries one packet receipt as plain auto-properties; the Global namespace import supplies
 * WeightDimentionModel for the Vol_Weight_Dims list.
 */
using System;
using System.Collections.Generic;
using ELROLIA_Models.Global;

namespace ELROLIA_Models.Oms
{
    public class PacketReceiveModel
    {
        public uint Courier_Id { get; set; }
        public string Receive_Date { get; set; }
        public uint Origin_Id { get; set; }
        public string CN_Number { get; set; }
        public string CN_Ref { get; set; }
        public int Receive_Type_Id { get; set; }
        public int Book_Type_Id { get; set; }
        public int Pcs { get; set; }
        public decimal Weight { get; set; }
        /// <summary>
        /// Vol_Weight_Kg and Vol_Weight are both decimals stored independently; neither is derived
        /// from Vol_Weight_Dims here.
        /// </summary>
        public decimal Vol_Weight_Kg { get; set; }
        public decimal Vol_Weight { get; set; }
        public uint Route_Id { get; set; }
        public string Van_No { get; set; }
        public string Status { get; set; }
        public uint Client_Id { get; set; }
        /// <summary>
        /// Amount is double while Weight is decimal, so arithmetic mixing them needs an explicit
        /// cast.
        /// </summary>
        public double Amount { get; set; }
        public uint Branch_Id { get; set; }
        public string Flyer_No { get; set; }
        public string Ref_No { get; set; }
        public string Remarks { get; set; }
        public string Handling_Instruction { get; set; }
        public string Special_Instruction { get; set; }
        public uint User_Id { get; set; }
        public int Screen_Id { get; set; }
        public List<WeightDimentionModel> Vol_Weight_Dims { get; set; }
        public bool Is_Online { get; set; }
        public string COD_Barcode { get; set; }
        public string Cour_Code { get; set; }
        public string Cour_Name { get; set; }
        public int Mail_No { get; set; }
        /// <summary>
        /// Is_Received is a string, not a bool, so its values are whatever the caller stores.
        /// </summary>
        public string Is_Received { get; set; }
        /// <summary>
        /// Receiveable, Received and Balance are separate ints; Balance is not computed from the
        /// other two here.
        /// </summary>
        public int Receiveable { get; set; }
        public int Received { get; set; }
        public int Balance { get; set; }
    }
}

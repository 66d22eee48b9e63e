/*
 * Holds one tracking row for display; Activity and Trans_Id are the only nullable fields, so a row
 * without them keeps null rather than a default value.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class TrackinigViewModel
    {
        public string Item_No { get; set; }
        public DateTime? Activity { get; set; }
        public string Status { get; set; }
        public string Branch_Name { get; set; }
        public string Bag_No { get; set; }
        public string Origin_City { get; set; }
        public string Item_Destination { get; set; }
        public string Bag_Destination { get; set; }
        /// <summary>
        /// Pcs and Weight are non-nullable and read zero when unset.
        /// </summary>
        public int Pcs { get; set; }
        public decimal Weight { get; set; }
        public long? Trans_Id { get; set; }
        public string Van_No { get; set; }
        public string Cour_Name { get; set; }
        public string User_Name { get; set; }
        public string Remarks { get; set; }
    }
}

/*
 * Describes one route detail under a route head, carrying its own list of LocalAreaModel rows in
 * LocalAreas.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class LocalRouteDetailsModel
    {
        public uint Local_Route_Head_Id { get; set; }
        public string Local_Route_Details { get; set; }
        public uint Hub_Id { get; set; }
        public int Local_Route_Details_Code { get; set; }
        /// <summary>
        /// LocalAreas starts null, so callers must create the list before adding areas.
        /// </summary>
        public List<LocalAreaModel> LocalAreas { get; set; }
        public string Local_Route_Head_Code { get; set; }
        public uint Route_Type_Id { get; set; }
        public string Route_Type { get; set; }
        public string Route_Category { get; set; }
        public bool Incentive { get; set; }
        /// <summary>
        /// Expiry_Date is a plain string and is not parsed here.
        /// </summary>
        public string Expiry_Date { get; set; }
        public string Old_Route_Code { get; set; }
        public bool Is_Active { get; set; }
        public uint Branch_Id { get; set; }
    }
}

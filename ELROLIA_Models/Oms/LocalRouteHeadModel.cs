/*
 * Forms the top of a three-level tree: a head holds LocalRouteDetailsModel rows, each of which
 * holds LocalAreaModel rows.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class LocalRouteHeadModel
    {
        public uint Local_Route_Head_Id { get; set; }
        /// <summary>
        /// Starts null; nothing here fills it, so loaders must assign the list.
        /// </summary>
        public List<LocalRouteDetailsModel> LocalRouteDetails { get; set; }
        public string Local_Route_Head { get; set; }
        public string Local_Route_Head_Code { get; set; }
        public string Division { get; set; }
        public uint Hub_Id { get; set; }
        public uint Branch_Id { get; set; }
        public bool Is_Active { get; set; }
        public string Created_By { get; set; }
        public string Chief_Emp_No { get; set; }
        public string Chief_Name { get; set; }
    }
}

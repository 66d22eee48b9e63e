/*
 * Holds a route's id, short origin and destination, description, mode, origin and destination ids,
 * order, type, state and user, plus its stop rows in Route_Detail.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class RouteModel
    {
        public uint Route_Id { get; set; }
        public string Route_Short_Origin { get; set; }
        public string Route_Short_Dest { get; set; }
        public string Route_Desc { get; set; }
        public string Route_Mode { get; set; }
        public uint Route_Origin_Id { get; set; }
        public uint Route_Dest_Id { get; set; }
        public string Route_Order { get; set; }
        public string Route_Type { get; set; }
        public string Route_State { get; set; }
        public uint User_Id { get; set; }
        /// <summary>
        /// Route_Detail has no initializer, so it is null on a new RouteModel until a list is
        /// assigned.
        /// </summary>
        public List<RouteDetailsModel> Route_Detail { get; set; }
    }
}

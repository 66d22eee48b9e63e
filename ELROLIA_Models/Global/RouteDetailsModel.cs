/*
 * Holds one stop of a route: its order number, the stop-over location id and the stop-over type.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class RouteDetailsModel
    {
        public int Route_Ord { get; set; }
        public uint Stop_Over_Loc_Id { get; set; }
        public string Stop_Over_Type { get; set; }
    }
}

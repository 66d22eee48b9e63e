/*
 * Carries one area row; Local_Route_Details_Code shares its name and int type with
 * LocalRouteDetailsModel, which holds a list of these.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class LocalAreaModel
    {
        public int Local_Route_Details_Code { get; set; }
        public string Area_Name { get; set; }
        public uint Hub_Id { get; set; }
        public uint Branch_Id { get; set; }
        public string Area_Nature { get; set; }
        public bool Is_Active { get; set; }
    }
}

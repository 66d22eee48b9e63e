/*
 * Carries one route assignment as plain auto-properties, holding head and details ids and codes,
 * an employee, a date range and flags.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Oms
{
    public class LocalRouteAssignModel
    {
        /// <summary>
        /// Local_Route_Head_Id and Hub_Id are int here but uint in LocalRouteHeadModel, so copying
        /// between them needs a cast.
        /// </summary>
        public int Local_Route_Head_Id { get; set; }
        public string Local_Route_Head_Code { get; set; }
        public int Local_Route_Details_Id { get; set; }
        public int Local_Route_Details_Code { get; set; }
        public string Old_Route_Code { get; set; }
        public int Emp_No { get; set; }
        public string Emp_Name { get; set; }
        public string Category { get; set; }
        public string Purpose { get; set; }
        public string Route_Type { get; set; }
        /// <summary>
        /// Start_Date and End_Date are strings; nothing here checks their order.
        /// </summary>
        public string Start_Date { get; set; }
        public string End_Date { get; set; }
        public string Remarks { get; set; }
        public bool Is_Active { get; set; }
        public uint Branch_Id { get; set; }
        public int Hub_Id { get; set; }
        public string Created_By { get; set; }
        public long lut { get; set; }
        public string Old_Route_Name { get; set; }
        public string Local_Route_Details { get; set; }
    }
}

/*
 * Holds a courier's identity, contact numbers, employee number, type, branch and user. Its ids are
 * unsigned, while ICourierRepository takes station and courier ids as signed ints.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class CourierModel
    {
        public uint Courier_Id { get; set; }
        public string Cour_Code { get; set; }
        public string Cour_Name { get; set; }
        public string Cour_Address { get; set; }
        public string Mobile_1 { get; set; }
        public string Mobile_2 { get; set; }
        public string Emp_No { get; set; }
        public uint Cour_Type_Id { get; set; }
        public uint Branch_Id { get; set; }
        public uint User_Id { get; set; }
    }
}

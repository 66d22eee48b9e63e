/*
 * Holds a van's number, name, registration, model, type, vehicle type, branch and user. Van_No is
 * a string here, while CheckVanNoAlreadyExistWithBranhID takes it as an int.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class VanModel
    {
        public string Van_No { get; set; }
        public string Van_Name { get; set; }
        public string Reg_No { get; set; }
        public string Van_Model { get; set; }
        public string Van_Type { get; set; }
        public uint Branch_Id { get; set; }
        public uint User_Id { get; set; }
        public string Vehical_Type { get; set; }
    }
}

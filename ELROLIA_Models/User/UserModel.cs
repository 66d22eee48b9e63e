/*
 * Carries one user account with role, app and city ids; List_User_Roles holds RoleModel objects.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.User
{
    public class UserModel
    {
        public string User_Name { get; set; }
        public string User_Password { get; set; }
        public uint Default_City_Id { get; set; }
        public uint User_Id { get; set; }
        public string Ip_Address { get; set; }
        /// <summary>
        /// The app, role and city id lists hold strings while RoleModel ids are uint, so comparing
        /// them needs a conversion.
        /// </summary>
        public List<string> List_Of_App_Id { get; set; }
        public string User_Email { get; set; }
        public string User_Employee_no { get; set; }
        public uint User_Type_Id { get; set; }
        public uint Dept_Id { get; set; }
        public List<RoleModel> List_User_Roles { get; set; }
        public string Activation_Code { get; set; }
        public string User_Type { get; set; }
        /// <summary>
        /// Other_City_Ids is a single string kept apart from List_Of_Cities_Id; neither updates the
        /// other.
        /// </summary>
        public string Other_City_Ids { get; set; }
        public string Created_By { get; set; }
        public List<string> List_Of_Cities_Id { get; set; }
        public string Modified_By { get; set; }
        public bool Is_Online { get; set; }
        public List<string> List_Of_Role_Id { get; set; }
    }
}

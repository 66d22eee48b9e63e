/*
 * Pairs two unsigned ids, Role_Id and App_Id; UserModel holds a list of these.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.User
{
    public class RoleModel
    {
        public uint Role_Id { get; set; }
        public uint App_Id { get; set; }
    }
}

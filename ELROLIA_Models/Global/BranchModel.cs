/*
 * Holds a branch's code, unsigned id, zone and name; GlobalModel keeps a list of these.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class BranchModel
    {
        public string Branch_Code { get; set; }
        public uint Branch_Id { get; set; }
        public string Zone { get; set; }
        public string Branch_Name { get; set; }
    }
}

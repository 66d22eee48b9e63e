/*
 * Holds a zone's unsigned id and name; GlobalModel keeps a list of these.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class ZoneModel
    {
        public uint Zone_Id { get; set; }
        public string Zone_Name { get; set; }
    }
}

/*
 * Holds the version link and the application link that GetNavDeskUpdateURLs returns.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class NavDeskUpdateModel
    {
        public string Ver_Link { get; set; }
        public string App_Link { get; set; }
    }
}

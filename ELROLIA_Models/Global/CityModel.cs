/*
 * Holds a city's unsigned id and name, the item type of the city lists.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class CityModel
    {
        public uint City_Id { get; set; }
        public string City_Name { get; set; }
    }
}

/*
 * Holds a single pin code string.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class PincodeModel
    {
        public string Pin_Code { get; set; }
    }
}

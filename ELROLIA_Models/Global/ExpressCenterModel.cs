/*
 * Carries a branch id and an Android flag; GetExpressCenters takes it as its argument.
 */
using System;
using System.Collections.Generic;

namespace ELROLIA_Models.Global
{
    public class ExpressCenterModel
    {
        public uint Branch_Id { get; set; }
        public bool Is_Android { get; set; }
    }
}

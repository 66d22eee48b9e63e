/*
 * Declares an interface with no members, so implementing it adds no required methods.
 */
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace ELROLIA_IBusinessLogics.Oms
{
    public interface IManifestLogic
    {

    }
}

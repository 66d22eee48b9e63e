/*
 * Declares an empty manifest logic class that implements IManifestLogic and has no members of its
 * own.
 */
using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using MelbeFen.Oms;
using TalroFen;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;

namespace QuataTor.Oms
{
    public class ManifestLogic : IManifestLogic
    {
    }
}

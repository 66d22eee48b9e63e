using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using MelbeFen.Oms;

namespace QuataTor.Oms
{
    public class VanLoadingLogic : IVanLoadingLogic
    {
        IVandLoadingRepository repo;
        public VanLoadingLogic()
        {
            repo = new VandLoadingRepository();
        }
    }
}

/*
 * Thin business layer over one CommonRepository created in the constructor. GetProvinces and
 * GetNavDeskUpdateURLs return its results unchanged; the latter gives a single NavDeskUpdateModel,
 * not a list.
 */
using ELROLIA_IBusinessLogics.Global;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MelbeFen.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuataTor.Global
{
    public class CommonLogic : ICommonLogic
    {
        ICommonRepository repo;
        public CommonLogic()
        {
            repo = new CommonRepository();
        }

        public async Task<List<ProvinceModel>> GetProvinces()
        {
            return await repo.GetProvinces();
        }
        public async Task<NavDeskUpdateModel> GetNavDeskUpdateURLs()
        {
            return await repo.GetNavDeskUpdateURLs();
        }
    }
}

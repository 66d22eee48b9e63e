/*
 * Thin business layer over one RouteRepository created in the constructor. GetActiveRoutes hands
 * the route id straight to the repository, which alone decides how it filters.
 */
using ELROLIA_IBusinessLogics.Global;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MelbeFen.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuataTor.Global
{
    public class RouteLogic : IRouteLogic
    {
        IRouteRepository repo;
        public RouteLogic()
        {
            repo = new RouteRepository();
        }

        public async Task<List<RouteModel>> GetActiveRoutes(int RouteId)
        {
            return await repo.GetActiveRoutes(RouteId);
        }
    }
}

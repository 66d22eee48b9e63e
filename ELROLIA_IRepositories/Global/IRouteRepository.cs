/*
 * Declares route storage: active routes with an optional RouteId that defaults to 0, the full
 * route list, the stop rows of one route, and add and delete.
 */
using ELROLIA_Models.Global;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Global
{
    public interface IRouteRepository
    {
        Task<List<RouteModel>> GetActiveRoutes(int RouteId = 0);
        Task<List<RouteModel>> GetAllRoutes();
        Task<List<RouteDetailsModel>> GetRouteDetails(int RouteId);
        Task<bool> Add(RouteModel model);
        Task<bool> DeleteRoute(int Route_Id);
    }
}

/*
 * Declares the local-route storage behind ILocalRouteLogic. It covers type and category lists,
 * master routes by list, code or name, child routes by name, id or head, area lists, and employee
 * route assignments with status changes and checks. Results come back as typed models, int ids,
 * bools or lists, while the logic layer mostly returns GenericResponse.
 */
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Oms
{
    public interface ILocalRouteRepository
    {
        Task<List<LocalRouteTypeModel>> GetLocalRouteType();
        Task<List<LocalRouteCategoryModel>> GetLocalRouteCategory();
        Task<List<LocalAreaTypeModel>> GetLocalAreaType();
        Task<List<LocalRouteHeadModel>> GetLocalMasterRouteList(uint Station_Id, uint Hub_Id);
        Task<LocalRouteHeadModel> GetLocalMasterRouteByName(string LocalRouteHead, uint Station_Id, uint Hub_Id);
        Task<LocalRouteHeadModel> GetLocalMasterRouteByCode(int LocalRouteHeadCode, uint Station_Id, uint Hub_Id);
        Task<LocalRouteDetailsModel> GetLocalDetailsRouteByName(LocalRouteDetailsModel model);
        Task<LocalRouteDetailsModel> GetLocalDetailsRouteById(int LocalRouteHeadId, int LocalRouteDetailsId, uint Branch_Id);
        /// <summary>
        /// The four add methods return int, unlike the update and status methods, which return
        /// bool.
        /// </summary>
        Task<int> AddLocalRouteHead(LocalRouteHeadModel model);
        Task<int> AddLocalRouteDetails(LocalRouteDetailsModel model);
        Task<int> AddLocalRouteAreas(List<LocalAreaModel> lst);
        Task<int> AddLeopardRouteAssign(LocalRouteAssignModel model);
        Task<LocalRouteAssignModel> GetLocalRouteAssignByEmployee(LocalRouteAssignModel model);
        Task<bool> UpdateLeopardAssignedRoute(LocalRouteAssignModel model);
        /// <summary>
        /// Checks assignments by Branch_Id, while CheckLeopardRouteAlreadyAssigned checks them by
        /// employee number; both return lists of LocalRouteAssignModel.
        /// </summary>
        Task<List<LocalRouteAssignModel>> CheckRouteAlreadyAssigned(int Head_Id, int Details_Id, int Branch_Id, int Hub_Id);
        Task<List<LocalRouteDetailsModel>> GetLocalDetailsRouteByHead(int LocalRouteHead_Id, uint Branch_Id, uint Hub_Id);
        Task<List<LocalRouteAssignModel>> GetLeopardsAssigRoutesByChildCode(int Local_Route_Details_Code, uint Hub_Id);
        Task<bool> ChangeMasterRouteStatus(LocalRouteAssignModel model);
        Task<bool> ChangeChildRouteStatus(LocalRouteAssignModel model);
        Task<List<LocalAreaModel>> GetAreasByChildRoute(LocalRouteDetailsModel model);
        Task<List<LocalRouteAssignModel>> CheckLeopardRouteAlreadyAssigned(int Head_Id, int Details_Id, string Emp_No, int Hub_Id);
        /// <summary>
        /// Returns a list of assignments for an old route code, employee and hub rather than a
        /// bool.
        /// </summary>
        Task<List<LocalRouteAssignModel>> CheckOldRouteAvailable(string Old_Route_Code, string Emp_No, int Hub_Id);
        /// <summary>
        /// Takes the branch and hub ids as strings and returns a CourierModel, not a route model.
        /// </summary>
        Task<CourierModel> GetOldRouteCode(string Old_Route_Code, string Branch_Id, string Hub_Id);
    }
}

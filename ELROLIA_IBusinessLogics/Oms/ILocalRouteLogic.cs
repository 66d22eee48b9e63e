/*
 * Declares local-route management scoped by station and hub. It covers lookup lists for area,
 * category and route types, master routes found by list, code or name, child routes and their
 * areas, and the assignment of routes to employees, with status changes and checks for existing
 * assignments and old route codes. Most operations wrap their result in GenericResponse, so
 * callers unwrap results from that object.
 */
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace ELROLIA_IBusinessLogics.Oms
{
    public interface ILocalRouteLogic
    {
        Task<List<LocalAreaTypeModel>> GetLocalAreaType();
        Task<List<LocalRouteCategoryModel>> GetLocalRouteCategory();
        Task<List<LocalRouteTypeModel>> GetLocalRouteType();
        /// <summary>
        /// Station and hub are unsigned ids here, while the assignment checks further down take
        /// Hub_Id as a signed int.
        /// </summary>
        Task<GenericResponse> GetLocalMasterRouteList(uint Station_Id, uint Hub_Id);
        Task<GenericResponse> GetLocalMasterRouteByCode(int Route_Head_Code, uint Station_Id, uint Hub_Id);
        Task<GenericResponse> GetLocalMasterRouteByName(string Route_Head_Name, uint Station_Id, uint Hub_Id);
        Task<GenericResponse> GetLocalDetailsRouteByName(LocalRouteDetailsModel model);
        Task<GenericResponse> GetLocalDetailsRouteById(int LocalRouteHead_Id, int LocalRouteDetailsId, uint Branch_Id);
        Task<GenericResponse> AddLocalRouteHead(LocalRouteHeadModel model);
        Task<GenericResponse> AddLocalRouteDetails(LocalRouteDetailsModel model);
        /// <summary>
        /// Takes a whole list of areas in one call instead of one area per call.
        /// </summary>
        Task<GenericResponse> AddLocalRouteAreas(List<LocalAreaModel> model);
        Task<GenericResponse> AddLeopardRouteAssign(LocalRouteAssignModel model);
        Task<LocalRouteAssignModel> GetLocalRouteAssignByEmployee(LocalRouteAssignModel model);
        Task<GenericResponse> UpdateLeopardAssignedRoute(LocalRouteAssignModel model);
        /// <summary>
        /// Matches an employee by the Emp_No string. The repository also has a variant keyed by
        /// Branch_Id, and this interface does not declare it.
        /// </summary>
        Task<GenericResponse> CheckLeopardRouteAlreadyAssigned(int Head_Id, int Details_Id, string Emp_No, int Hub_Id);
        Task<List<LocalRouteDetailsModel>> GetLocalDetailsRouteByHead(int LocalRouteHead_Id, uint Branch_Id, uint Hub_Id);
        Task<List<LocalRouteAssignModel>> GetLeopardsAssigRoutesByChildCode(int Local_Route_Details_Code, uint Hub_Id);
        Task<GenericResponse> ChangeMasterRouteStatus(LocalRouteAssignModel model);
        Task<GenericResponse> ChangeChildRouteStatus(LocalRouteAssignModel model);
        Task<GenericResponse> GetAreasByChildRoute(LocalRouteDetailsModel model);
        /// <summary>
        /// All three identifiers are strings here, including branch and hub ids that are numeric in
        /// the other methods of this interface.
        /// </summary>
        Task<GenericResponse> GetOldRouteCode(string Old_Route_Code, string Branch_Id, string Hub_Id);
        Task<GenericResponse> CheckOldRouteAvailable(string Old_Route_Code, string Employee_No, int Hub_Id);
    }
}

/*
 * Coordinates a route repository for local master routes, their child routes, the areas on a child
 * route and employee assignments to child routes, and turns most repository results into a
 * GenericResponse carrying a success flag, a validity flag, a message and a result object. One
 * repository instance is created in the constructor and is the only state, shared by every method.
 * Lookup and add methods catch exceptions and report the exception text with
 * IsSuccessfullyExecuted false. The assignment methods run their checks in a fixed order (required
 * fields, then an active row on the child route, then the employee, then the old route code) and
 * stop at the first failure before any write.
 */
using TalroFen;
using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using MelbeFen.Oms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuataTor.Oms
{

    /// <summary>
    /// Lookups that find nothing are still reported with IsSuccessfullyExecuted true, so callers
    /// tell found from not-found by GenericObject or Message rather than by the flag.
    /// </summary>
    public class LocalRouteLogic : ILocalRouteLogic
    {
        /// <summary>
        /// Concrete repository built by the constructor rather than passed in, so each
        /// LocalRouteLogic instance talks to its own LocalRouteRepository.
        /// </summary>
        ILocalRouteRepository repo;
        public LocalRouteLogic()
        {
            repo = new LocalRouteRepository();
        }

        #region Local Route

        /// <summary>
        /// Pass-through with no try/catch: unlike the GenericResponse methods, a repository
        /// exception reaches the caller unchanged.
        /// </summary>
        public async Task<List<LocalAreaTypeModel>> GetLocalAreaType()
        {
            return await repo.GetLocalAreaType();
        }
        public async Task<List<LocalRouteCategoryModel>> GetLocalRouteCategory()
        {
            return await repo.GetLocalRouteCategory();
        }

        public async Task<List<LocalRouteTypeModel>> GetLocalRouteType()
        {
            return await repo.GetLocalRouteType();
        }

        /// <summary>
        /// A null list gives "No record found", while an empty but non-null list is reported as
        /// "success" with that empty list. A thrown exception gives IsSuccessfullyExecuted false,
        /// TypeOfMessage set to Exception and the exception text as the message.
        /// </summary>
        public async Task<GenericResponse> GetLocalMasterRouteList(uint Station_Id, uint Hub_Id)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                List<LocalRouteHeadModel> res = await repo.GetLocalMasterRouteList(Station_Id, Hub_Id);

                if (res != null)
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "success";
                    gr.GenericObject = res;
                }
                else
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.GenericObject = null;
                    gr.Message = "No record found";
                }

            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.GenericObject = null;
                gr.TypeOfMessage = TalroFen.GenericEnums.MessageType.Exception;
                gr.Message = ex.Message;
            }
            return gr;
        }

        /// <summary>
        /// Same wrapping as the list lookup, for a single master route: a non-null row is returned
        /// as GenericObject, and null becomes "No record found" with IsSuccessfullyExecuted still
        /// true.
        /// </summary>
        public async Task<GenericResponse> GetLocalMasterRouteByCode(int Route_Head_Code, uint Station_Id, uint Hub_Id)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                LocalRouteHeadModel res = await repo.GetLocalMasterRouteByCode(Route_Head_Code, Station_Id, Hub_Id);

                if (res != null)
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "success";
                    gr.GenericObject = res;
                }
                else
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.GenericObject = null;
                    gr.Message = "No record found";
                }

            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.GenericObject = null;
                gr.TypeOfMessage = TalroFen.GenericEnums.MessageType.Exception;
                gr.Message = ex.Message;
            }
            return gr;
        }
        /// <summary>
        /// Same wrapping as the lookup by code, but matched on Route_Head_Name. The name string is
        /// passed to the repository unchanged.
        /// </summary>
        public async Task<GenericResponse> GetLocalMasterRouteByName(string Route_Head_Name, uint Station_Id, uint Hub_Id)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                LocalRouteHeadModel res = await repo.GetLocalMasterRouteByName(Route_Head_Name, Station_Id, Hub_Id);

                if (res != null)
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "success";
                    gr.GenericObject = res;
                }
                else
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.GenericObject = null;
                    gr.Message = "No record found";
                }

            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.GenericObject = null;
                gr.TypeOfMessage = TalroFen.GenericEnums.MessageType.Exception;
                gr.Message = ex.Message;
            }
            return gr;
        }

        /// <summary>
        /// Used as a duplicate check: a found child route comes back with the message "Child Route
        /// Already Exist" and the row, and a miss with "No record found". Both outcomes set
        /// IsSuccessfullyExecuted true, so callers must read GenericObject or Message to tell them
        /// apart.
        /// </summary>
        public async Task<GenericResponse> GetLocalDetailsRouteByName(LocalRouteDetailsModel model)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                LocalRouteDetailsModel res = await repo.GetLocalDetailsRouteByName(model);

                if (res != null)
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "Child Route Already Exist";
                    gr.GenericObject = res;
                }
                else
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "No record found";
                    gr.GenericObject = null;
                }

            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.GenericObject = null;
                gr.TypeOfMessage = TalroFen.GenericEnums.MessageType.Exception;
                gr.Message = ex.Message;
            }
            return gr;
        }
        /// <summary>
        /// Same duplicate-style reply as the lookup by name, but matched on head id, details id and
        /// branch.
        /// </summary>
        public async Task<GenericResponse> GetLocalDetailsRouteById(int LocalRouteHead_Id, int LocalRouteDetailsId, uint Branch_Id)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                LocalRouteDetailsModel res = await repo.GetLocalDetailsRouteById(LocalRouteHead_Id, LocalRouteDetailsId, Branch_Id);

                if (res != null)
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "Child Route Already Exist";
                    gr.GenericObject = res;
                }
                else
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "No record found";
                    gr.GenericObject = null;
                }

            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.GenericObject = null;
                gr.TypeOfMessage = TalroFen.GenericEnums.MessageType.Exception;
                gr.Message = ex.Message;
            }
            return gr;
        }

        /// <summary>
        /// The repository returns an int; only a value above zero counts as added and is returned
        /// as GenericObject. Zero or a negative value still gives IsSuccessfullyExecuted true, with
        /// "No record updated" and GenericObject 0. On an exception GenericObject is also 0 rather
        /// than null.
        /// </summary>
        public async Task<GenericResponse> AddLocalRouteHead(LocalRouteHeadModel model)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                int res = await repo.AddLocalRouteHead(model);

                if (res > 0)
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "Successfully Added";
                    gr.GenericObject = res;
                }
                else
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "No record updated";
                    gr.GenericObject = 0;
                }

            }
            catch (Exception ex)
            {
                gr.GenericObject = 0;
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = TalroFen.GenericEnums.MessageType.Exception;
                gr.Message = ex.Message;
            }
            return gr;
        }
        /// <summary>
        /// On a positive repository result the new code is stored into the caller's own model,
        /// which is then returned. For example, a result of 17 sets model.Local_Route_Details_Code
        /// to 17. A result of zero or less returns a null GenericObject.
        /// </summary>
        public async Task<GenericResponse> AddLocalRouteDetails(LocalRouteDetailsModel model)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                int res = await repo.AddLocalRouteDetails(model);

                if (res > 0)
                {
                    model.Local_Route_Details_Code = res;
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "Successfully Added";
                    gr.GenericObject = model;
                }
                else
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.GenericObject = null;
                    gr.Message = "No record updated";
                }
            }
            catch (Exception ex)
            {
                gr.GenericObject = null;
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = TalroFen.GenericEnums.MessageType.Exception;
                gr.Message = ex.Message;
            }
            return gr;
        }

        /// <summary>
        /// On a positive count the input list is handed back as it was passed in; nothing in this
        /// method writes repository-generated values into it.
        /// </summary>
        public async Task<GenericResponse> AddLocalRouteAreas(List<LocalAreaModel> model)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                int res = await repo.AddLocalRouteAreas(model);

                if (res > 0)
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "success";
                    gr.GenericObject = model;
                }
                else
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "no record updated";
                    gr.GenericObject = null;
                }

            }
            catch (Exception ex)
            {
                gr.GenericObject = null;
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = TalroFen.GenericEnums.MessageType.Exception;
                gr.Message = ex.Message;
            }
            return gr;
        }

        #endregion


        #region Local-Route (Leopard Assign)

        /// <summary>
        /// Two kinds of refusal come out of this method. A missing field or a taken child route
        /// sets both IsSuccessfullyExecuted and IsValid to false with a null object. A conflict
        /// with an existing employee or old route code sets IsSuccessfullyExecuted true and IsValid
        /// false, and returns the conflicting row. Callers therefore need IsValid, not just the
        /// success flag, to know whether a row was added.
        /// </summary>
        public async Task<GenericResponse> AddLeopardRouteAssign(LocalRouteAssignModel model)
        {
            GenericResponse gr = new GenericResponse();
            try
            {

                // An Emp_No of 0 counts as no employee chosen.
                if (model.Emp_No == 0)
                {
                    gr.IsSuccessfullyExecuted = false;
                    gr.IsValid = false;
                    gr.Message = "Employee is required";
                    gr.GenericObject = null;
                    return gr;
                }

                if (String.IsNullOrEmpty(model.Emp_Name))
                {
                    gr.IsSuccessfullyExecuted = false;
                    gr.IsValid = false;
                    gr.Message = "Employee name not found";
                    gr.GenericObject = null;
                    return gr;
                }

                if (String.IsNullOrEmpty(model.Old_Route_Code))
                {
                    gr.IsSuccessfullyExecuted = false;
                    gr.IsValid = false;
                    gr.Message = "Old Route Code is required";
                    gr.GenericObject = null;
                    return gr;
                }
                if (String.IsNullOrEmpty(model.Old_Route_Name))
                {
                    gr.IsSuccessfullyExecuted = false;
                    gr.IsValid = false;
                    gr.Message = "Old Route Code not found";
                    gr.GenericObject = null;
                    return gr;
                }


                // A negative Hub_Id makes Convert.ToUInt32 throw an OverflowException. Inside this
                // try block it becomes an exception response rather than escaping.
                List<LocalRouteAssignModel> leop_route_list = await repo.GetLeopardsAssigRoutesByChildCode(model.Local_Route_Details_Code, Convert.ToUInt32(model.Hub_Id));
                if (leop_route_list != null && leop_route_list.Count() > 0)
                {
                    // Any active row on this child route in this hub blocks the add, whoever the
                    // employee is; the update path below excludes the employee's own row, but this
                    // one does not.
                    LocalRouteAssignModel mod = leop_route_list.Where(x => x.Hub_Id == model.Hub_Id && x.Local_Route_Details_Code == model.Local_Route_Details_Code && x.Is_Active == true).FirstOrDefault();
                    if (mod != null)
                    {
                        gr.IsSuccessfullyExecuted = false;
                        gr.IsValid = false;
                        gr.Message = $"Already exist!\n\nPlease remove previous employee before proceeding.";
                        gr.GenericObject = null;
                        return gr;
                    }
                }


                // The employee number is passed as a string. Any active row returned for this
                // head, details and employee stops the add, and the first such row is echoed in a
                // message that carries both newline and <br/> breaks.
                List<LocalRouteAssignModel> lst = await repo.CheckLeopardRouteAlreadyAssigned(model.Local_Route_Head_Id, model.Local_Route_Details_Id, model.Emp_No.ToString(), model.Hub_Id);
                if (lst != null && lst.Count() > 0)
                {
                    LocalRouteAssignModel active_route = lst.Where(x => x.Is_Active == true).FirstOrDefault();
                    if (active_route != null)
                    {
                        gr.IsValid = false;
                        gr.IsSuccessfullyExecuted = true;
                        gr.Message = $"Employee Already Assigned.!\n\nEmp: {active_route.Emp_No}" + " - " + active_route.Emp_Name + "\n\n<br/><br/>Route: " + active_route.Local_Route_Details_Code + "-" + $"{ active_route.Local_Route_Details }" + " \n\n<br/><br/>Old Route: " + active_route.Old_Route_Code;
                        gr.GenericObject = active_route;
                        gr.IsValid = false;
                        return gr;
                    }

                }


                // The old route code is checked last, so a clash here is only reported once the
                // child route and employee checks have passed.
                List<LocalRouteAssignModel> lst2 = await repo.CheckOldRouteAvailable(model.Old_Route_Code, model.Emp_No.ToString(), model.Hub_Id);
                if (lst2 != null && lst2.Count() > 0)
                {
                    LocalRouteAssignModel active_route = lst2.Where(x => x.Is_Active == true).FirstOrDefault();
                    if (active_route != null)
                    {
                        gr.IsValid = false;
                        gr.IsSuccessfullyExecuted = true;
                        gr.Message = $"Old Route Code Already Assigned.!\n\nRoute: {active_route.Local_Route_Details_Code}-{ active_route.Local_Route_Details}" + "<br/><br/>\n\n" + $"Emp: {active_route.Emp_No} - {active_route.Emp_Name}";
                        gr.GenericObject = active_route;
                        gr.IsValid = false;
                        return gr;
                    }

                }

                // Reached only after all three conflict checks find no active row.
                int res = await repo.AddLeopardRouteAssign(model);
                // A result of zero or less still leaves IsSuccessfullyExecuted true with "no
                // record updated". IsValid is not set on either branch here.
                if (res > 0)
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "success";
                    gr.GenericObject = model;
                }
                else
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "no record updated";
                    gr.GenericObject = null;
                }

            }
            catch (Exception ex)
            {
                gr.GenericObject = null;
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = TalroFen.GenericEnums.MessageType.Exception;
                gr.Message = ex.Message;
            }
            return gr;
        }
        /// <summary>
        /// Pass-through; a repository exception reaches the caller.
        /// </summary>
        public async Task<LocalRouteAssignModel> GetLocalRouteAssignByEmployee(LocalRouteAssignModel model)
        {
            return await repo.GetLocalRouteAssignByEmployee(model);
        }
        /// <summary>
        /// Has no try/catch, so repository exceptions and the Hub_Id conversion failure reach the
        /// caller. Old_Route_Code is required in every case. Emp_Name and Old_Route_Name are
        /// required only when Is_Active is true, so a deactivation with an empty name passes
        /// validation. For example, Is_Active false with Emp_Name "" skips the name check and,
        /// after the child-route check, goes straight to the update.
        /// </summary>
        public async Task<GenericResponse> UpdateLeopardAssignedRoute(LocalRouteAssignModel model)
        {
            GenericResponse gr = new GenericResponse();
            if (model.Emp_No == 0)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.IsValid = false;
                gr.Message = "Employee is required";
                gr.GenericObject = null;
                return gr;
            }

            // The "== true" comparison means any Is_Active value other than true skips this name
            // requirement.
            if (model.Is_Active == true && string.IsNullOrEmpty(model.Emp_Name))
            {
                gr.IsSuccessfullyExecuted = false;
                gr.IsValid = false;
                gr.Message = "Employee name not found";
                gr.GenericObject = null;
                return gr;
            }

            if (String.IsNullOrEmpty(model.Old_Route_Code))
            {
                gr.IsSuccessfullyExecuted = false;
                gr.IsValid = false;
                gr.Message = "Old Route Code is required";
                gr.GenericObject = null;
                return gr;
            }
            // As with the name check, the old route name only matters when the row is being made
            // active.
            if (model.Is_Active == true && String.IsNullOrEmpty(model.Old_Route_Name))
            {
                gr.IsSuccessfullyExecuted = false;
                gr.IsValid = false;
                gr.Message = "Old Route Code not found";
                gr.GenericObject = null;
                return gr;
            }

            // This child route check runs even when Is_Active is false, and the employee's own row
            // on the child route does not count. So while another employee's active row exists on
            // the child route, even a deactivation is turned away here. A negative Hub_Id throws
            // OverflowException here without being caught.
            List<LocalRouteAssignModel> leop_route_list = await repo.GetLeopardsAssigRoutesByChildCode(model.Local_Route_Details_Code, Convert.ToUInt32(model.Hub_Id));
            if (leop_route_list != null && leop_route_list.Count() > 0)
            {
                LocalRouteAssignModel mod = leop_route_list.Where(x => x.Hub_Id == model.Hub_Id && x.Local_Route_Details_Code == model.Local_Route_Details_Code && (x.Is_Active == true) && x.Emp_No != model.Emp_No).FirstOrDefault();
                if (mod != null)
                {
                    gr.IsSuccessfullyExecuted = false;
                    gr.IsValid = false;
                    gr.Message = "Already exist!\n\nPlease remove previous employee before assigning new employee";
                    gr.GenericObject = null;
                    return gr;
                }
            }

            // The employee and old-route-code checks only guard activation; a deactivation never
            // fails on them.
            if (model.Is_Active == true)
            {
                // Same employee conflict check as in the add path, but the refusal message names
                // the active employee rather than the routes.
                List<LocalRouteAssignModel> lst = await repo.CheckLeopardRouteAlreadyAssigned(model.Local_Route_Head_Id, model.Local_Route_Details_Id, model.Emp_No.ToString(), model.Hub_Id);
                if (lst != null && lst.Count() > 0)
                {
                    LocalRouteAssignModel active_route = lst.Where(x => x.Is_Active == true).FirstOrDefault();
                    if (active_route != null)
                    {
                        gr.IsValid = false;
                        gr.IsSuccessfullyExecuted = true;
                        gr.Message = $"Active Leopard Exist..!\n\nLeopard: {active_route.Emp_No}-{ active_route.Emp_Name}";
                        gr.GenericObject = active_route;
                        gr.IsValid = false;
                        return gr;
                    }

                }


                // Any active row holding this old route code blocks the activation, and that row
                // is returned as GenericObject.
                List<LocalRouteAssignModel> lst2 = await repo.CheckOldRouteAvailable(model.Old_Route_Code, model.Emp_No.ToString(), model.Hub_Id);
                if (lst2 != null && lst2.Count() > 0)
                {
                    LocalRouteAssignModel active_route = lst2.Where(x => x.Is_Active == true).FirstOrDefault();
                    if (active_route != null)
                    {
                        gr.IsValid = false;
                        gr.IsSuccessfullyExecuted = true;
                        gr.Message = $"Old Route Code Already Assigned!\n\nLeopard:\n{ active_route.Emp_No}-{ active_route.Emp_Name}";
                        gr.GenericObject = active_route;
                        gr.IsValid = false;
                        return gr;
                    }

                }

            }


            // The repository returns a bool. True sets IsValid true and puts true in
            // GenericObject. False is reported as "Route assign failed;" with
            // IsSuccessfullyExecuted true and IsValid false.
            bool res = await repo.UpdateLeopardAssignedRoute(model);
            if (res)
            {
                gr.IsValid = true;
                gr.IsSuccessfullyExecuted = true;
                gr.Message = "ok";
                gr.GenericObject = res;
            }
            else
            {
                gr.IsSuccessfullyExecuted = true;
                gr.Message = "Route assign failed;";
                gr.GenericObject = null;
                gr.IsValid = false;
            }
            return gr;
        }
        /// <summary>
        /// Answers whether an assignment may be added, in priority order: any active row wins
        /// first, then a row for the same employee (which must be reactivated rather than added
        /// again), and otherwise the result is valid. For example, with rows for employee 12 and
        /// employee 40 both inactive, Emp_No "12" gives the re-activate message, while "7" gives
        /// "success" with IsValid true.
        /// </summary>
        public async Task<GenericResponse> CheckLeopardRouteAlreadyAssigned(int Head_Id, int Details_Id, string Emp_No, int Hub_Id)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                List<LocalRouteAssignModel> lst = await repo.CheckLeopardRouteAlreadyAssigned(Head_Id, Details_Id, Emp_No, Hub_Id);
                if (lst != null && lst.Count() > 0)
                {
                    LocalRouteAssignModel active_route = lst.Where(x => x.Is_Active == true).FirstOrDefault();
                    // Emp_No is parsed with Convert.ToInt32 inside the lambda, once per row. A
                    // non-numeric value throws a FormatException, which the catch turns into an
                    // exception response. A null string converts to 0.
                    LocalRouteAssignModel emp_route = lst.Where(x => x.Emp_No == Convert.ToInt32(Emp_No)).FirstOrDefault();
                    if (active_route != null)
                    {
                        gr.IsValid = false;
                        gr.IsSuccessfullyExecuted = true;
                        gr.Message = $"Active Leopard Exist!\n\nLeopard:\n{ active_route.Emp_No}-{ active_route.Emp_Name}";
                        gr.GenericObject = active_route;
                        gr.IsValid = false;
                        return gr;
                    }
                    // Reached only when no row is active, so the match found here is an inactive
                    // row for this employee.
                    if (emp_route != null)
                    {
                        gr.IsValid = false;
                        gr.IsSuccessfullyExecuted = true;
                        gr.Message = $"Already Exist!\n\nPlease Re-Active\n{emp_route.Emp_No}-{ emp_route.Emp_Name}";
                        gr.GenericObject = active_route;
                        gr.IsValid = false;
                        return gr;
                    }

                    // Rows exist, but none is active and none belongs to this employee, so the
                    // assignment is allowed.
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "success";
                    gr.GenericObject = null;
                    gr.IsValid = true;
                }
                else
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "success";
                    gr.GenericObject = null;
                    gr.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                gr.GenericObject = null;
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = TalroFen.GenericEnums.MessageType.Exception;
                gr.Message = ex.Message;
            }
            return gr;
        }
        #endregion

        /// <summary>
        /// Pass-through listing the child routes under one master route for a branch and hub.
        /// </summary>
        public async Task<List<LocalRouteDetailsModel>> GetLocalDetailsRouteByHead(int LocalRouteHead_Id, uint Branch_Id, uint Hub_Id)
        {
            return await repo.GetLocalDetailsRouteByHead(LocalRouteHead_Id, Branch_Id, Hub_Id);
        }
        /// <summary>
        /// Pass-through to the same repository query that the add and update paths use for their
        /// child-route conflict check.
        /// </summary>
        public async Task<List<LocalRouteAssignModel>> GetLeopardsAssigRoutesByChildCode(int Local_Route_Details_Code, uint Hub_Id)
        {
            return await repo.GetLeopardsAssigRoutesByChildCode(Local_Route_Details_Code, Hub_Id);
        }
        /// <summary>
        /// Has no try/catch, so a repository exception reaches the caller. A false result is
        /// reported with IsSuccessfullyExecuted true, IsValid false and the message "Route delete
        /// failed;".
        /// </summary>
        public async Task<GenericResponse> ChangeMasterRouteStatus(LocalRouteAssignModel model)
        {
            GenericResponse gr = new GenericResponse();
            bool res = await repo.ChangeMasterRouteStatus(model);
            if (res)
            {
                gr.IsValid = true;
                gr.IsSuccessfullyExecuted = true;
                gr.Message = "ok";
                gr.GenericObject = res;
            }
            else
            {
                gr.IsSuccessfullyExecuted = true;
                gr.Message = "Route delete failed;";
                gr.GenericObject = null;
                gr.IsValid = false;
            }
            return gr;
        }
        /// <summary>
        /// Same reply shape as the master-route status change, applied to a child route.
        /// </summary>
        public async Task<GenericResponse> ChangeChildRouteStatus(LocalRouteAssignModel model)
        {
            GenericResponse gr = new GenericResponse();
            bool res = await repo.ChangeChildRouteStatus(model);
            if (res)
            {
                gr.IsValid = true;
                gr.IsSuccessfullyExecuted = true;
                gr.Message = "ok";
                gr.GenericObject = res;
            }
            else
            {
                gr.IsSuccessfullyExecuted = true;
                gr.Message = "Route delete failed;";
                gr.GenericObject = null;
                gr.IsValid = false;
            }
            return gr;
        }
        /// <summary>
        /// The repository call sits before the try block, so its exceptions reach the caller. The
        /// try only covers the property assignments, and whatever list comes back, null included,
        /// is returned with IsValid true.
        /// </summary>
        public async Task<GenericResponse> GetAreasByChildRoute(LocalRouteDetailsModel model)
        {
            GenericResponse gr = new GenericResponse();
            List<LocalAreaModel> res = await repo.GetAreasByChildRoute(model);

            try
            {
                gr.IsValid = true;
                gr.IsSuccessfullyExecuted = true;
                gr.Message = "ok";
                gr.GenericObject = res;
            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.Message = ex.Message;
                gr.GenericObject = res;
                gr.IsValid = false;
            }
            return gr;
        }
        /// <summary>
        /// Same shape as the area lookup: the repository call is outside the try, and the returned
        /// CourierModel, even null, is reported as "ok". Branch and hub ids are passed through as
        /// strings.
        /// </summary>
        public async Task<GenericResponse> GetOldRouteCode(string Old_Route_Code, string Branch_Id, string Hub_Id)
        {
            GenericResponse gr = new GenericResponse();
            CourierModel res = await repo.GetOldRouteCode(Old_Route_Code, Branch_Id, Hub_Id);
            try
            {
                gr.IsValid = true;
                gr.IsSuccessfullyExecuted = true;
                gr.Message = "ok";
                gr.GenericObject = res;
            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.Message = ex.Message;
                gr.GenericObject = res;
                gr.IsValid = false;
            }
            return gr;
        }
        /// <summary>
        /// Only the presence of an active row decides the outcome. If any returned row is active,
        /// the first one is returned with IsValid false and the employee named in the message;
        /// otherwise, including an empty or null list, the result is "success" with IsValid true.
        /// </summary>
        public async Task<GenericResponse> CheckOldRouteAvailable(string Old_Route_Code, string Employee_No, int Hub_Id)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                List<LocalRouteAssignModel> lst = await repo.CheckOldRouteAvailable(Old_Route_Code, Employee_No, Hub_Id);
                if (lst != null && lst.Count() > 0)
                {
                    LocalRouteAssignModel active_route = lst.Where(x => x.Is_Active == true).FirstOrDefault();
                    LocalRouteAssignModel emp_route = lst.Where(x => x.Old_Route_Code == Old_Route_Code.PadLeft(5, '0')).FirstOrDefault();
                    if (active_route != null)
                    {
                        gr.IsValid = false;
                        gr.IsSuccessfullyExecuted = true;
                        gr.Message = $"Old Route Code Already Assigned!\n\nLeopard:\n{active_route.Emp_No}-{active_route.Emp_Name}";
                        gr.GenericObject = active_route;
                        gr.IsValid = false;
                        return gr;
                    }

                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "success";
                    gr.GenericObject = null;
                    gr.IsValid = true;
                }
                else
                {
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "success";
                    gr.GenericObject = null;
                    gr.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                gr.GenericObject = null;
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = TalroFen.GenericEnums.MessageType.Exception;
                gr.Message = ex.Message;
            }
            return gr;
        }
    }
}

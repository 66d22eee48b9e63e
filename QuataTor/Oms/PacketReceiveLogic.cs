/*
 * Handles courier packet receiving: it checks a consignment number against its last recorded
 * status before saving a receive, stores volume weights, and builds per-courier pending lists with
 * receive counters. Most methods delegate to one PacketReceiveRepository and report through a
 * single GenericResponse that the instance reuses for every call. AddCourierReceive is the main
 * path: remap the branch, check the COD range, fetch the last status, validate the CN format,
 * reject any status other than booked, copy fields from the last status, restore the branch and
 * save. The three pending-list methods share the same guard and counting logic and let exceptions
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELROLIA_IBusinessLogics.Oms;
using ELROLIA_IRepositories.Oms;
using MelbeFen.Oms;
using TalroFen;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using System.Text.RegularExpressions;

namespace QuataTor.Oms
{
    public class PacketReceiveLogic : IPacketReceiveLogic, ILanterioLogic
    {
        /// <summary>
        /// Created in the constructor; every method, including the pass-through ones, calls this
        /// same instance.
        /// </summary>
        IPacketReceiveRepository repo;
        GenericResponse gr;
        public PacketReceiveLogic()
        {
            repo = new PacketReceiveRepository();
            gr = new GenericResponse();
        }
        /// <summary>
        /// Saves the whole list for one branch, and on success returns the input list itself as
        /// GenericObject. A false repository result still sets IsSuccessfullyExecuted to true and
        /// leaves IsValid and TypeOfMessage unchanged, so only the message shows the failure.
        /// </summary>
        public async Task<GenericResponse> AddVolumeWeight(List<WeightDimentionModel> model, uint branch_id)
        {
            try
            {
                var rr = await repo.AddVolumeWeight(model, branch_id);
                if (rr)
                {

                    gr.GenericObject = model;
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = true;
                    gr.Message = "Done successfully!";
                    gr.TypeOfMessage = GenericEnums.MessageType.success;
                }
                else
                {
                    gr.GenericObject = null;
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "Failed to add vol weight.";
                }
            }
            catch (Exception ex)
            {
                gr.GenericObject = null;
                gr.IsSuccessfullyExecuted = false;
                gr.Message = ex.Message;
            }
            return gr;
        }
        /// <summary>
        /// Receives one CN from a courier. Only a CN whose last status is CB passes. An unissued or
        /// badly formatted CN is rejected with a message, as are DP, FW, AR and every other status.
        /// On success the model is stamped RC and saved.
        /// </summary>
        public async Task<GenericResponse> AddCourierReceive(PacketReceiveModel model)
        {
            try
            {
                // Branch 486 with a CN beginning "RW" is looked up as branch 1202, and IsRwp
                // remembers this so the branch is set back to 486 before saving. A CN shorter than
                // two characters makes Substring throw, and the catch turns that into an error
                // response.
                bool IsRwp = false;
                if (model.Branch_Id == 486 && model.CN_Number.Substring(0, 2) == "RW")
                {
                    model.Branch_Id = 1202;
                    IsRwp = true;
                }
                // A CN inside a COD range is exempt from the rider code check further down.
                bool iscod = await repo.CheckCodRange(model);
                PacketReceiveModel result;
                // Without a CN reference the last status is looked up by branch, otherwise by the
                // reference. A referenced CN therefore does not use the remapped branch for this
                // lookup.
                if (string.IsNullOrEmpty(model.CN_Ref))
                {
                    result = await repo.GetLastStatus(model.CN_Number, model.Branch_Id);
                }
                else
                {
                    result = await repo.GetLastStatus(model.CN_Number, model.CN_Ref);
                }
                // The default pattern is two letters followed by nine digits. A CN whose length
                // equals GConst.CN_LENGTH must instead have SHORT_CN_LENGTH digits after the two
                // letters.
                Regex rcn = new Regex(@"^[a-zA-Z]{2}[0-9]{9}$");
                if (model.CN_Number.Length == GConst.CN_LENGTH)
                {
                    rcn = new Regex(@"^[a-zA-Z]{2}[0-9]{" + GConst.SHORT_CN_LENGTH + @"}$");
                }

                // This runs before the format checks, so a malformed CN with no record is reported
                // as not issued rather than invalid.
                if (result == null)
                {
                    gr.GenericObject = null;
                    gr.Message = "CN is not issued.";
                    return gr;
                }
                // Only lengths CN_LENGTH - 1 and CN_LENGTH are accepted; the regex chosen above
                // then checks the letters and digits.
                if (model.CN_Number.Length != GConst.CN_LENGTH - 1 && model.CN_Number.Length != GConst.CN_LENGTH)
                {
                    gr.GenericObject = null;
                    gr.IsValid = false;
                    gr.Message = "CN number is invalid.";
                    return gr;
                }
                else if (!rcn.IsMatch(model.CN_Number))
                {
                    gr.GenericObject = null;
                    gr.IsValid = false;
                    gr.Message = "invalid CN.";
                    return gr;
                }

                // Status checks run in this order: dispatched (DP or FW), wrong rider, arrived
                // (AR), then anything other than CB. A dispatched CN is therefore reported as
                // dispatched even when its rider code also differs.
                if (result.Status == "DP" || result.Status == "FW")
                {
                    gr.GenericObject = null;
                    gr.IsValid = false;
                    gr.Message = "CN already dispatched.";
                    return gr;
                }

                else if (model.Receive_Type_Id != 2 && result.Cour_Code != model.Cour_Code && !iscod)
                {
                    // Reached when the receive type is not 2, the CN is outside a COD range, and
                    // the courier code differs from the one the CN was issued to. The message
                    // names the issued code.
                    gr.GenericObject = null;
                    gr.IsValid = false;
                    gr.Message = "Rider code is not valid. CN issued to '" + result.Cour_Code + "'";
                    return gr;
                }
                else if (result.Status == "AR")
                {
                    gr.GenericObject = null;
                    gr.Message = "CN already Arrived' ";
                    return gr;
                }
                else if (result.Status != "CB")
                {
                    gr.GenericObject = null;
                    gr.Message = "CN already entered as '" + result.Status + "' ";
                    return gr;
                }
                // From here the last status is CB. A zero Book_Type_Id on the input is replaced by
                // the recorded one (0 with a recorded 3 becomes 3), while a nonzero input is kept.
                model.Status = "RC";
                model.Book_Type_Id = (model.Book_Type_Id == 0) ? result.Book_Type_Id : model.Book_Type_Id;
                model.Origin_Id = result.Origin_Id;
                // Receive type 2 skipped the rider check above and takes the courier id and code
                // from the last status instead of the input.
                if (model.Receive_Type_Id == 2)
                {
                    model.Courier_Id = result.Courier_Id;
                    model.Cour_Code = result.Cour_Code;
                }
                // Restores the original branch, so the receive is saved under 486 even though the
                // lookup used 1202.
                if (IsRwp) { model.Branch_Id = 486; }

                var rr = await repo.AddCourierReceive(model);
                // On success the updated model is returned; a false result gives a failed response
                // without an exception.
                if (rr)
                {
                    gr.GenericObject = model;
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "Record saved successfully.";
                    gr.TypeOfMessage = GenericEnums.MessageType.success;
                }
                else
                {
                    gr.GenericObject = null;
                    gr.IsSuccessfullyExecuted = false;
                    gr.Message = "Error occured.";
                }
                return gr;
            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                gr.Message = ex.Message;
                return gr;
            }
        }

        /// <summary>
        /// Returns the repository's last-status record as it is; a null record still counts as a
        /// successful call.
        /// </summary>
        public async Task<GenericResponse> GetLastStatus(string cn, uint Branch_Id)
        {
            try
            {
                gr.GenericObject = await repo.GetLastStatus(cn, Branch_Id);
                gr.IsSuccessfullyExecuted = true;
                gr.Message = GenericMessages.Ok();
                gr.TypeOfMessage = GenericEnums.MessageType.success;
            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                gr.Message = ex.Message;
            }
            return gr;
        }

        /// <summary>
        /// This and the plain methods after it return repository results directly, with no response
        /// wrapper or try block, so their exceptions reach the caller.
        /// </summary>
        public async Task<List<PacketReceiveModel>> GetCourierReceiveByDate(PacketReceiveModel model)
        {
            return await repo.GetCourierReceiveByDate(model);
        }

        public async Task<PacketReceiveModel> GetRcByCN(string cn)
        {
            return await repo.GetRcByCN(cn);
        }

        public async Task<bool> DeleteCN(string Cn, string Cn_Ref, uint BranchId)
        {
            return await repo.DeleteCN(Cn, Cn_Ref, BranchId);
        }

        public async Task<bool> UpdateDataToElroliaDB()
        {
            return await repo.UpdateDataToElroliaDB();
        }

        public async Task<PacketReceiveModel> GetCourierByCn(string cn)
        {
            return await repo.GetCourierByCn(cn);
        }

        /// <summary>
        /// Not async: the repository task is returned without being awaited here.
        /// </summary>
        public Task<DaraResponseModel> WithoutPrefixLanterio(string ShortCn)
        {
            return repo.WithoutPrefixLanterio(ShortCn);
        }

        /// <summary>
        /// Wraps the eship lookup the same way GetLastStatus wraps its lookup.
        /// </summary>
        public async Task<GenericResponse> GetEshipByCN(string cn)
        {
            try
            {
                gr.GenericObject = await repo.GetEshipByCN(cn);
                gr.IsSuccessfullyExecuted = true;
                gr.Message = GenericMessages.Ok();
                gr.TypeOfMessage = GenericEnums.MessageType.success;
            }
            catch (Exception ex)
            {
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                gr.Message = ex.Message;
            }
            return gr;
        }

        /// <summary>
        /// Needs a courier code or a van number. With both empty it returns without calling the
        /// repository, giving a response that is invalid but still flagged as executed and typed
        /// success.
        /// </summary>
        public async Task<GenericResponse> GetPendingRcPrint(PacketReceiveModel model)
        {
            try
            {
                if (string.IsNullOrEmpty(model.Cour_Code) && string.IsNullOrEmpty(model.Van_No))
                {
                    gr.GenericObject = null;
                    gr.IsValid = false;
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "Staff ID or Van No is Missing";
                    gr.TypeOfMessage = GenericEnums.MessageType.success;
                }
                else
                {
                    List<PacketReceiveModel> res = await repo.GetPendingRcPrint(model);
                    if (res != null)
                    {
                        // Counters are written onto the first row only, and they count rows with
                        // Mail_No 0. For example, rows (0, YES), (0, NO), (0, NO), (7, YES) give
                        // Receiveable 3, Received 1 and Balance 1. A row whose Is_Received is
                        // neither YES nor NO counts toward Receiveable only.
                        if (res.Count > 0)
                        {
                            res[0].Receiveable = res.Where(x => x.Mail_No == 0).ToList().Count;
                            res[0].Received = res.Where(x => x.Is_Received == "YES" && x.Mail_No == 0).ToList().Count;
                            res[0].Balance = res.Where(x => x.Is_Received == "NO" && x.Mail_No == 0).ToList().Count;
                        }
                    }
                    // A null or empty list is reported as a null GenericObject inside a success
                    // response.
                    gr.GenericObject = res != null && res.Count > 0 ? res : null;
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = true;
                    gr.Message = GenericMessages.Ok();
                    gr.TypeOfMessage = GenericEnums.MessageType.success;
                }
                return gr;
            }
            catch (Exception ex)
            {
                // Exceptions are rethrown rather than wrapped, so callers receive them instead of
                // a failed response.
                throw ex;
            }
        }
        /// <summary>
        /// Same guard, counters and empty-list handling as GetPendingRcPrint, applied to eship
        /// bookings with is_Online passed to the repository.
        /// </summary>
        public async Task<GenericResponse> GetEshipBookingByCourier(PacketReceiveModel model, bool is_Online)
        {
            try
            {
                if (string.IsNullOrEmpty(model.Cour_Code) && string.IsNullOrEmpty(model.Van_No))
                {
                    gr.GenericObject = null;
                    gr.IsValid = false;
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "Staff ID or Van No is Missing";
                    gr.TypeOfMessage = GenericEnums.MessageType.success;
                }
                else
                {
                    List<PacketReceiveModel> res = await repo.GetEshipBookingByCourier(model, is_Online);
                    if (res != null)
                    {
                        if (res.Count > 0)
                        {
                            res[0].Receiveable = res.Where(x => x.Mail_No == 0).ToList().Count;
                            res[0].Received = res.Where(x => x.Is_Received == "YES" && x.Mail_No == 0).ToList().Count;
                            res[0].Balance = res.Where(x => x.Is_Received == "NO" && x.Mail_No == 0).ToList().Count;
                        }
                    }
                    gr.GenericObject = res != null && res.Count > 0 ? res : null;
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = true;
                    gr.Message = GenericMessages.Ok();
                    gr.TypeOfMessage = GenericEnums.MessageType.success;
                }
                return gr;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Same flow again for retail bookings; isOnline is passed to the repository unchanged.
        /// </summary>
        public async Task<GenericResponse> GetRetailBookingByCourier(PacketReceiveModel model, bool isOnline)
        {
            try
            {
                if (string.IsNullOrEmpty(model.Cour_Code) && string.IsNullOrEmpty(model.Van_No))
                {
                    gr.GenericObject = null;
                    gr.IsValid = false;
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = "Staff ID or Van No is Missing";
                    gr.TypeOfMessage = GenericEnums.MessageType.success;
                }
                else
                {
                    List<PacketReceiveModel> res = await repo.GetRetailBookingByCourier(model, isOnline);
                    if (res != null)
                    {
                        if (res.Count > 0)
                        {
                            res[0].Receiveable = res.Where(x => x.Mail_No == 0).ToList().Count;
                            res[0].Received = res.Where(x => x.Is_Received == "YES" && x.Mail_No == 0).ToList().Count;
                            res[0].Balance = res.Where(x => x.Is_Received == "NO" && x.Mail_No == 0).ToList().Count;
                        }
                    }
                    gr.GenericObject = res != null && res.Count > 0 ? res : null;
                    gr.IsSuccessfullyExecuted = true;
                    gr.IsValid = true;
                    gr.Message = GenericMessages.Ok();
                    gr.TypeOfMessage = GenericEnums.MessageType.success;
                }
                return gr;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
    }
}

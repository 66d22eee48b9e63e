/*
 * Records received packets, accepting a well-formed CN even when it has no prior booking status,
 * and bulk-inserts AWB pairs while skipping pairs already stored. The class implements IIMileLogic
 * over a QuabeVioRepository. Last-status lookups go through a new PacketReceiveRepository created
 * on each call. One GenericResponse is held by the instance and reused by every wrapping method.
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
    public class QuabeVioLogic : IIMileLogic
    {
        IIMileRepository repo;
        GenericResponse gr;
        public QuabeVioLogic()
        {
            repo = new QuabeVioRepository();
            gr = new GenericResponse();
        }

        /// <summary>
        /// Loads the stored rows for all incoming Syvifen_AWB values and inserts only the models
        /// whose Syvifen_AWB and AWB pair is not among them. The already stored rows, not the
        /// inserted ones, are returned as GenericObject.
        /// </summary>
        public async Task<GenericResponse> Add(List<QuabeVioModel> model)
        {
            try
            {
                // Values are joined with ',' between them and no outer quotes are added here; for
                // example, A1 and B2 give A1','B2.
                string cnlist = string.Join("','", model.Select(a => a.Syvifen_AWB).ToList());
                List<QuabeVioModel> result = await repo.GetByAWB(cnlist);
                // A model whose Syvifen_AWB is stored with a different AWB still counts as new and
                // is inserted.
                List<QuabeVioModel> modeldiff = model
                    .Where(a => !result.Any(b => b.Syvifen_AWB == a.Syvifen_AWB && b.AWB == a.AWB))
                    .ToList();
                bool res = await repo.Add(modeldiff);
                gr.GenericObject = result;
                gr.IsSuccessfullyExecuted = res;
                gr.Message = res ? "ok" : "fail";
                gr.TypeOfMessage = GenericEnums.MessageType.success;
            }
            catch (Exception ex)
            {
                gr.GenericObject = null;
                gr.IsSuccessfullyExecuted = false;
                gr.TypeOfMessage = GenericEnums.MessageType.error;
                // An exception whose message contains "Duplicate" is reported as an already
                // scanned shipment.
                gr.Message = (ex.Message.Contains("Duplicate")) ? "Shipment already scanned" : ex.Message;
            }
            return gr;
        }

        /// <summary>
        /// GetPacketByMbag and Delete return repository results directly, without a try block.
        /// </summary>
        public async Task<List<QuabeVioModel>> GetPacketByMbag(string MAWB)
        {
            return await repo.GetPacketByMbag(MAWB);
        }

        public async Task<bool> Delete(PacketReceiveModel model)
        {
            return await repo.Delete(model);
        }

        /// <summary>
        /// Unlike the PacketReceiveLogic version, this has no COD or rider code check. A CN with no
        /// last status that matches the pattern is saved straight away with Book_Type_Id 4.
        /// </summary>
        public async Task<GenericResponse> AddCourierReceive(PacketReceiveModel model)
        {
            try
            {
                bool IsRwp = false;
                // Same branch remap as PacketReceiveLogic: branch 486 with an RW prefix is looked
                // up as 1202 and set back to 486 before either save.
                if (model.Branch_Id == 486 && model.CN_Number.Substring(0,2) == "RW")
                {
                    model.Branch_Id = 1202;
                    IsRwp = true;
                }
                PacketReceiveModel result;
                if (string.IsNullOrEmpty(model.CN_Ref))
                {
                    result = await new PacketReceiveRepository().GetLastStatus(model.CN_Number, model.Branch_Id);
                }
                else
                {
                    result = await new PacketReceiveRepository().GetLastStatus(model.CN_Number, model.CN_Ref);
                }
                // The pattern is two letters plus nine digits by default, or SHORT_CN_LENGTH
                // digits when the length equals GConst.CN_LENGTH.
                Regex rcn = new Regex(@"^[a-zA-Z]{2}[0-9]{9}$");
                
                
                if (model.CN_Number.Length == GConst.CN_LENGTH)
                {
                    rcn = new Regex(@"^[a-zA-Z]{2}[0-9]{"+ GConst.SHORT_CN_LENGTH + @"}$");

                }

                // No last status but a well-formed CN: the packet is saved as received, with no
                // Origin_Id taken from a prior record.
                if (result == null && rcn.IsMatch(model.CN_Number))
                {
                    model.Status = "RC";

                    model.Book_Type_Id = 4;

                    if (model.Receive_Type_Id == 2 && result != null)
                    {
                        model.Courier_Id = result.Courier_Id;
                        model.Cour_Code = result.Cour_Code;
                    }
                    if (IsRwp) { model.Branch_Id = 486; }
                    var rr = await repo.AddCourierReceive(model);
                    // The repository returns a string. A non-empty value becomes the success
                    // message, and an empty one means failure.
                    if (rr != "")
                    {
                        gr.GenericObject = model;
                        gr.IsSuccessfullyExecuted = true;
                        gr.Message = rr;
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


                // Reached when a last status exists or the CN fails the pattern. Both format
                // failures return here, so result is non-null from the status checks on.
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

                

                // Same status order as PacketReceiveLogic, minus the rider check: DP or FW first,
                // then AR, then anything other than CB. Only CB continues.
                if (result.Status == "DP" || result.Status == "FW")
                {
                    gr.GenericObject = null;
                    gr.IsValid = false;
                    gr.Message = "CN already dispatched.";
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
                model.Status = "RC";
                // As in PacketReceiveLogic, a zero Book_Type_Id takes the recorded one, and
                // Origin_Id always comes from the last status.
                model.Book_Type_Id = (model.Book_Type_Id == 0) ? result.Book_Type_Id : model.Book_Type_Id;
                model.Origin_Id = result.Origin_Id;
                if (model.Receive_Type_Id == 2) {

                    model.Courier_Id = result.Courier_Id;
                    model.Cour_Code = result.Cour_Code;

                }
                if (IsRwp) { model.Branch_Id = 486; }
                var r = await repo.AddCourierReceive(model);
                if (r != "")
                {
                    gr.GenericObject = model;
                    gr.IsSuccessfullyExecuted = true;
                    gr.Message = r;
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
    }
}

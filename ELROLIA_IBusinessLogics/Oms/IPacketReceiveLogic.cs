/*
 * Declares courier-receive handling, keyed mostly by CN. A caller can record received packets and
 * their volume weights, and read the last status, the receive record and the courier for a CN. It
 * can also list receives by date and pending Rc prints, read eship and retail bookings per
 * courier, delete a CN, and run UpdateDataToElroliaDB.
 */
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalroFen;

namespace ELROLIA_IBusinessLogics.Oms
{
    public interface IPacketReceiveLogic
    {
        /// <summary>
        /// The branch id is passed alongside the list, separate from the Branch_Id that each
        /// WeightDimentionModel also carries.
        /// </summary>
        Task<GenericResponse> AddVolumeWeight(List<WeightDimentionModel> model, uint branch_id);
        Task<GenericResponse> AddCourierReceive(PacketReceiveModel model);
        Task<GenericResponse> GetLastStatus(string cn, uint Branch_Id);
        Task<List<PacketReceiveModel>> GetCourierReceiveByDate(PacketReceiveModel model);
        Task<PacketReceiveModel> GetRcByCN(string cn);
        Task<bool> DeleteCN(string Cn, string Cn_Ref, uint BranchId);
        Task<bool> UpdateDataToElroliaDB();
        Task<PacketReceiveModel> GetCourierByCn(string cn);
        Task<DaraResponseModel> WithoutPrefixLanterio(string ShortCn);
        Task<GenericResponse> GetEshipByCN(string cn);
        Task<GenericResponse> GetPendingRcPrint(PacketReceiveModel model);
        /// <summary>
        /// The online flag is named is_Online here and isOnline on the retail variant; both are
        /// plain booleans.
        /// </summary>
        Task<GenericResponse> GetEshipBookingByCourier(PacketReceiveModel model, bool is_Online);
        Task<GenericResponse> GetRetailBookingByCourier(PacketReceiveModel model, bool isOnline);
    }
}

/*
 * Declares courier-receive storage. A caller can add receives and volume weights, and read the
 * last status, receive records and couriers by CN. It can also list and print receives by date,
 * check COD ranges, delete a CN, and report receives not dispatched as well as eship and retail
 * bookings per courier. Most calls are asynchronous, but the two DataTable reports and
 * UpdateCourierReceived run synchronously.
 */
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Oms
{
    public interface IPacketReceiveRepository
    {
        /// <summary>
        /// Overloaded on the second argument: a uint selects the branch-based lookup and a string
        /// selects the lookup by cn_ref.
        /// </summary>
        Task<PacketReceiveModel> GetLastStatus(string cn, uint Branch_Id);
        Task<PacketReceiveModel> GetLastStatus(string cn, string cn_ref);
        Task<List<PacketReceiveModel>> GetCourierReceiveByDate(PacketReceiveModel model);
        Task<Boolean> AddCourierReceive(PacketReceiveModel model);
        Task<Boolean> AddVolumeWeight(List<WeightDimentionModel> model, uint branch_id);
        Task<PacketReceiveModel> GetRcByCN(string cn);
        /// <summary>
        /// Blocks the caller until the DataTable is built; Receive_Type_Id is the one argument that
        /// DateReport lacks.
        /// </summary>
        DataTable Report(string Cour_Id, string Van_No, DateTime date, uint Branch_Id, uint user_id, int mail_no, int Receive_Type_Id);
        DataTable DateReport(string Cour_Id, string Van_No, DateTime date, uint Branch_Id, uint user_id, int mail_no);
        int UpdateCourierReceived(string Cour_Id, string Van_No, DateTime date, uint Branch_Id, int Receive_Type_Id, uint user_id);
        Task<Boolean> DeleteCN(string Cn, string Cn_Ref, uint BranchId);
        Task<bool> UpdateDataToElroliaDB();
        Task<List<PacketReceiveModel>> PrintByDate(string date, uint Branch_Id);
        Task<PacketReceiveModel> GetCourierByCn(string cn);
        Task<Boolean> CheckCodRange(PacketReceiveModel model);
        Task<DaraResponseModel> WithoutPrefixLanterio(string ShortCn);
        Task<EShipBookingModel> GetEshipByCN(string cn);
        /// <summary>
        /// Both the branch and the report date are strings here.
        /// </summary>
        Task<List<RCNotDPReportModel>> ReceiveNotDispatchedReport(string Branch_Id, string Report_Date);
        Task<List<PacketReceiveModel>> GetPendingRcPrint(PacketReceiveModel model);
        Task<List<PacketReceiveModel>> GetEshipBookingByCourier(PacketReceiveModel model, bool is_Online);
        Task<List<PacketReceiveModel>> GetRetailBookingByCourier(PacketReceiveModel model, bool isOnline);
    }
}

/*
 * Declares shared data-layer helpers. They cover string encryption and reference lists such as
 * provinces, book types, COD ranges, divisions and instructions. They also cover CN checks such as
 * final status, reference CNs, COD status and destination validation, plus terminal, counter,
 * pincode and update-link queries. Several checks come in Online and Local pairs with identical
 * signatures, so callers choose the source by the method they call.
 */
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Global
{
    public interface ICommonRepository
    {
        /// <summary>
        /// Unlike IUserRepository.Encrypt, this one is asynchronous and takes no key parameter.
        /// </summary>
        Task<string> Encrypt(string stringToEncrypt);
        Task<string> Decrypt(string encryptedString);
        Task<List<ProductSeriesModel>> GetProductSeries();
        Task<List<ProvinceModel>> GetProvinces();
        Task<List<BookTypeModel>> GetAllBooksType();
        Task<DispatchModel> GetFinalStatus(string item_no, uint Branch_Id);
        Task<List<CNRefModel>> GetRefCn(string Cn_Number, uint Branch_Id);
        Task<bool> AddWeightDimentions(List<WeightDimentionModel> lst);
        /// <summary>
        /// The CN range bounds and the branch are strings here, while the branch ids in the other
        /// methods of this interface are uint.
        /// </summary>
        Task<bool> AddBook(string CnFrom, string CnTo, string BranchId, bool IsOnline);
        Task<BookingModel> ValidateCashCODDest(string Cn, uint BranchId, bool IsOnline);
        /// <summary>
        /// Takes both the short and the full CN plus a login-barcode flag, whereas IsCod takes only
        /// the short CN.
        /// </summary>
        Task<bool> IsCodLocal(string Short_CN, string fullCn, bool IsLoginBarcode);
        Task<bool> IsCod(string Short_CN);
        Task<ShipperAdviceModel> ValidateShipperAdviceOnline(string Cn, uint BranchId);
        Task<ShipperAdviceModel> ValidateShipperAdviceLocal(string Cn, uint BranchId);
        Task<CodDownloadModel> ValidateReturnLocationOnline(string Cn, uint BranchId);
        Task<CodDownloadModel> ValidateReturnLocationLocal(string Cn, uint BranchId);
        Task<EmployeeModel> GetByEmployeeNo(string EmpNo, uint BranchId);
        Task<List<CODRange>> GetCodRanges();
        /// <summary>
        /// The date is passed as a string, and this signature does not fix its format.
        /// </summary>
        Task<List<UserCounterModel>> getUserCounter(uint Branch_id, string eDate);
        Task<bool> CheckTerminalStatus(string CN);
        Task<bool> UpdateNavPincode();
        Task<NavDeskUpdateModel> GetNavDeskUpdateURLs();
        Task<List<ExpressCenterModel>> GetExpressCenters(ExpressCenterModel model);
        Task<List<ProductModel>> GetDivisions();
        Task<List<InstructionModel>> GetSpecialInstructions();
    }
}

/*
 * Reads dispatch rows not yet synced (sync=0) from the local tables and later marks them synced
 * (sync=1). Each table has a Get method that returns a batch, and an Update method that receives
 * the results for rows sent elsewhere and flags each one by its key columns. All methods share one
 * connection and open and close it per call, so calls on one instance must not overlap. Get
 * methods rethrow on failure, while Update methods return false. Rows missed by an Update stay at
 * sync=0 and come back in the next Get.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.DataSync;
using ELROLIA_Models.DataSync;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.DataSync
{
    public class DispatchUploaderRepository
    {
        /// <summary>
        /// Opened and closed inside every method, so it is closed between calls.
        /// </summary>
        MySqlConnection _con;
        public DispatchUploaderRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
        }
        /// <summary>
        /// Returns at most 3000 unsynced detail rows. No ORDER BY is given, so which 3000 come back
        /// is up to the database.
        /// </summary>
        public async Task<List<DispatchAPIModel>> GetDispatchDetails()
        {
            string query = string.Empty;
            try
            {
                query = "select * from oms_leopards.dispatch_details where sync=0 limit 3000";
                await this._con.OpenAsync();
                var list = await _con.QueryAsync<DispatchAPIModel>(query);
                await this._con.CloseAsync();
                // Relies on Dapper's default buffered query returning a List<T>; the cast would
                // throw for any other result type.
                return (List<DispatchAPIModel>)list;
            }
            catch (Exception ex)
            {
                await this._con.CloseAsync();
                throw ex;
            }
        }
        /// <summary>
        /// Any exception makes this return false, even if earlier rows were already marked.
        /// </summary>
        public async Task<bool> UpdateDispatchDetails(List<DispatchResult> details)
        {
            var query = string.Empty;
            try
            {
                await this._con.OpenAsync();
                // Marks rows one statement at a time. A result that matches no row updates nothing
                // and is not treated as an error.
                foreach (var model in details)
                {
                    // The match is on branch, item number and dispatch date only, so every row
                    // sharing those three values is flagged together.
                    query = @"update oms_leopards.dispatch_details set sync=1 where  branch_id=@branch_id and item_no=@item and dispatch_date=@dispatch_date";
                    await _con.ExecuteAsync(query, new
                    {
                        van_no = model.Van_No,
                        trans_id = model.Trans_Id,
                        branch_id = model.Branch_Id,
                        item = model.Item,
                        dispatch_date = model.Dispatch_Date
                    });
                }
                await this._con.CloseAsync();
                return true;

            }
            catch (Exception)
            { await this._con.CloseAsync(); return false; }
        }
        /// <summary>
        /// Unlike the other Get methods, this one has no row limit and returns every unsynced
        /// gatepass.
        /// </summary>
        public async Task<List<GatepassAPIModel>> GetGatepass()
        {
            string query = string.Empty;
            try
            {
                query = "select * from oms_leopards.dispatch_gatepass where sync=0";
                await this._con.OpenAsync();
                var list = await _con.QueryAsync<GatepassAPIModel>(query);
                await this._con.CloseAsync();
                return (List<GatepassAPIModel>)list;
            }
            catch (Exception ex)
            {
                await this._con.CloseAsync();
                throw ex;
            }
        }
        public async Task<bool> UpdateGatepass(List<GatepassResult> gatepasses)
        {
            var query = string.Empty;
            try
            {
                await this._con.OpenAsync();
                foreach (var model in gatepasses)
                {
                    // Matches on van, transaction and branch, the three fields carried by
                    // GatepassResult.
                    query = @"update oms_leopards.dispatch_gatepass set sync=1 where van_no=@van_no and trans_id=@trans_id and branch_id=@branch_id";
                    await _con.ExecuteAsync(query, new
                    {
                        van_no = model.Van_No,
                        trans_id = model.Trans_Id,
                        branch_id = model.Branch_Id
                    });
                }
                await this._con.CloseAsync();
                return true;

            }
            catch (Exception)
            { await this._con.CloseAsync(); return false; }
        }

        public async Task<List<VanLoadingAPIModel>> GetVanLoading()
        {
            string query = string.Empty;
            try
            {
                // Batch size 3000, the same as details and bags.
                query = "select * from oms_leopards.dispatch_Van_loading where sync=0 limit 3000";
                await this._con.OpenAsync();
                var list = await _con.QueryAsync<VanLoadingAPIModel>(query);
                await this._con.CloseAsync();
                return (List<VanLoadingAPIModel>)list;
            }
            catch (Exception ex)
            {
                await this._con.CloseAsync();
                throw ex;
            }
        }
        public async Task<bool> UpdateVanLoading(List<VanLoadingResult> vanLoadings)
        {
            var query = string.Empty;
            try
            {
                await this._con.OpenAsync();
                foreach (var model in vanLoadings)
                {
                    // Created_Date must equal the stored value exactly. A value that differs in
                    // any part leaves the row at sync=0, so it is returned again by the next
                    // GetVanLoading.
                    query = @"update oms_leopards.dispatch_Van_loading set sync=1 where van_no=@van_no and trans_id=@trans_id 
                            and branch_id=@branch_id and item=@item and Created_Date=@Created_Date";
                    await _con.ExecuteAsync(query, new
                    {
                        van_no = model.Van_No,
                        trans_id = model.Trans_Id,
                        branch_id = model.Branch_Id,
                        item = model.Item,
                        Created_Date = model.Created_Date
                    });
                }
                await this._con.CloseAsync();
                return true;

            }
            catch (Exception)
            { await this._con.CloseAsync(); return false; }
        }
        public async Task<List<BagDispatchAPIModel>> GetDispatchBag()
        {
            string query = string.Empty;
            try
            {
                query = "select * from oms_leopards.dispatch_bag where sync=0 limit 3000";
                await this._con.OpenAsync();
                var list = await _con.QueryAsync<BagDispatchAPIModel>(query);
                await this._con.CloseAsync();
                return (List<BagDispatchAPIModel>)list;
            }
            catch (Exception ex)
            {
                await this._con.CloseAsync();
                throw ex;
            }
        }
        public async Task<bool> UpdateBagDispatch(List<BagDispatchResult> bags)
        {
            var query = string.Empty;
            try
            {
                await this._con.OpenAsync();
                foreach (var model in bags)
                {
                    // Includes mbag as well as branch, item and date, so only the row for that bag
                    // is flagged.
                    query = @"update oms_leopards.dispatch_bag set sync=1 where  mbag=@mbag and branch_id=@branch_id and item_no=@item and dispatch_date=@dispatch_date";
                    await _con.ExecuteAsync(query, new
                    {
                        branch_id = model.Branch_Id,
                        item = model.Item,
                        dispatch_date = model.Dispatch_Date,
                        mbag = model.Mbag
                    });
                }
                await this._con.CloseAsync();
                return true;

            }
            catch (Exception)
            { await this._con.CloseAsync(); return false; }
        }
    }
    /// <summary>
    /// Key values for one gatepass, used by UpdateGatepass to find the row to flag as synced.
    /// </summary>
    public class GatepassResult
    {
        public int Van_No { get; set; }
        public double Trans_Id { get; set; }
        public int Branch_Id { get; set; }
    }
}

/*
 * Reads and maintains routes stored in the oms_leopards schema: a route_head row for each route,
 * route_details rows for its stops, and the branch table, which supplies names and short codes for
 * origins, destinations and stops. Every method opens the one connection held by the instance,
 * runs its SQL through Dapper, then closes the connection and clears its pool, so two overlapping
 * calls on one instance would share that connection. Read methods return null on any exception.
 * Add throws after cleanup instead, and DeleteRoute returns false.
 */
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using System.Threading.Tasks;
using Dapper;

namespace MelbeFen.Global
{
    public class RouteRepository : IRouteRepository
    {
        /// <summary>
        /// One connection to the local connection string, created once and reused by every method
        /// of this instance; each method leaves it closed when it returns.
        /// </summary>
        MySqlConnection _con = null;
        #region Constructor
        public RouteRepository()
        {
            this._con = new MySqlConnection(TalroFen.GConst.conStringLocal);
        }
        #endregion
        #region Methods
        /// <summary>
        /// RouteId 0 returns every route whose is_deleted is 0, and any other value returns at most
        /// that route. Each row carries the origin and destination branch names and codes next to
        /// the route_head columns.
        /// </summary>
        public async Task<List<RouteModel>> GetActiveRoutes(int RouteId = 0)
        {
            try
            {
                // The branch table is joined twice: b through route_origin_id and c through
                // route_dest_id. The aliases match RouteModel property names, so Dapper fills them
                // along with the columns from a.*.
                string query = @"select b.branch_name as Route_Origin, b.branch_code as Route_Short_Origin ,c.branch_name as Route_Destination, c.branch_code as Route_Short_Dest,a.* 
                from oms_leopards.route_head a,oms_leopards.branch b,oms_leopards.branch c 
                where a.is_deleted = 0 and a.route_origin_id=b.branch_id and a.route_dest_id=c.branch_id
                and CASE WHEN @RouteId=0 THEN 1=1 ELSE a.route_id=@RouteId END   
                order by b.branch_name,c.branch_name, Route_Desc ";

                await this._con.OpenAsync();
                var rs = await this._con.QueryAsync<RouteModel>(query, new { RouteId });

                await _con.CloseAsync();
                // Clearing the pool after closing drops the pooled physical connections for this
                // connection string, so the next open on this instance starts a new session.
                MySqlConnection.ClearPool(_con);

                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                // Callers get null, not an empty list, when the query fails, so null means an
                // error and an empty list means no matching routes.
                return null;
            }
            catch (Exception ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
        }

        /// <summary>
        /// Same joins and order as GetActiveRoutes, but with no is_deleted filter and no route
        /// filter, so routes soft-deleted by DeleteRoute are included.
        /// </summary>
        public async Task<List<RouteModel>> GetAllRoutes()
        {
            try
            {
                string query = @"select b.branch_name as Route_Origin, b.branch_code as Route_Short_Origin ,c.branch_name as Route_Destination, c.branch_code as Route_Short_Dest,a.* 
                from oms_leopards.route_head a,oms_leopards.branch b,oms_leopards.branch c 
                where a.route_origin_id=b.branch_id and a.route_dest_id=c.branch_id
                order by b.branch_name,c.branch_name, Route_Desc ";

                await this._con.OpenAsync();
                var rs = await this._con.QueryAsync<RouteModel>(query, new { });

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
            catch (Exception ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
        }

        /// <summary>
        /// Returns the stop rows of one route, each with the short code of its stop-over branch; a
        /// route with no stops gives an empty list.
        /// </summary>
        public async Task<List<RouteDetailsModel>> GetRouteDetails(int RouteId)
        {
            try
            {
                string query = "SELECT a.*,branch_code as Stop_Over_Loc_Short FROM oms_leopards.route_details a,oms_leopards.branch b " +
                    " where a.Stop_Over_Loc_id=b.branch_id and " +
                    " a.route_id=@Route_Id";

                await this._con.OpenAsync();
                var rs = await this._con.QueryAsync<RouteDetailsModel>(query,
                    new { Route_Id = RouteId });

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
            catch (Exception ex)
            {
                this._con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                return null;
            }
        }

        #region Transactions
        /// <summary>
        /// Inserts a route_head row with a newly computed id, then one route_details row for each
        /// entry of model.Route_Detail, inside one transaction. Returns true only after commit and
        /// false after rollback. Errors are rethrown after the connection is closed.
        /// </summary>
        public async Task<bool> Add(RouteModel model)
        {
            MySqlTransaction tran;
            try
            {
                string query = string.Empty;

                // Lut is the number of milliseconds from 1970-01-01 to DateTime.Now, read from the
                // local clock and truncated to a whole number.
                long lut = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;

                query = @"INSERT INTO oms_leopards.Route_head
                     (route_id,route_code, route_desc, route_mode, route_origin_id, route_dest_id, route_order, route_state, route_type, Lut, User_Id)
                     VALUES
                     (@route_id,@route_code, @route_desc, @route_mode, @route_origin_id, @route_dest_id, @route_order, @route_state, @route_type, @Lut, @User_Id);";

                await this._con.OpenAsync();

                // The next id is read under a named lock, held until the route is committed or
                // rolled back, so two callers adding routes at the same time get different ids.
                await this._con.ExecuteAsync("SELECT GET_LOCK('oms_leopards.route_head', 60)");
                var Route_Id = await getMaxId();

                // The transaction starts after the id has been read, so only the inserts belong to
                // it; the lock alone holds the id for this caller.
                tran = await _con.BeginTransactionAsync();

                var affectedrows = await this._con.ExecuteAsync(query, 
                    new
                    {
                        route_id = Route_Id,
                        route_code = Route_Id.ToString().PadLeft(4, '0') + "-" +  model.Route_Short_Origin + "-" + model.Route_Short_Dest,
                        route_desc = model.Route_Desc,
                        route_mode = model.Route_Mode,
                        route_origin_id = model.Route_Origin_Id,
                        route_dest_id = model.Route_Dest_Id,
                        route_order = model.Route_Order,
                        route_type = model.Route_Type,
                        route_state = model.Route_State,
                        User_Id = model.User_Id,
                        Lut = lut

                    });
                if (affectedrows > 0)
                {
                    query = @"INSERT INTO oms_leopards.route_details
                     (route_id, route_ord, stop_over_loc_id, stop_over_type)
                     VALUES
                     (@route_id, @route_ord, @stop_over_loc_id, @stop_over_type);
                     SELECT LAST_INSERT_ID()";
                    int res = 0;

                    // res keeps only the affected-row count of the last detail insert. If
                    // Route_Detail is empty the loop never runs, res stays 0, and the whole route
                    // is rolled back.
                    foreach (var item in model.Route_Detail)
                    {
                        res = await this._con.ExecuteAsync(query,
                            new
                            {
                                route_id = Route_Id,
                                route_ord = item.Route_Ord,
                                stop_over_loc_id = item.Stop_Over_Loc_Id,
                                stop_over_type = item.Stop_Over_Type
                            });
                    }
                    if (res > 0)
                    {
                        tran.Commit();
                        await this._con.ExecuteAsync("SELECT RELEASE_LOCK('oms_leopards.route_head')");
                        await _con.CloseAsync();
                        MySqlConnection.ClearPool(_con);
                        return true;
                    }
                }
                // Reached when the head insert affects no rows or the last detail insert reports
                // 0; the lock is released here as well, so other callers are not held back.
                tran.Rollback();
                await this._con.ExecuteAsync("SELECT RELEASE_LOCK('oms_leopards.route_head')");
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return false;

            }
            catch (Exception ex)
            {

                // Closing rolls back the open transaction, and clearing the pool ends the session,
                // which releases the named lock.
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
        }

        /// <summary>
        /// Must run on the already open connection and, as Add does, under the named lock. An empty
        /// route_head gives 1; otherwise, for a highest id of 41, it gives 42.
        /// </summary>
        private async Task<int> getMaxId()
        {

            string query = string.Empty;
            try
            {
                query = "SELECT if(max(route_id) is null,1,max(route_id)+1)as id FROM oms_leopards.route_head";

                var result = await this._con.ExecuteScalarAsync(query, new { });
                return Convert.ToInt32(result);

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Soft-deletes a route by setting is_deleted to 1 and refreshing lut, so GetActiveRoutes
        /// stops returning it while GetAllRoutes still does. Returns false both when no row has
        /// that id and when the update fails.
        /// </summary>
        public async Task<bool> DeleteRoute(int Route_Id)
        {
            try
            {
                await this._con.OpenAsync();
                long lut = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;
                string query = "update oms_leopards.route_head set is_deleted = 1, lut = @lut where route_id = @route_id " ;

                var rs = await this._con.ExecuteAsync(query, new { route_id = Route_Id, lut = lut });

                await _con.CloseAsync();

                if (rs > 0)
                {
                    return true;
                }
                return false;
            }
            catch (MySqlException ex)
            {
                this._con.CloseAsync().Wait();
                return false;
            }
            catch (Exception ex)
            {
                this._con.CloseAsync().Wait();
                return false;
            }
           
        }
        #endregion
        #endregion
    }
}

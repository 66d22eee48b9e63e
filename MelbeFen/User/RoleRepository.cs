/*
 * Reads role and role-to-menu assignments from MySQL with Dapper and rewrites a role's menu rights
 * inside a transaction. Every implemented method opens the single connection held by the instance,
 * runs its SQL, closes it and clears its pool, on both success and error. Because that connection
 * is shared, calls on one instance should not overlap. Update removes all of a role's rights and
 * then inserts the given menu ids, so the stored set becomes exactly the supplied list.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.User;
using ELROLIA_Models.User;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.User
{
    public class RoleRepository : IRoleRepository
    {
     
        /// <summary>
        /// Created once per repository and reused by every method; it stays closed between calls.
        /// </summary>
        MySqlConnection _con;

        public RoleRepository()
        {
           
            // Only builds the connection object; no database contact happens until a method opens
            // it.
            _con = new MySqlConnection(GConst.conStringLocal);
        }
        public Task<bool> Add(List<RoleRightModel> lst)
        {
            throw new NotImplementedException();
        }

        public Task<bool> Delete(RoleModel model)
        {
            throw new NotImplementedException();
        }

        public async Task<List<RoleModel>> GetAll()
        {
            try
            {
                string query = "select * from oms_leopards.roles;";

                await _con.OpenAsync();

                // A timeout of 0 lets the query run without a time limit.
                var result = await _con.QueryAsync<RoleModel>(query, new { }, commandTimeout: 0);

                await _con.CloseAsync();

                // Empties the pool for this connection string, so the next open starts a fresh
                // physical connection.
                MySqlConnection.ClearPool(_con);
                return result.ToList();
            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        public Task<RoleModel> GetById(int roleid)
        {
            throw new NotImplementedException();
        }

        public Task<bool> IsExist(string rolename)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> Update(RoleRightModel model)
        {
            MySqlTransaction myTrans;
            try
            {



                await _con.OpenAsync();
                // The delete and all inserts share this transaction, so a rollback restores the
                // role's previous rights.
                myTrans = await _con.BeginTransactionAsync();


                var cmd = _con.CreateCommand();
                // Clears the role's existing rights first, so menus missing from Menu_Ids end up
                // unassigned.
                cmd.CommandText = "delete from  oms_leopards.oms_role_rights where role_id=@RoleId";
                cmd.Parameters.AddWithValue("@RoleId", model.Role_Id);
                int affectedrows = await cmd.ExecuteNonQueryAsync();
                if (affectedrows > -1)
                {
                    foreach (var id in model.Menu_Ids)
                    {
                        cmd.CommandText = "replace INTO oms_leopards.oms_role_rights VALUES(@RoleId,@MenuId)";
                        // The command object is reused, so the old parameters are removed before
                        // each row's values are bound.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@RoleId", model.Role_Id);
                        cmd.Parameters.AddWithValue("@MenuId", id);
                        affectedrows = await cmd.ExecuteNonQueryAsync();
                    }
                }

                // After the loop this holds the count from the last replace. If Menu_Ids is empty,
                // it still holds the delete count: deleting 3 old rows commits, while deleting 0
                // rows rolls back and returns false.
                if (affectedrows > 0)
                {
                    myTrans.Commit();
                    await _con.CloseAsync();

                    MySqlConnection.ClearPool(_con);
                    return true;
                }
                else
                {
                    myTrans.Rollback();
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return false;
                }


            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                throw ex;

            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
        }

        public async Task<List<MenuModel>> GetMenusRoleId(int roleid,string app)
        {
            try
            {
                // The left joins return every active menu of the app, with role_id and role_name
                // null where the role lacks that menu.
                string query = @"SELECT rr.role_id,r.role_name, m.*
                FROM elrolia_users.oms_menu_new m
                LEFT JOIN oms_leopards.oms_role_rights rr on m.menu_id = rr.menu_id and rr.role_id = @RoleId  
                LEFT JOIN oms_leopards.roles r on rr.role_id = r.role_id
                where m.app_name  = @App and m.is_active = 1  order by m.menu_id,m.Ord_MT,m.Ord_ST";



                await _con.OpenAsync();

                // A null app is sent as an empty string, so it matches only menus whose app_name
                // is empty.
                var rs = await _con.QueryAsync<MenuModel>(query, new { RoleId = roleid, App = app ?? "" }, commandTimeout: 0);

                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return rs.ToList();

            }
            catch (MySqlException ex)
            {
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
        }
    }
}

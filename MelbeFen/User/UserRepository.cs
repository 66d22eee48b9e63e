/*
 * Reads and writes user accounts, their role and city assignments, login activity and daily pin
 * codes in a MySQL database through Dapper and plain MySqlCommand calls, and offers TripleDES
 * string encryption keyed by an MD5 hash. Two connection objects are created once per instance:
 * most methods use _con, while ChangePassword writes first through _conOnline and then, for users
 * not flagged online, repeats the password change through _con. Each database method opens its
 * connection, runs its statements and closes it again, and most also clear its pool. Because of
 * this, calls on one instance must finish one at a time. Most writes run inside a transaction that
 * is committed only when the last counted statement affected at least one row.
 */
using Dapper;
using ELROLIA_IRepositories.User;
using ELROLIA_Models.Global;
using ELROLIA_Models.User;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace MelbeFen.User
{
    /// <summary>
    /// Implements IUserRepository; every database method works on the two connection fields below,
    /// so one instance holds at most one open session per connection.
    /// </summary>
    public class UserRepository : IUserRepository
    {
        /// <summary>
        /// Connection used by nearly every method; it is opened and closed inside each call rather
        /// than held open between calls.
        /// </summary>
        private MySqlConnection _con;
        /// <summary>
        /// Second connection, used only by ChangePassword for the counted password update.
        /// </summary>
        private MySqlConnection _conOnline;
        /// <summary>
        /// Key material for Decrypt; Encrypt takes its key as an argument instead, so a value
        /// encrypted with another key cannot be read back by Decrypt.
        /// </summary>
        private string Salt = "SALT_PLACEHOLDER";
        /// <summary>
        /// Shared cipher provider whose Key and Mode are overwritten at the start of every Encrypt
        /// and Decrypt call.
        /// </summary>
        TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
        MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();

        /// <summary>
        /// Builds both connection objects from the two connection strings in TalroFen.GConst
        /// without opening them.
        /// </summary>
        public UserRepository()
        {
            _con = new MySqlConnection(TalroFen.GConst.conStringLocal);
            _conOnline = new MySqlConnection(TalroFen.GConst.conStringOnline);
        }

        /// <summary>
        /// Hashes the ASCII bytes of the value to 16 bytes, which is a valid two-key TripleDES key
        /// length; characters outside ASCII are turned into '?' before hashing.
        /// </summary>
        public byte[] MD5Hash(string value)
        {
            return MD5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(value));
        }

        public string Encrypt(string stringToEncrypt, string key)
        {
            // The key is derived fresh from the argument each time, so a call with a different key
            // never reuses the key from an earlier call.
            this.DES.Key = this.MD5Hash(key);
            // ECB mode uses no IV, so the same input and key always give the same Base64 output.
            this.DES.Mode = CipherMode.ECB;
            // Only ASCII text round-trips; other characters become '?' here and cannot be
            // recovered by Decrypt.
            byte[] inputBuffer = Encoding.ASCII.GetBytes(stringToEncrypt);
            return Convert.ToBase64String(this.DES.CreateEncryptor().TransformFinalBlock(inputBuffer, 0, inputBuffer.Length));
        }

        /// <summary>
        /// Reverses Encrypt, but only for text that was encrypted with Salt as its key, since that
        /// is the key set here.
        /// </summary>
        public string Decrypt(string encryptedString)
        {
            this.DES.Key = this.MD5Hash(Salt);
            this.DES.Mode = CipherMode.ECB;
            // Throws FormatException when the input is not valid Base64, and the decryptor throws
            // CryptographicException when the padding does not match the key.
            byte[] inputBuffer = Convert.FromBase64String(encryptedString);
            return Encoding.ASCII.GetString(this.DES.CreateDecryptor().TransformFinalBlock(inputBuffer, 0, inputBuffer.Length));
        }

        /// <summary>
        /// Returns the active user whose name and password both match, or null when no row matches;
        /// the password is compared exactly as supplied, so the caller must pass it in the form it
        /// is stored in.
        /// </summary>
        public async Task<UserModel> Login(UserModel usr)
        {
            try
            {
                // The city table is joined three times: c gives the default city names, d looks up
                // that city's city_id_mbag, and bill reads the barcode of the city that id points
                // to, which becomes Cn_Prefix.
                string query = @"SELECT u.*,c.city_name as Default_City, c.city_short_name as Default_Short_City,bill.barcode as Cn_Prefix, d.city_id_mbag as billing_City_id
                FROM oms_leopards.oms_users u
                left join oms_leopards.city c on u.default_city_id = c.city_id
                left join oms_leopards.city d on u.default_city_id=d.city_id
                left join oms_leopards.city bill on d.city_id_mbag=bill.city_id
                where user_name=@user and user_password=@pass and u.is_active = 1;";

                await _con.OpenAsync();
                // A commandTimeout of 0 lets the query wait without limit; only the first matching
                // row is mapped.
                var result = await _con.QueryFirstOrDefaultAsync<UserModel>(query, new { user = usr.User_Name, pass = usr.User_Password }, commandTimeout: 0);
                await _con.CloseAsync();
                // Clearing the pool after each close means the next OpenAsync makes a fresh
                // physical connection.
                MySqlConnection.ClearPool(_con);
                return result;
            }
            catch (MySqlException ex)
            {
                // Closes the connection before passing the exception on, so a later call can open
                // it again.
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Clears the Is_Login flag and returns the number of affected rows, so 0 means no user has
        /// that id.
        /// </summary>
        public async Task<int> Logout(uint userid)
        {
            string query = "update oms_leopards.oms_users set Is_Login = 0 where user_id = @userid ";

            await _con.OpenAsync();
            int affectedrows = await _con.ExecuteAsync(query, new { userid = userid });
            await _con.CloseAsync();

            return affectedrows;
        }

        /// <summary>
        /// Writes one activity row for the user, with the branch taken from the user's default city
        /// and the activity time set by the server's now().
        /// </summary>
        public async Task<bool> AddUserLog(UserModel model)
        {
            try
            {

                await _con.OpenAsync();
                // The single insert runs after the transaction starts on the same session, and is
                // committed only if it reported a row.
                MySqlTransaction trans = await _con.BeginTransactionAsync();
                string query = "";
                query = @"INSERT INTO oms_leopards.users_log
                        (user_id, branch_id, ip_address, activity)
                        VALUES
                        (@user_id, @branch_id, @ip_address,now())";

                // Parameter names must match the placeholders in the query text; they are bound by
                // name, so the order of the calls below does not matter.
                MySqlCommand cmd = _con.CreateCommand();
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@branch_id", model.Default_City_Id);
                cmd.Parameters.AddWithValue("@user_id", model.User_Id);
                cmd.Parameters.AddWithValue("@ip_address", model.Ip_Address);
                int affectedrows = await cmd.ExecuteNonQueryAsync();

                if (affectedrows > 0)
                {
                    trans.Commit();
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return true;
                }
                else
                {
                    trans.Rollback();
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return false;
                }
            }
            catch (MySqlException ex)
            {
                // Closes and clears the pool before rethrowing so the shared connection is left
                // closed for the next call.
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


        /// <summary>
        /// Creates a user row, then one row per valid role and per non-empty city id, all in one
        /// transaction; returns false and rolls back when the counted insert reports no rows.
        /// </summary>
        public async Task<bool> AddUser(UserModel model)
        {
            try
            {
                // The chosen app ids become one comma-separated string, for example ids 1 and 3
                // give "1,3".
                string app_ids = string.Join(",", model.List_Of_App_Id);
                // Only the exact strings "1,3", "1" and "3" get a name; any other combination,
                // such as "3,1", stores an empty App_Name.
                string app_name = string.IsNullOrEmpty(app_ids) ? "" : app_ids == "1,3" ? "NAV,OMS" : app_ids == "1" ? "NAV" : app_ids == "3" ? "OMS" : "";
                long LastInsertedUserId = 0;
                // Milliseconds since 1970-01-01 measured from local time, not UTC, stored as the
                // row's lut value.
                var lut = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;

                await _con.OpenAsync();
                MySqlTransaction trans = await _con.BeginTransactionAsync();
                string query = "";
                query = @"INSERT INTO oms_leopards.oms_users
                        (User_Name, User_Password, User_Email, User_Employee_No, User_Type, Dept_Id, Role_Id, Default_City_Id, Other_City_Ids, Activation_Code, App_Name, Is_Active, Created_By, Created_Date,Lut, Is_Online, App_Id)
                        VALUES
                        (@User_Name, @User_Password, @User_Email, @User_Employee_No, @User_Type, @Dept_Id, @Role_Id, @Default_City_Id, @Other_City_Ids, @Activation_Code, @App_Name, 1, @Created_By, NOW(), @Lut, @Is_Online, @App_Id)";

                MySqlCommand cmd = _con.CreateCommand();
                cmd.CommandTimeout = 120;
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@User_Name", model.User_Name);
                cmd.Parameters.AddWithValue("@User_Password", model.User_Password);
                cmd.Parameters.AddWithValue("@User_Email", model.User_Email);
                cmd.Parameters.AddWithValue("@User_Employee_no", model.User_Employee_no);
                cmd.Parameters.AddWithValue("@User_Type", model.User_Type_Id);
                cmd.Parameters.AddWithValue("@Dept_Id", model.Dept_Id);
                // The main row's Role_Id is the first entry of List_User_Roles, so an empty list
                // throws here and reaches the catch blocks before anything is written.
                cmd.Parameters.AddWithValue("@Role_Id", model.List_User_Roles[0].Role_Id);
                cmd.Parameters.AddWithValue("@Activation_Code", model.Activation_Code);
                // Is_Online is 1 only when User_Type is exactly "O"; every other type gives 0.
                cmd.Parameters.AddWithValue("@Is_Online", model.User_Type == "O" ? 1 : 0);
                cmd.Parameters.AddWithValue("@Created_Date", DateTime.Now.ToString("yyyy-MM-dd"));
                cmd.Parameters.AddWithValue("@Default_City_Id", model.Default_City_Id);
                cmd.Parameters.AddWithValue("@Other_City_Ids", model.Other_City_Ids);
                cmd.Parameters.AddWithValue("@Created_By", model.Created_By);
                cmd.Parameters.AddWithValue("@lut", lut);
                cmd.Parameters.AddWithValue("@App_Id", app_ids);
                cmd.Parameters.AddWithValue("@App_Name", app_name);
                int affectedrows = await cmd.ExecuteNonQueryAsync();
                // The same command object is reused for the role and city inserts, so its
                // parameters are cleared between statements.
                cmd.Parameters.Clear();

                if (affectedrows > 0)
                {
                    // LastInsertedId is read from the command that ran the user insert, giving the
                    // new user's id for the link rows.
                    LastInsertedUserId = cmd.LastInsertedId;


                    foreach (RoleModel role in model.List_User_Roles)
                    {
                        // Null roles and roles with an id of 0 or less are skipped without error.
                        if (role != null && role.Role_Id > 0)
                        {
                            cmd.CommandText = "insert into oms_leopards.oms_user_roles ( user_id,role_id, app_id) VALUES(@user_id,@role_id, @app_id)";
                            cmd.Parameters.AddWithValue("@user_id", LastInsertedUserId);
                            cmd.Parameters.AddWithValue("@role_id", role.Role_Id);
                            cmd.Parameters.AddWithValue("@app_id", role.App_Id);
                            // Each insert overwrites affectedrows, so only the last executed
                            // insert decides the final commit.
                            affectedrows = cmd.ExecuteNonQuery();
                            cmd.Parameters.Clear();
                        }
                    }

                    // Empty or null city entries are skipped; the others are stored as the string
                    // value given.
                    foreach (string city in model.List_Of_Cities_Id)
                    {
                        if (!string.IsNullOrEmpty(city))
                        {
                            cmd.CommandText = "insert into oms_leopards.oms_user_cities ( user_id,city_id) VALUES(@user_id,@city_id)";
                            cmd.Parameters.AddWithValue("@user_id", LastInsertedUserId);
                            cmd.Parameters.AddWithValue("@city_id", city);
                            affectedrows = cmd.ExecuteNonQuery();
                            cmd.Parameters.Clear();
                        }
                    }


                    // If no role or city row was inserted, affectedrows still holds the user
                    // insert's count, so a user with no links is committed too.
                    if (affectedrows > 0)
                    {
                        trans.Commit();
                        await _con.CloseAsync();
                        MySqlConnection.ClearPool(_con);
                        return true;
                    }
                    else
                    {
                        trans.Rollback();
                        await _con.CloseAsync();
                        MySqlConnection.ClearPool(_con);
                        return false;
                    }
                }
                else
                {
                    // The user insert reported no rows, so nothing was written and the transaction
                    // is rolled back.
                    trans.Rollback();
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return false;
                }

            }
            catch (MySqlException ex)
            {
                // Closes and clears the pool before rethrowing, including for the empty-role-list
                // case above.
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

        /// <summary>
        /// Returns the active user with the given id, or null when none exists or the user is
        /// inactive.
        /// </summary>
        public async Task<UserModel> GetByUserId(int userid)
        {
            try
            {
                string query = "SELECT * FROM oms_leopards.oms_users u where user_id=@userid  and is_active = 1";
                await _con.OpenAsync();
                var result = await _con.QueryFirstOrDefaultAsync<UserModel>(query, new { userid = userid });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return result;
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

        /// <summary>
        /// Raises the user's password reset counter by one and sets the new password through
        /// _conOnline, then, for users whose Is_Online is false, writes the same password through
        /// _con; returns false when the first update changed no row.
        /// </summary>
        public async Task<bool> ChangePassword(UserModel model)
        {
            try
            {
                // The lut value is milliseconds since 1970-01-01 from local time, the same formula
                // AddUser and UpdateUser use.
                long lut = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;

                //Get Pass Reset Counter
                await _conOnline.OpenAsync();
                int counter = 0;
                MySqlCommand cmd1 = _conOnline.CreateCommand();
                // The counter is read before the transaction starts, on the same session.
                cmd1.CommandText = "select pass_reset_counter from oms_leopards.oms_users where user_id = " + model.User_Id.ToString() + ";";
                // When no user matches, ExecuteScalarAsync returns null and Convert.ToInt32 gives
                // 0; the update below then matches no row and the method returns false.
                counter = Convert.ToInt32(await cmd1.ExecuteScalarAsync());

                MySqlTransaction trans = await _conOnline.BeginTransactionAsync();
                string query = "";
                query = @"Update oms_leopards.oms_users
                        Set User_Password = @User_Password,pass_reset_counter = @counter, Modified_By = @Modified_By, Modified_Date = NOW(), lut = @lut 
                        Where user_id = @User_id ";

                MySqlCommand cmd = _conOnline.CreateCommand();
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@User_Password", model.User_Password);
                cmd.Parameters.AddWithValue("@Modified_By", model.Modified_By);
                cmd.Parameters.AddWithValue("@User_id", model.User_Id);
                // The stored counter becomes the read value plus one; for example, a counter of 4
                // is written back as 5.
                cmd.Parameters.AddWithValue("@counter", counter + 1);
                cmd.Parameters.AddWithValue("@lut", lut);
                int affectedrows = await cmd.ExecuteNonQueryAsync();

                if (affectedrows > 0)
                {
                    trans.Commit();
                    await _conOnline.CloseAsync();
                    MySqlConnection.ClearPool(_conOnline);

                    // The second update runs only after the first transaction has committed, and
                    // its row count is not checked, so the method returns true once the first
                    // update succeeds.
                    if (model.Is_Online == false)
                    {
                        // The catch blocks close only _conOnline, so an exception from this part
                        // leaves _con as it was when the exception was raised.
                        await _con.OpenAsync();
                        MySqlCommand cmd3 = _con.CreateCommand();

                        cmd3.CommandText = @"Update oms_leopards.oms_users
                        Set User_Password = @User_Password, Modified_By = @Modified_By, Modified_Date = NOW() 
                        Where user_id = @User_id ";
                        cmd3.Parameters.AddWithValue("@User_Password", model.User_Password);
                        cmd3.Parameters.AddWithValue("@Modified_By", model.Modified_By);
                        cmd3.Parameters.AddWithValue("@User_id", model.User_Id);
                        await cmd3.ExecuteNonQueryAsync();

                        await _con.CloseAsync();
                        MySqlConnection.ClearPool(_con);
                    }

                    return true;
                }
                else
                {
                    trans.Rollback();
                    await _conOnline.CloseAsync();
                    MySqlConnection.ClearPool(_conOnline);
                    return false;
                }
            }
            catch (MySqlException ex)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                MySqlConnection.ClearPool(_conOnline);
                throw ex;
            }
        }
        /// <summary>
        /// Returns every fileinfo row ordered by its second column, or null on any exception, so
        /// callers must handle null as well as an empty list.
        /// </summary>
        public async Task<List<FileDetailsModel>> GetLocalFile()
        {
            try
            {
                string query = "select * from  oms_leopards.fileinfo order by 2";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<FileDetailsModel>(query, new { });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                // ToList materialises the Dapper result after the connection is already closed;
                // Dapper's default buffered query has read all rows by then.
                return result.ToList();
            }
            catch (MySqlException)
            {
                // Errors are swallowed and turned into a null result, unlike most other methods
                // here, which rethrow.
                _con.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _con.CloseAsync().Wait();
                return null;
            }
        }

        /// <summary>
        /// Returns all active users with their default city name, ordered by city name and then by
        /// is_online; returns null on any exception.
        /// </summary>
        public async Task<List<UserModel>> GetAllUsers()
        {
            try
            {
                // The left join keeps users whose default city is missing from the city table,
                // with Default_City left null.
                string query = @"SELECT c.city_name as Default_City,u.* 
                FROM oms_leopards.oms_users u
                Left join oms_leopards.city c on u.default_city_id = c.city_id
                where  u.is_active = 1 
                order by c.city_name, is_online";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<UserModel>(query, new { });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                return result.ToList();
            }
            catch (MySqlException)
            {
                _con.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _con.CloseAsync().Wait();
                return null;
            }
        }



        /// <summary>
        /// Lists every city and marks the ones whose id appears in the user's comma-separated
        /// other_city_ids, with user fields null for the rest.
        /// </summary>
        public async Task<List<UserCityModel>> GetUserAssignedCities(int userid)
        {
            try
            {
                // FIND_IN_SET matches a city id against the comma-separated list, so for example a
                // list "3,7" links cities 3 and 7; DESC ordering puts rows with a user_id first
                // because MySQL sorts NULL lowest.
                string query = @"select c.zone, c.city_id, c.city_name, x.user_id,x.user_name,x.role_id, x.default_city_id,x.city_id as other_city_ids
                from oms_leopards.city c
                left join (SELECT a.zone, a.city_id, a.city_name, u.user_id, u.user_name,u.role_id,u.default_city_id
                FROM oms_leopards.city a
                JOIN oms_leopards.oms_users u ON FIND_IN_SET(a.city_id, u.other_city_ids) > 0
                WHERE u.user_id = " + userid.ToString() + " )as x on c.city_id = x.city_id  order by user_id desc";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<UserCityModel>(query, new { userid = userid }, commandTimeout: 0);
                await _con.CloseAsync();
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

        /// <summary>
        /// Returns true when any user row, active or not, has this exact user name.
        /// </summary>
        public async Task<bool> IsUserExist(string username)
        {
            try
            {
                string query = @"SELECT * FROM oms_leopards.oms_users u               
                where  user_name = @username ;";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<UserModel>(query, new { username = username }, commandTimeout: 0);
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                // Only the presence of a first row matters; all matching rows are still read.
                var res = result.FirstOrDefault();
                if (res == null)
                {
                    return false;
                }

                return true;
            }
            catch (MySqlException ex)
            {
                // Unlike the other catch blocks, this one awaits the close instead of blocking on
                // it.
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
            catch (Exception ex)
            {
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
        }

        /// <summary>
        /// Same check as IsUserExist, against the employee number column and without an active
        /// filter.
        /// </summary>
        public async Task<bool> IsEmpNoExist(string Emp_No)
        {
            try
            {
                string query = @"SELECT * FROM oms_leopards.oms_users u               
                where  user_employee_no = @empno ;";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<UserModel>(query, new { empno = Emp_No }, commandTimeout: 0);
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                var res = result.FirstOrDefault();
                if (res == null)
                {
                    return false;
                }

                return true;
            }
            catch (MySqlException ex)
            {
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
            catch (Exception ex)
            {
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
        }

        /// <summary>
        /// Same check as IsUserExist, against the email column and without an active filter.
        /// </summary>
        public async Task<bool> IsEmailExist(string email)
        {
            try
            {
                string query = @"SELECT * FROM oms_leopards.oms_users u               
                where  user_email = @email ;";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<UserModel>(query, new { email = email }, commandTimeout: 0);
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                var res = result.FirstOrDefault();
                if (res == null)
                {
                    return false;
                }

                return true;
            }
            catch (MySqlException ex)
            {
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
            catch (Exception ex)
            {
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                throw ex;
            }
        }

        /// <summary>
        /// Updates an active user's main row, then replaces all of their role and city link rows in
        /// one transaction; returns false when no active user matched or the last counted insert
        /// reported no rows.
        /// </summary>
        public async Task<bool> UpdateUser(UserModel model)
        {
            try
            {
                string app_ids = string.Join(",", model.List_Of_App_Id);
                // Same mapping as AddUser: only "1,3", "1" and "3" produce an App_Name, any other
                // order or mix gives an empty name.
                string app_name = string.IsNullOrEmpty(app_ids) ? "" : app_ids == "1,3" ? "NAV,OMS" : app_ids == "1" ? "NAV" : app_ids == "3" ? "OMS" : "";
                // Picks the numerically smallest role id as the main Role_Id; values 12, 2 and 5
                // give 2, where a text sort would have given 12.
                string def_role_id = model.List_Of_Role_Id.OrderBy(x => Convert.ToInt32(x)).FirstOrDefault().ToString();
                // Any value other than true, including null when the property is nullable, stores
                // 0.
                var is_online = model.Is_Online == true ? 1 : 0;
                var lut = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;

                await _con.OpenAsync();
                MySqlTransaction trans = await _con.BeginTransactionAsync();
                // The WHERE clause only matches active users, so an inactive user makes the update
                // count 0 and the method returns false without touching links.
                string query = @"Update oms_leopards.oms_users
                SET Dept_Id = @Dept_Id, Role_Id = @Role_Id, 
                      Default_City_Id = @Default_City_Id, Other_City_Ids = @Other_City_Ids,lut = @lut, Modified_Date = NOW(), Modified_By = @Modified_By,
                       App_Id = @App_Id, App_Name = @App_Name, User_Employee_No =  @User_Employee_No, is_online = @is_online 
                WHERE User_Id  = @User_Id and is_active = 1";

                MySqlCommand cmd = _con.CreateCommand();
                cmd.CommandTimeout = 120;
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@User_Id", model.User_Id);
                cmd.Parameters.AddWithValue("@User_Name", model.User_Name);
                cmd.Parameters.AddWithValue("@User_Password", model.User_Password);
                cmd.Parameters.AddWithValue("@User_Email", model.User_Email);
                cmd.Parameters.AddWithValue("@User_Employee_No", model.User_Employee_no);
                cmd.Parameters.AddWithValue("@Dept_Id", model.Dept_Id);
                cmd.Parameters.AddWithValue("@Role_Id", def_role_id);
                cmd.Parameters.AddWithValue("@Default_City_Id", model.Default_City_Id);
                cmd.Parameters.AddWithValue("@Other_City_Ids", model.Other_City_Ids);
                cmd.Parameters.AddWithValue("@App_Name", app_name);
                cmd.Parameters.AddWithValue("@Modified_By", model.Modified_By);
                cmd.Parameters.AddWithValue("@Modified_Date", DateTime.Now.ToString("yyyy-MM-dd"));
                cmd.Parameters.AddWithValue("@lut", lut);
                cmd.Parameters.AddWithValue("@App_Id", app_ids);
                cmd.Parameters.AddWithValue("@is_online", is_online);

                // Parameters are cleared after the main update because the command object is
                // reused for the link statements.
                int affectedrows = await cmd.ExecuteNonQueryAsync();
                cmd.Parameters.Clear();
                if (affectedrows > 0)
                {
                    // All existing role links are deleted first, so the insert loop leaves exactly
                    // the roles in List_User_Roles that pass the filter.
                    cmd.CommandText = "DELETE FROM oms_leopards.oms_user_roles where user_id = " + model.User_Id.ToString() + ";";
                    cmd.ExecuteNonQuery();

                    foreach (RoleModel role in model.List_User_Roles)
                    {
                        if (role != null && role.Role_Id > 0)
                        {
                            cmd.CommandText = "insert into oms_leopards.oms_user_roles ( user_id,role_id, app_id) VALUES(@user_id,@role_id, @app_id)";
                            cmd.Parameters.AddWithValue("@user_id", model.User_Id);
                            cmd.Parameters.AddWithValue("@role_id", role.Role_Id);
                            cmd.Parameters.AddWithValue("@app_id", role.App_Id);
                            affectedrows = cmd.ExecuteNonQuery();
                            cmd.Parameters.Clear();
                        }
                    }

                    // City links are replaced the same way; the delete counts are not kept, so
                    // removing links alone never decides the result.
                    cmd.CommandText = "DELETE FROM oms_leopards.oms_user_cities where user_id = " + model.User_Id.ToString() + ";";
                    cmd.ExecuteNonQuery();


                    foreach (string city in model.List_Of_Cities_Id)
                    {
                        if (!string.IsNullOrEmpty(city))
                        {
                            cmd.CommandText = "insert into oms_leopards.oms_user_cities ( user_id,city_id) VALUES(@user_id,@city_id)";
                            cmd.Parameters.AddWithValue("@user_id", model.User_Id);
                            cmd.Parameters.AddWithValue("@city_id", city);
                            affectedrows = cmd.ExecuteNonQuery();
                            cmd.Parameters.Clear();
                        }
                    }

                    // affectedrows holds the last executed insert's count, or the main update's
                    // count when no link row was inserted.
                    if (affectedrows > 0)
                    {
                        trans.Commit();
                        await _con.CloseAsync();
                        MySqlConnection.ClearPool(_con);
                        return true;
                    }
                    else
                    {
                        trans.Rollback();
                        await _con.CloseAsync();
                        MySqlConnection.ClearPool(_con);
                        return false;
                    }
                }
                else
                {
                    // No active user with this id was updated, so the link tables are left
                    // untouched and the transaction is rolled back.
                    trans.Rollback();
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


        /// <summary>
        /// Activate Account By Activation Code
        /// </summary>
        /// <param name="guid">Activation Code</param>
        /// <returns>True/False of Account Activation</returns>
        public async Task<bool> ActivateAccount(string guid)
        {
            try
            {

                await _con.OpenAsync();
                MySqlTransaction trans = await _con.BeginTransactionAsync();
                // Every row with the given activation code is updated; the result is true when at
                // least one row was reported as affected.
                string query = @"Update oms_leopards.oms_users
                SET inActive = 0 
                WHERE Activation_Code  = @guid ";

                MySqlCommand cmd = _con.CreateCommand();
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@guid", guid);

                int affectedrows = await cmd.ExecuteNonQueryAsync();

                if (affectedrows > 0)
                {
                    trans.Commit();
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return true;
                }
                else
                {
                    trans.Rollback();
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

        /// <summary>
        /// Returns true when a row exists whose pin_date is the database server's current date and
        /// whose encrypted_code equals the given string exactly; the value is compared as passed,
        /// with no encryption done here.
        /// </summary>
        public async Task<bool> VerifyPincode(string pincode)
        {
            try
            {
                string query = @"SELECT count(*) FROM oms_leopards.oms_nav_pincode WHERE pin_date = CURDATE() AND encrypted_code = @encryptedcode;";

                await _con.OpenAsync();
                // ExecuteScalarAsync returns the single count value, which Convert.ToInt32 turns
                // into a number.
                var result = await _con.ExecuteScalarAsync(query, new { encryptedcode = pincode }, commandTimeout: 0);
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);
                var res = Convert.ToInt32(result) > 0 ? true : false;
                return res;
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

        /// <summary>
        /// Lists every city with a flag is_selected that is 1 for cities linked to the user in
        /// oms_user_cities, plus the user's default city name on linked rows.
        /// </summary>
        public async Task<List<UserCityModel>> GetUserCities(int userid)
        {
            try
            {
                // The user id is in both join conditions, so unlinked cities keep null user
                // columns and get is_selected 0; DESC ordering puts the linked cities first.
                string query = @"SELECT a.zone, a.city_id, a.city_name, u.user_id, u.User_Name, u.Default_City_Id, dc.city_name AS default_city, if(u.user_id is null or u.user_id = '', 0, 1) as is_selected
                FROM oms_leopards.city a
                LEFT JOIN oms_leopards.oms_user_cities uc ON a.city_id = uc.city_id AND uc.user_id =  " + userid.ToString() + "  LEFT JOIN oms_leopards.oms_users u ON u.user_id = uc.user_id AND u.user_id = " + userid.ToString() + "  LEFT JOIN oms_leopards.city dc ON u.default_city_id = dc.city_id  ORDER BY user_id DESC;";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<UserCityModel>(query, new { userid = userid }, commandTimeout: 0);
                await _con.CloseAsync();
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

        /// <summary>
        /// Lists every role with is_selected set to 1 for roles linked to the user in
        /// oms_user_roles, linked rows first.
        /// </summary>
        public async Task<List<RoleModel>> GetUserRoles(int userid)
        {
            try
            {
                // app_types is joined through the link row's app_id, so roles not linked to the
                // user have a null app_name as well as null user fields.
                string query = @"SELECT r.role_id, r.role_name,r.app_id,a.app_name, u.user_id, u.User_Name, if(u.user_id is null or u.user_id = '', 0, 1) as is_selected
                FROM oms_leopards.roles r
                LEFT JOIN oms_leopards.oms_user_roles ur ON r.role_id = ur.role_id AND ur.user_id =  " + userid.ToString() + "  LEFT JOIN oms_leopards.oms_users u ON u.user_id = ur.user_id AND u.user_id = " + userid.ToString() + "  LEFT JOIN oms_leopards.app_types a ON ur.app_id = a.app_id  ORDER BY user_id DESC";

                await _con.OpenAsync();
                var result = await _con.QueryAsync<RoleModel>(query, new { userid = userid }, commandTimeout: 0);
                await _con.CloseAsync();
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
    }
}

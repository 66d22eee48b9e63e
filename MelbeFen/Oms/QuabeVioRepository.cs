/*
 * Records manifest parcels against a master air waybill (MAWB) and tracks whether each one has
 * been received. quabevio rows live on the online MySQL connection; courier_receive and
 * weight_dimension rows go through the local one. Add loads manifest rows as BALANCE,
 * AddCourierReceive marks a parcel RECEIVED or adds it as EXTRA and then writes its receive
 * record, and Delete reverses both. GetByAWB and GetPacketByMbag read the manifest back, the
 * latter merged with receive data, and Report lists the day's receive rows for a MAWB. Each method
 * opens and closes the shared connections itself, so calls on one instance must not overlap.
 */
using Dapper;
using TalroFen;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace MelbeFen.Oms
{
    /// <summary>
    /// Implements the repository interface over two MySQL connections held for the lifetime of the
    /// instance.
    /// </summary>
    public class QuabeVioRepository : IIMileRepository
    {
        /// <summary>
        /// _conOnline serves quabevio reads and writes; _con serves courier_receive,
        /// weight_dimension and the report. Both are reused by every method, so one instance cannot
        /// run two calls at once.
        /// </summary>
        private MySqlConnection _conOnline, _con;
        public QuabeVioRepository()
        {
            // The connection strings come from GConst, and no connection is opened until a method
            // needs one.
            _conOnline = new MySqlConnection(GConst.conStringOnline);
            _con = new MySqlConnection(GConst.conStringLocal);
        }


        /// <summary>
        /// Opens the online connection once, inserts every model in order and returns true. There
        /// is no transaction, so rows inserted before a failing one stay in the table. An empty
        /// list still opens and closes the connection and returns true.
        /// </summary>
        public async Task<bool> Add(List<QuabeVioModel> models)
        {
            try
            {
                await _conOnline.OpenAsync();
                foreach (QuabeVioModel model in models)
                {
                    // activity is stamped by the server with now(), and status is fixed to BALANCE
                    // rather than taken from the model, so every imported parcel starts as not yet
                    // received.
                    string query = @"insert  into oms_leopards.quabevio
                (Leopards_AWB, AWB, Sender_Name, Shipper_Address, Country, Sender_Number, Receiver_Info, Consignee_Address, Consignee_City, Consignee_Country, Contact_Number, Goods_Desc, No_of_Item, Weight, AGENT_CODE, AGENT_TRACKING_NUMBER, Customs_Value, Customs_Currency, MAWB, activity, user_id,status,branch_id,pcs,origin_id)
                values
                (@Leopards_AWB, @AWB, @Sender_Name, @Shipper_Address, @Country, @Sender_Number, @Receiver_Info, @Consignee_Address, @Consignee_City, @Consignee_Country, @Contact_Number, @Goods_Desc, @No_of_Item, @Weight, @AGENT_CODE, @AGENT_TRACKING_NUMBER, @Customs_Value, @Customs_Currency, @MAWB, now(), @user_id,@status,@branch_id,@pcs,@origin_id)";
                    await _conOnline.ExecuteAsync(query, new
                    {
                        AGENT_CODE = model.AGENT_CODE,
                        AGENT_TRACKING_NUMBER = model.AGENT_TRACKING_NUMBER,
                        AWB = model.AWB,
                        Consignee_Address = model.Consignee_Address,
                        Consignee_City = model.Consignee_City,
                        Consignee_Country = model.Consignee_Country,
                        Contact_Number = model.Contact_Number,
                        Country = model.Country,
                        Customs_Currency = model.Customs_Currency,
                        Customs_Value = model.Customs_Value,
                        Goods_Desc = model.Goods_Desc,
                        Leopards_AWB = model.Leopards_AWB,
                        MAWB = model.MAWB,
                        No_of_Item = model.No_of_Item,
                        Receiver_Info = model.Receiver_Info,
                        Sender_Name = model.Sender_Name,
                        Sender_Number = model.Sender_Number,
                        Shipper_Address = model.Shipper_Address,
                        status = "BALANCE",
                        User_Id = model.User_Id,
                        Weight = model.Weight,
                        Branch_Id = model.Branch_Id,
                        Pcs = model.Pcs,
                        Origin_Id = model.Origin_Id
                    });
                }                
                // Clearing the pool after closing discards the pooled physical connection, so the
                // next open starts a new one.
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return true;
            }
            catch (MySqlException ex)
            {
                // Both catch blocks close the connection synchronously before rethrowing, so the
                // shared connection is not left open for the next call.
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Expects the AWBs already joined with quote-comma-quote separators. For example,
        /// "A1','B2','C3" splits into A1, B2 and C3. Dapper expands the array into the IN list.
        /// </summary>
        public async Task<List<QuabeVioModel>> GetByAWB(string AWBs)
        {
            try
            {
                // No explicit open here. Dapper opens a closed connection for the query and closes
                // it again afterwards.
                string query = @"select  * from oms_leopards.quabevio
                where Leopards_AWB in @AWBs";

                // A null argument becomes an array holding one empty string, so the query runs and
                // matches only a blank Leopards_AWB.
                string[] awbList = (AWBs ?? "").Split(new[] { "','" }, StringSplitOptions.None);
                // commandTimeout 0 lets the query run with no time limit.
                var rs = await _conOnline.QueryAsync<QuabeVioModel>(query, new { AWBs = awbList }, commandTimeout: 0);
                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                // Unlike the write methods, both read methods swallow errors and return null, so
                // callers must handle null apart from an empty list.
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }

        /// <summary>
        /// Lists the parcels on one MAWB. Each row prefers the courier_receive values when that
        /// parcel has a receive row and falls back to the manifest values otherwise.
        /// </summary>
        public async Task<List<QuabeVioModel>> GetPacketByMbag(string MAWB)
        {
            try
            {
                // b.status being null means no receive row joined. In that case the weight is the
                // manifest Weight times 1000, so 1.5 becomes 1500, the same unit as
                // courier_receive weight. vol_Weight becomes 0 and pcs comes from the manifest.
                // Origin is the branch name looked up through origin_id.
                string query = @"select  a.Leopards_AWB ,branch_name as Origin, a.MAWB,a.status,
                if(b.status is null,a.Weight*1000,b.weight)as weight,if(b.vol_Weight is null,0,b.vol_Weight) as vol_Weight,if(b.status is null,a.Pcs,b.pcs)as pcs
                from quabevio a left join oms_leopards_online.courier_receive b on (a.leopards_awb=b.cn_number)
                left join branch c on(a.origin_id=c.branch_id)
                where mawb=@MAWB;";
                await _conOnline.OpenAsync();
                var rs = await _conOnline.QueryAsync<QuabeVioModel>(query, new { MAWB = MAWB }, commandTimeout: 0);
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);
                return rs.ToList();
            }
            catch (MySqlException ex)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }


        /// <summary>
        /// Returns "RECEIVED", "EXTRA", or an empty string when no quabevio row changed.
        /// </summary>
        public async Task<string> AddCourierReceive(PacketReceiveModel model)
        {
            try
            {
                string query = string.Empty;

                string rtn = "";
                await _conOnline.OpenAsync();
                // A parcel already on the manifest is switched to RECEIVED whatever its current
                // status, so receiving it twice still counts as a change.
                query = @"update oms_leopards.quabevio set status='RECEIVED' WHERE Leopards_AWB=@CN_Number;";
                var result = await _conOnline.ExecuteAsync(query, new { CN_Number = model.CN_Number });
                // No matching Leopards_AWB means the parcel was not manifested, so it is inserted
                // below with status EXTRA.
                if (result > 0)
                {
                    rtn = "RECEIVED";
                }
                else
                {
                    // Extra parcels carry only the CN, weight divided by 1000, pieces, MAWB and
                    // ids; the rest is blank or zero, so the quabevio Weight column holds the same
                    // unit as manifest imports.
                    query = @"insert  into oms_leopards.quabevio
                (Leopards_AWB, AWB, Sender_Name, Shipper_Address, Country, Sender_Number, Receiver_Info, Consignee_Address, Consignee_City, Consignee_Country, Contact_Number, Goods_Desc, No_of_Item, Weight, AGENT_CODE, AGENT_TRACKING_NUMBER, Customs_Value, Customs_Currency, MAWB, activity, user_id,status,branch_id,pcs,origin_id)
                values
                (@CN_Number, '', '', '', '', '' ,'', '', '', '', '', '', 0, @Weight/1000, '', '', 0, '', @MAWB, now(), @user_id,@status,@branch_id,@pcs,@origin_id)";
                    result = await _conOnline.ExecuteAsync(query, new
                    {
                        CN_Number = model.CN_Number,
                        Weight = model.Weight,
                        User_Id = model.User_Id,
                        status = "EXTRA",
                        Branch_Id = model.Branch_Id,
                        Pcs = model.Pcs,
                        MAWB = model.MAWB,
                        Origin_Id = model.Origin_Id
                    });
                    if (result > 0)
                    {
                        rtn = "EXTRA";
                    }
                    
                }
                await _conOnline.CloseAsync();
                // The receive record is written only when the quabevio update or insert touched a
                // row; otherwise the method returns an empty string.
                if (result > 0)
                {
                    // Date and time are formatted once and shared by the receive row and every
                    // dimension row, so they all carry the same timestamp.
                    string recv_date = DateTime.Now.ToString("yyyy-MM-dd");
                    string recv_time = DateTime.Now.ToString("HH:mm:ss");
                    query = @"INSERT INTO oms_leopards.courier_receive
                     (CN_Number,Cn_Ref, Receive_Type_Id,Book_Type_Id, Receive_Date, Receive_Time, Pcs, Weight,Vol_Weight, Route_Id, Van_No, Status, Courier_Id, Client_Id, Origin_Id, Amount, Branch_Id, Flyer_No, Ref_No,Remarks,Handling_Instruction, Special_Instruction, User_Id,screen_id)
                     VALUES
                     (@CN_Number,@CN_Ref,@Receive_Type_Id,@Book_Type_Id, @Receive_Date, @Receive_Time, @Pcs, @Weight,@Vol_Weight,@Route_Id,@Van_No, @Status, @Courier_Id, @Client_Id, @Origin_Id, @Amount, @Branch_Id, @Flyer_No, @Ref_No,@Remarks, @Handling_Instruction, @Special_Instruction, @User_Id,@screen_id)";
                    // The receive and dimension rows go through the local connection, while quabevio
                    // status goes through the online one; nothing spans both.
                    await _con.OpenAsync();
                    // Identifying text fields are uppercased and most are trimmed. Empty optional
                    // strings become "" rather than null. Ref_No stores the MAWB, which is how
                    // Report finds these rows later.
                    int affectedrows = await _con.ExecuteAsync(query, new
                    {
                        CN_Number = model.CN_Number.ToUpper(),
                        CN_Ref = (!string.IsNullOrEmpty(model.CN_Ref)) ? model.CN_Ref.ToUpper() : "",
                        Receive_Type_Id = model.Receive_Type_Id,
                        Book_Type_Id = model.Book_Type_Id,
                        Receive_Date = recv_date,
                        Receive_Time = recv_time,
                        Pcs = model.Pcs,
                        Weight = model.Weight,
                        Vol_Weight = model.Vol_Weight_Kg > 0 ? Math.Round(model.Vol_Weight_Kg * 1000, 0) : Math.Round(model.Vol_Weight, 3),
                        Route_Id = model.Route_Id,
                        Van_No = model.Van_No,
                        Status = model.Status,
                        Courier_Id = model.Courier_Id,
                        Client_Id = model.Client_Id,
                        Origin_Id = model.Origin_Id,
                        Amount = model.Amount,
                        Branch_Id = model.Branch_Id,
                        Flyer_No = !string.IsNullOrEmpty(model.Flyer_No) ? model.Flyer_No.ToUpper() : "",
                        Ref_No = !string.IsNullOrEmpty(model.MAWB) ? model.MAWB.Trim().ToUpper() : "",
                        Remarks = !string.IsNullOrEmpty(model.Remarks) ? model.Remarks.Trim().ToUpper() : "",
                        Handling_Instruction = !string.IsNullOrEmpty(model.Handling_Instruction) ? model.Handling_Instruction.Trim().ToUpper() : "",
                        Special_Instruction = !string.IsNullOrEmpty(model.Special_Instruction) ? model.Special_Instruction.Trim().ToUpper() : "",
                        User_Id = model.User_Id,
                        Screen_Id = model.Screen_Id
                    });

                    // Dimension rows are written only after a successful receive insert. When an
                    // explicit list of dimensions is supplied, each item gets its own row.
                    if (affectedrows > 0 && model.Vol_Weight_Dims != null && model.Vol_Weight_Dims.Count() > 0)
                    {
                        foreach(var item in model.Vol_Weight_Dims)
                        {
                            query = @"INSERT INTO oms_leopards.weight_dimension
                     (cn_number, pcs, length, width, hight, vol_weight, status, branch_id, activity_date, activity_time)
                     VALUES
                     (@cn_number, @pcs, @length, @width, @hight, @vol_weight, @status, @branch_id, @activity_date, @activity_time);";
                            // A fresh command is built for each item, with the CN uppercased to
                            // match the receive row.
                            MySqlCommand cmd = _con.CreateCommand();
                            cmd.CommandText = query;
                            cmd.Parameters.AddWithValue("@cn_number", model.CN_Number.ToUpper());
                            cmd.Parameters.AddWithValue("@pcs", item.Pcs);
                            cmd.Parameters.AddWithValue("@length", item.Length);
                            cmd.Parameters.AddWithValue("@width", item.Width);
                            cmd.Parameters.AddWithValue("@hight", item.Height);
                            // Positive volumes are rounded to three decimals; zero or negative
                            // values are stored unchanged.
                            cmd.Parameters.AddWithValue("@vol_weight", item.Vol_Weight > 0 ? Math.Round(item.Vol_Weight, 3) : item.Vol_Weight);
                            cmd.Parameters.AddWithValue("@status", item.Status);
                            cmd.Parameters.AddWithValue("@activity_date", recv_date);
                            cmd.Parameters.AddWithValue("@activity_time", recv_time);
                            cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);

                            await cmd.ExecuteNonQueryAsync();

                            cmd.Parameters.Clear();
                        }
                    }
                    else if (affectedrows > 0 && model.Receive_Type_Id == 3 && model.Vol_Weight > 0 && (model.Vol_Weight_Dims == null || model.Vol_Weight_Dims.Count() <= 0))
                    {                        
                        query = @"INSERT INTO oms_leopards.weight_dimension
                    (cn_number, pcs, length, width, hight, vol_weight, status, branch_id, activity_date, activity_time)
                    select  CN_NUMBER, pcs,ship_Length, ship_Width, ship_Height, ship_Vol_Weight, 'RC',@branch_id,@activity_date,@activity_time  From lss_transaction_vol_weight where cn_number  = @cn_number; ";
                        MySqlCommand cmd = _con.CreateCommand();
                        cmd.CommandText = query;
                        cmd.Parameters.AddWithValue("@branch_id", model.Branch_Id);
                        cmd.Parameters.AddWithValue("@activity_date", recv_date);
                        cmd.Parameters.AddWithValue("@activity_time", recv_time);
                        cmd.Parameters.AddWithValue("@cn_number", model.CN_Number.ToUpper());

                        await cmd.ExecuteNonQueryAsync();

                        cmd.Parameters.Clear();
                    }                   
                    // The local connection is closed and its pool cleared only on this path; the
                    // online connection was already closed above.
                    await _con.CloseAsync();
                    MySqlConnection.ClearPool(_con);
                    return rtn;
                }

                // Reached when neither the update nor the insert changed a quabevio row. In that
                // case no receive row is written.
                return "";
            }
            catch (MySqlException ex)
            {
                // Either connection may be open when a failure happens, so both are closed before
                // rethrowing.
                _conOnline.CloseAsync().Wait();
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Reverses AddCourierReceive for one CN. It returns true even when nothing matched; only
        /// exceptions signal failure.
        /// </summary>
        public async Task<bool> Delete(PacketReceiveModel model)
        {
            try
            {
                string query = string.Empty;
                await _conOnline.OpenAsync();
                // An EXTRA parcel was never on the manifest, so its row is removed. Any other
                // status restores a RECEIVED row to BALANCE.
                if (model.Status == "EXTRA")
                {
                    query = @"delete from oms_leopards.quabevio  WHERE Leopards_AWB=@CN_Number and status='EXTRA';";
                }
                else
                {
                    query = @"update oms_leopards.quabevio set status='BALANCE' WHERE Leopards_AWB=@CN_Number and status='RECEIVED';";
                }
                var result = await _conOnline.ExecuteAsync(query, new { CN_Number = model.CN_Number });
                // The receive row is removed only when the quabevio change touched a row, so a
                // repeated undo or a status mismatch leaves courier_receive as it is.
                if (result > 0)
                {
                    query = @"delete from oms_leopards.courier_receive  WHERE cn_number=@CN_Number";
                    // _con is not opened here, so Dapper opens and closes it around this single
                    // delete.
                    await _con.ExecuteAsync(query, new { CN_Number = model.CN_Number });
                }
                await _conOnline.CloseAsync();
                return true;
            }
            catch (MySqlException ex)
            {
                _conOnline.CloseAsync().Wait();
                _con.CloseAsync().Wait();
                throw ex;
            }
            catch (Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                _con.CloseAsync().Wait();
                throw ex;
            }
        }

        /// <summary>
        /// Synchronous report of today's receive rows for one branch and MAWB, ordered by CN and
        /// returned as a DataTable named CourierRcv.
        /// </summary>
        public DataTable Report(string mawb, uint Branch_Id)
        {
            MySqlCommand cmd = _con.CreateCommand();
            try
            {
                cmd.CommandTimeout = 0;
                _con.Open();
                // Weight is divided by 1000 for display, so 1500 stored shows as 1.5. Only rows
                // whose receive_date equals the server's current date are included.
                cmd.CommandText = @"SELECT r.cn_number,r.receive_date,receive_time,pcs,(weight/1000)weight,vol_weight, van_no,Handling_Instruction,Special_Instruction,remarks,b.book_type,user_name,city_name as Station,mail_no 
                    FROM oms_leopards.courier_receive r
                    left join oms_leopards.book_type b on(r.book_type_id=b.book_type_id)
                    left join oms_leopards.oms_users u on(r.user_id=u.user_id)
                    left join oms_leopards.city c on r.origin_id = c.city_id 
                    where receive_date = curdate() and r.branch_id=@branch_id and r.ref_no = @mawb  order by r.cn_number";
                cmd.Parameters.AddWithValue("@branch_id", Branch_Id);
                // Surrounding spaces and quotes are stripped, so " 'M123' " becomes M123, matching
                // the trimmed MAWB stored in Ref_No. A null MAWB becomes an empty string.
                cmd.Parameters.AddWithValue("@mawb", (mawb ?? "").Trim().Trim('\''));

                
                MySqlDataReader rdr = cmd.ExecuteReader();
                DataTable dt = new DataTable("CourierRcv");
                // Load reads every row before the connection is closed on the next line.
                dt.Load(rdr);
                _con.Close();
                return dt;
            }
            catch (Exception ex)
            {
                _con.Close();
                throw ex;
            }
        }
    }
}

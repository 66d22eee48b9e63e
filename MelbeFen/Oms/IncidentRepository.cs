/*
 * Reads and writes shipment incident records in MySQL through Dapper, and looks up a consignment's
 * scan history together with its booking details. GetByCN, GetIncidentType and IncidentReport read
 * through the connection built from conStringOnline, Add inserts an incident_log row through that
 * same connection, and Delete removes rows through the connection built from conStringLocal. Each
 * method follows the same sequence: open the instance's connection, run one Dapper call, close it,
 * then clear that connection string's pool. Read failures come back as null, Delete failures as
 * false, and Add rethrows after closing.
 */
using Dapper;
using ELROLIA_IRepositories.Oms;
using ELROLIA_Models.Global;
using ELROLIA_Models.Oms;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using static TalroFen.GConst;

namespace MelbeFen.Oms
{
    /// <summary>
    /// Both connections are instance fields that each method opens and closes in place, so calls on
    /// one instance must not overlap: opening a MySqlConnection that is already open throws, and a
    /// close in one call would end the connection another call is still using.
    /// </summary>
    public class IncidentRepository : IIncidentRepository
    {
        /// <summary>
        /// Connection built from conStringLocal; only Delete uses it.
        /// </summary>
        private MySqlConnection _con = null;
        /// <summary>
        /// Connection built from conStringOnline; GetByCN, Add, GetIncidentType and IncidentReport
        /// all use it.
        /// </summary>
        private MySqlConnection _conOnline = null;
        /// <summary>
        /// Only constructs the connection objects; nothing is opened until a method runs.
        /// </summary>
        public IncidentRepository()
        {
            _con = new MySqlConnection(conStringLocal);
            _conOnline = new MySqlConnection(conStringOnline);
        }
        /// <summary>
        /// Returns the scan trail for one consignment number, ordered by dispatch date then time,
        /// with each row joined to its booking details. Any error yields null, so callers must tell
        /// null (failure) from an empty list (no scans). A null CN fails at CN.ToString() inside
        /// the try and so also yields null.
        /// </summary>
        public async Task<List<IncidentModel>> GetByCN(string CN)
        {
            try
            {
              
                // The inner union gathers rows for the CN from dispatch_details, dispatch_bag and
                // courier_receive; courier_receive supplies 0 for trans_id, origin, destination,
                // forward-from and route columns. UNION drops identical rows across the three
                // sources. Forward_From_id strips the last nine characters of trans_id, so a
                // 12-character trans_id 123456789012 gives 123. The left join keeps scans with no
                // booking record, leaving customer fields null, and tags cod_download matches as
                // COD and booking_info matches as CASH; a CN found in both gives two rows per
                // scan.
                string query = @"select  item_no, dispatch_date, dispatch_time, pcs, weight, vol_weight, van_no, status, branch_id, trans_id, origin_id, dest_id, Forward_From_id, route_dest_id as Forward_To_id,
                consignment_name as Consignee_Name, consignment_phone as Consignee_Phone, consignment_address as Consignee_Address, shipment_name as Shipper_Name, shipment_phone as Shipper_Phone, shipment_address as Shipper_Address, shipment_type_id as Service_Type_Id,company_id as Account_No,product
                from (
                            SELECT item_no,dispatch_date,dispatch_time,pcs,weight,vol_weight,van_no,status,branch_id, trans_id,origin_id,dest_id, substr(trans_id,1,length(trans_id)-9)as Forward_From_id,route_dest_id FROM oms_syvifen_online.dispatch_details  where item_no=@CN
                            union
                            SELECT item_no,dispatch_date,dispatch_time,pcs,weight,vol_weight,van_no,status,branch_id, trans_id,origin_id,dest_id, substr(trans_id,1,length(trans_id)-9)as Forward_From_id,route_dest_id FROM oms_syvifen_online.dispatch_bag  where item_no=@CN
                            union
                            SELECT cn_number,receive_date,receive_time,pcs,weight,vol_weight,van_no,status,branch_id,0,0,0,0,0 FROM oms_syvifen_online.courier_receive  where cn_number=@CN
                        ) as temp
                        left join (select   cn_number,consignment_name , consignment_phone , consignment_address , shipment_name , shipment_phone , shipment_address , shipment_type_id ,company_id ,'COD' AS 'Product'
                        from elrolia_db.cod_download where cn_number=@CN
                        union
                        select   cn_number,name_to as Consignee_Name, ph_to as Consignee_Phone, add_to as Consignee_Address, name_from as Shipper_Name, ph_to as Shipper_Phone, add_to as Shipper_Address, shipment_type_id as Service_Type_Id,client_id as Account_No,'CASH'
                        from elrolia_db.booking_info where cn_number=@CN) AS b on (cn_number=item_no)
                        order by dispatch_date,dispatch_time";

                // A connect failure throws here and lands in the catch blocks, so it also ends as
                // a null result.
                await _conOnline.OpenAsync();

                    // Dapper maps result columns to IncidentModel properties by name, which is why
                    // the SQL aliases columns such as route_dest_id as Forward_To_id and
                    // consignment_name as Consignee_Name.
                    var rs = await _conOnline.QueryAsync<IncidentModel>(query, new {CN = CN.ToString() });

                    await _conOnline.CloseAsync();
                    // ClearPool runs after the close and discards the pooled connections for this
                    // connection string, so the next open builds a fresh physical connection.
                    MySqlConnection.ClearPool(_conOnline);

                
                // ToList after the close works because Dapper's QueryAsync buffers all rows by
                // default before returning.
                return rs.ToList();

            }catch(MySqlException ex)
            {
                // Both handlers behave alike: close the connection synchronously, then return null
                // instead of throwing.
                _conOnline.CloseAsync().Wait();
                return null;
            }catch(Exception ex)
            {
                _conOnline.CloseAsync().Wait();
               return null;
            }
        }

        /// <summary>
        /// Inserts one incident_log row from the model, uppercasing identifiers and several
        /// free-text fields, and returns true once the statement has run. Unlike the other methods
        /// here, any failure is rethrown to the caller after the connection is closed, so callers
        /// get an exception, never false.
        /// </summary>
        public async Task<bool> Add(IncidentModel model)
        {

            try
            {
                // incident_date is filled by MySQL's now(), so it records the database server's
                // clock at insert time, not a value from the model.
                string query = @"Insert into oms_syvifen.incident_log
                (incident_type, cn_number,incident_date,book_date,img_id, service_type, pcs, weight, origin_id, dest_id, branch_id, Approval_Req_From, Approved_by, extra_expense, delivery_address, delivery_location, latitude, longitude,Misroute_From,Forward_To,remarks,action_taken,damage_nature, damage_details, damage_pcs, item_type, item_number, product, ref_number, trans_id, van_no, van_origin_id, val_weight, shipper_name, shipper_phone, shipper_address, consignee_name, consignee_phone, consignee_address, cn_physical_cond,Shipping_Remarks, user_id)
                values
                (@incident_type, @cn_number,now(),@book_date,@img_id, @service_type, @pcs, @weight, @origin_id, @dest_id, @branch_id, @Approval_Req_From, @Approved_by, @extra_expense, @delivery_address, @delivery_location, @latitude, @longitude,@Misroute_From,@Forward_To,@remarks,@action_taken,@damage_nature, @damage_details, @damage_pcs, @item_type, @item_number, @product, @ref_number, @trans_id, @van_no, @van_origin_id, @val_weight, @shipper_name, @shipper_phone, @shipper_address, @consignee_name, @consignee_phone, @consignee_address, @cn_physical_cond,@Shipping_Remarks, @user_id)";


                // The connection opens before any model field is read; a null CN_Number or
                // Item_Number therefore throws while the parameter object is built, with the
                // connection already open, and the catch closes it.
                await _conOnline.OpenAsync();

                // The INSERT goes through QueryAsync, which returns no rows and whose result is
                // not kept, so success means only that no exception occurred. dest_id takes
                // Correct_Dest_Id when it is nonzero, else Dest_Id: Dest_Id 12 with
                // Correct_Dest_Id 0 stores 12, while Correct_Dest_Id 7 stores 7. Fields guarded by
                // IsNullOrEmpty store an empty string for null or empty input; CN_Number and
                // Item_Number are uppercased unguarded. Booking_Date goes through
                // Convert.ToDateTime, so a value it cannot convert throws before the insert.
                await _conOnline.QueryAsync<IncidentModel>(query,
                    new
                    {
                        incident_type = model.Incident_Type,
                        cn_number = model.CN_Number.ToUpper(),
                        incident_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        book_date = Convert.ToDateTime(model.Booking_Date),
                        img_id = model.Img_Id,
                        service_type = model.Service_Type_Id,
                        pcs = model.Pcs,
                        weight = model.Weight,
                        origin_id = model.Origin_Id,
                        dest_id = (model.Correct_Dest_Id == 0)?model.Dest_Id:model.Correct_Dest_Id,
                        branch_id = model.Branch_Id,
                        Approval_Req_From = !string.IsNullOrEmpty(model.Approval_Req_From) ? model.Approval_Req_From.ToUpper() : "",
                        Approved_by = !string.IsNullOrEmpty(model.Approved_By) ? model.Approved_By.ToUpper() : "",
                        extra_expense = model.Extra_Expense,
                        delivery_address = !string.IsNullOrEmpty(model.Delivery_Address) ? model.Delivery_Address.ToUpper() : "",
                        delivery_location = !string.IsNullOrEmpty(model.Delivery_Location) ? model.Delivery_Location.ToUpper() : "",
                        latitude = model.Latitude,
                        longitude = model.Longitue,
                        Misroute_From = model.Misroute_From_Id,
                        Forward_To = model.Forward_To_Id,
                        remarks = !string.IsNullOrEmpty(model.Remarks) ? model.Remarks.ToUpper() : "",
                        action_taken = !string.IsNullOrEmpty(model.Action_Taken) ? model.Action_Taken.ToUpper() : "",
                        damage_nature = model.Damage_Nature,
                        damage_details = model.Damage_Details,
                        damage_pcs = model.Damage_Pcs,
                        item_type = model.Item_Type,
                        item_number = model.Item_Number.ToUpper(),
                        product = model.Product,
                        ref_number = model.Ref_Number,
                        trans_id = model.Trans_Id,
                        van_no = model.Van_No,
                        van_origin_id = model.Van_Origin_Id,
                        val_weight = model.Vol_Weight,
                        shipper_name = model.Shipper_Name,
                        shipper_phone = model.Shipper_Phone,
                        shipper_address = model.Shipper_Address,
                        consignee_name = model.Consignee_Name,
                        consignee_phone = model.Consignee_Phone,
                        consignee_address = model.Consignee_Address,
                        cn_physical_cond = model.CN_Physical_Cond,
                        user_id = model.User_Id,
                        Shipping_Remarks = model.Shipping_Remarks

                    });
                // Same close-then-ClearPool sequence as the reads, reached only after the insert
                // succeeded.
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);

                // true is the only value this method returns; every failure path throws.
                return true;

            }
            catch (MySqlException ex)
            {
                // Closes synchronously before rethrowing so the shared connection is not left open
                // for the next call on this instance.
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
        /// Deletes every incident_log row matching the CN and branch and reports whether at least
        /// one was removed. cn is passed as given, without the uppercasing Add applies. false
        /// covers both zero matches and any error, so callers cannot tell the two apart.
        /// </summary>
        public async Task<bool> Delete(string cn,int branch_id)
        {
            try
            {
                // Opens _con, the conStringLocal connection, whereas Add writes through
                // conStringOnline.
                await _con.OpenAsync();

                string query = @"delete from oms_syvifen.incident_log where cn_number = @cn and branch_id=@branch_id";

                // ExecuteAsync returns the affected-row count; all incidents for the same CN and
                // branch go in one call, so three matching rows give rs = 3.
                var rs = await _con.ExecuteAsync(query, new { cn = cn,branch_id=branch_id });
                await _con.CloseAsync();
                MySqlConnection.ClearPool(_con);

                // Any positive count, one row or many, maps to true; zero maps to false.
                if (rs > 0)
                {
                    return true;
                }
                return false;

            }catch(MySqlException ex)
            {
                // Closes _con, the connection this method opened, then swallows the error as
                // false.
                _con.CloseAsync().Wait();
                return false;

            }catch(Exception ex)
            {
                _con.CloseAsync().Wait();
                return false;
            }
        }

        /// <summary>
        /// Lists incident types whose is_deleted flag is 0. select * returns every column and
        /// Dapper fills the IncidentTypeModel properties whose names match, ignoring the rest.
        /// Returns an empty list when none match and null on error.
        /// </summary>
        public async Task<List<IncidentTypeModel>> GetIncidentType()
        {
            try
            {
                string query = @"
                select * from oms_syvifen.incident_type where is_deleted=0";

                await _conOnline.OpenAsync();

                var rs = await _conOnline.QueryAsync<IncidentTypeModel>(query);

                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);

                return rs.ToList();

            }catch(MySqlException ex)
            {
                // As in GetByCN, a failure closes the connection and returns null.
                _conOnline.CloseAsync().Wait();
                return null;
            }
            catch(Exception ex)
            {
                _conOnline.CloseAsync().Wait();
                return null;
            }
        }

        /// <summary>
        /// Picks one of eight report queries according to which filters are filled in and returns
        /// the joined incident rows. The chain is checked top to bottom, so TransId &gt; 0
        /// overrides every other argument. With TransId 0, both dates must be present and the other
        /// filters must match one of the exact shapes below, e.g. a City without a Zone matches
        /// none. A negative TransId, missing dates or an unlisted combination leaves query as the
        /// empty string it starts with. Errors return null.
        /// </summary>
        public async Task<List<IncidentModel>> IncidentReport(long TransId, string IncidentType, string DateFrom, string DateTo, string Zone,string City,string Hub)
        {
            try
            {
                // Replaced only by a matching branch below.
                string query = "";

                 // The connection opens before the branch choice, so every outcome, including a
                 // failing query, passes through the close in the success path or in the catch
                 // blocks.
                 await _conOnline.OpenAsync();

                // Transaction lookup: every incident with this trans_id, ignoring dates and all
                // other filters.
                if (TransId > 0)
                {
                    // Every branch shares this SELECT and join list and differs only in its WHERE
                    // clause. The left joins turn ids into names: origin_id to a branch name, the
                    // incident's branch to region, zone and branch_name, destination, misroute,
                    // forward and van origin ids to city names, service_type to shipment_type and
                    // user_id to user_name. An id with no match leaves its name null but keeps the
                    // row.
                    query = @"SELECT b.region,b.zone,b.branch_name, incident_type, item_type, item_number, cn_number, incident_date, book_date, img_id, service_type,shipment_type, pcs, weight, origin_id,o.branch_name as Origin,
                dest_id,d.city_name as Destination, i.branch_id, approved_by,approval_req_from, extra_expense, delivery_address, delivery_location, latitude, longitude,
                mr.city_name as Misroute_From, fr.city_name as Forward_to, remarks, action_taken,
                damage_nature, damage_details, damage_pcs,  product, ref_number, trans_id, van_no, va.city_name as Van_origin, val_weight, shipper_name,
                shipper_phone, shipper_address, consignee_name, consignee_phone, consignee_address, cn_physical_cond, Shipping_Remarks, user_id,user_name, i.activity 
                FROM oms_syvifen.incident_log  i 
                left join elrolia_billing.shipment_codes s on (i.service_type=s.shipment_code_id)
                left join oms_syvifen.branch o on (origin_id=o.branch_id)
                left join oms_syvifen.branch b on (i.branch_id=b.branch_id)
                left join oms_syvifen.city d on (dest_id=d.city_id)
                left join oms_syvifen.city mr on (misroute_from=mr.city_id)
                left join oms_syvifen.city fr on (forward_to=fr.city_id)
                left join oms_syvifen.city va on (van_origin_id=va.city_id)
                left join oms_syvifen.oms_users u using (user_id) 
                where i.trans_id=@transid";
                    
                }
                else if(TransId == 0 && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo) && string.IsNullOrEmpty(IncidentType) && string.IsNullOrEmpty(Zone) && string.IsNullOrEmpty(City) && string.IsNullOrEmpty(Hub))
                {
                    // Dates only. date() drops the time part, so BETWEEN includes every incident
                    // on both end days; DateFrom and DateTo arrive as strings and must be in a
                    // form MySQL reads as a date, such as yyyy-MM-dd.
                    query = @"SELECT b.region,b.zone,b.branch_name, incident_type, item_type, item_number, cn_number, incident_date, book_date, img_id, service_type,shipment_type, pcs, weight, origin_id,o.branch_name as Origin,
                dest_id,d.city_name as Destination, i.branch_id, approved_by,approval_req_from, extra_expense, delivery_address, delivery_location, latitude, longitude,
                mr.city_name as Misroute_From, fr.city_name as Forward_to, remarks, action_taken,
                damage_nature, damage_details, damage_pcs,  product, ref_number, trans_id, van_no, va.city_name as Van_origin, val_weight, shipper_name,
                shipper_phone, shipper_address, consignee_name, consignee_phone, consignee_address, cn_physical_cond, Shipping_Remarks, user_id,user_name, i.activity 
                FROM oms_syvifen.incident_log  i 
                left join elrolia_billing.shipment_codes s on (i.service_type=s.shipment_code_id)
                left join oms_syvifen.branch o on (origin_id=o.branch_id)
                left join oms_syvifen.branch b on (i.branch_id=b.branch_id)
                left join oms_syvifen.city d on (dest_id=d.city_id)
                left join oms_syvifen.city mr on (misroute_from=mr.city_id)
                left join oms_syvifen.city fr on (forward_to=fr.city_id)
                left join oms_syvifen.city va on (van_origin_id=va.city_id)
                left join oms_syvifen.oms_users u using (user_id) 
                where date(i.incident_date) between @DateFrom and @DateTo";

                }
                else if (TransId == 0 && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo) && !string.IsNullOrEmpty(IncidentType) && string.IsNullOrEmpty(Zone) && string.IsNullOrEmpty(City) && string.IsNullOrEmpty(Hub))
                {
                    // Dates plus incident type, compared for equality with incident_type.
                    query = @"SELECT b.region,b.zone,b.branch_name, incident_type, item_type, item_number, cn_number, incident_date, book_date, img_id, service_type,shipment_type, pcs, weight, origin_id,o.branch_name as Origin,
                dest_id,d.city_name as Destination, i.branch_id, approved_by,approval_req_from, extra_expense, delivery_address, delivery_location, latitude, longitude,
                mr.city_name as Misroute_From, fr.city_name as Forward_to, remarks, action_taken,
                damage_nature, damage_details, damage_pcs,  product, ref_number, trans_id, van_no, va.city_name as Van_origin, val_weight, shipper_name,
                shipper_phone, shipper_address, consignee_name, consignee_phone, consignee_address, cn_physical_cond, Shipping_Remarks, user_id,user_name, i.activity 
                FROM oms_syvifen.incident_log  i 
                left join elrolia_billing.shipment_codes s on (i.service_type=s.shipment_code_id)
                left join oms_syvifen.branch o on (origin_id=o.branch_id)
                left join oms_syvifen.branch b on (i.branch_id=b.branch_id)
                left join oms_syvifen.city d on (dest_id=d.city_id)
                left join oms_syvifen.city mr on (misroute_from=mr.city_id)
                left join oms_syvifen.city fr on (forward_to=fr.city_id)
                left join oms_syvifen.city va on (van_origin_id=va.city_id)
                left join oms_syvifen.oms_users u using (user_id) 
                where date(i.incident_date) between @DateFrom and @DateTo and i.incident_type=@IncidentType";
                }
                else if (TransId == 0 && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo) && !string.IsNullOrEmpty(IncidentType) && !string.IsNullOrEmpty(Zone) && string.IsNullOrEmpty(City) && string.IsNullOrEmpty(Hub))
                {
                    // Dates, type and zone. The zone test is on the joined branch row, so
                    // incidents whose branch_id has no branch record drop out even though the join
                    // is a left join.
                    query = @"SELECT b.region,b.zone,b.branch_name, incident_type, item_type, item_number, cn_number, incident_date, book_date, img_id, service_type,shipment_type, pcs, weight, origin_id,o.branch_name as Origin,
                dest_id,d.city_name as Destination, i.branch_id, approved_by,approval_req_from, extra_expense, delivery_address, delivery_location, latitude, longitude,
                mr.city_name as Misroute_From, fr.city_name as Forward_to, remarks, action_taken,
                damage_nature, damage_details, damage_pcs,  product, ref_number, trans_id, van_no, va.city_name as Van_origin, val_weight, shipper_name,
                shipper_phone, shipper_address, consignee_name, consignee_phone, consignee_address, cn_physical_cond, Shipping_Remarks, user_id,user_name, i.activity 
                FROM oms_syvifen.incident_log  i 
                left join elrolia_billing.shipment_codes s on (i.service_type=s.shipment_code_id)
                left join oms_syvifen.branch o on (origin_id=o.branch_id)
                left join oms_syvifen.branch b on (i.branch_id=b.branch_id)
                left join oms_syvifen.city d on (dest_id=d.city_id)
                left join oms_syvifen.city mr on (misroute_from=mr.city_id)
                left join oms_syvifen.city fr on (forward_to=fr.city_id)
                left join oms_syvifen.city va on (van_origin_id=va.city_id)
                left join oms_syvifen.oms_users u using (user_id) 
                where date(i.incident_date) between @DateFrom and @DateTo and i.incident_type=@IncidentType and b.zone=@zone ";
                }
                else if (TransId == 0 && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo) && !string.IsNullOrEmpty(IncidentType) && !string.IsNullOrEmpty(Zone) && !string.IsNullOrEmpty(City) && string.IsNullOrEmpty(Hub))
                {
                    // Dates, type, zone and city. Zone must be filled in to reach this branch, but
                    // the WHERE clause tests only the branch's billing_branch_id against City, not
                    // the zone.
                    query = @"SELECT b.region,b.zone,b.branch_name, incident_type, item_type, item_number, cn_number, incident_date, book_date, img_id, service_type,shipment_type, pcs, weight, origin_id,o.branch_name as Origin,
                dest_id,d.city_name as Destination, i.branch_id, approved_by,approval_req_from, extra_expense, delivery_address, delivery_location, latitude, longitude,
                mr.city_name as Misroute_From, fr.city_name as Forward_to, remarks, action_taken,
                damage_nature, damage_details, damage_pcs,  product, ref_number, trans_id, van_no, va.city_name as Van_origin, val_weight, shipper_name,
                shipper_phone, shipper_address, consignee_name, consignee_phone, consignee_address, cn_physical_cond, Shipping_Remarks, user_id,user_name, i.activity 
                FROM oms_syvifen.incident_log  i 
                left join elrolia_billing.shipment_codes s on (i.service_type=s.shipment_code_id)
                left join oms_syvifen.branch o on (origin_id=o.branch_id)
                left join oms_syvifen.branch b on (i.branch_id=b.branch_id)
                left join oms_syvifen.city d on (dest_id=d.city_id)
                left join oms_syvifen.city mr on (misroute_from=mr.city_id)
                left join oms_syvifen.city fr on (forward_to=fr.city_id)
                left join oms_syvifen.city va on (van_origin_id=va.city_id)
                left join oms_syvifen.oms_users u using (user_id) 
                where date(i.incident_date) between @DateFrom and @DateTo and i.incident_type=@IncidentType  and b.billing_branch_id =@city";
                }
                else if (TransId == 0 && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo) && !string.IsNullOrEmpty(IncidentType) && !string.IsNullOrEmpty(Zone) && !string.IsNullOrEmpty(City) && !string.IsNullOrEmpty(Hub))
                {
                    // All filters given. Only Hub, compared with the incident's own branch_id,
                    // narrows the location; Zone and City only select this branch.
                    query = @"SELECT b.region,b.zone,b.branch_name, incident_type, item_type, item_number, cn_number, incident_date, book_date, img_id, service_type,shipment_type, pcs, weight, origin_id,o.branch_name as Origin,
                dest_id,d.city_name as Destination, i.branch_id, approved_by,approval_req_from, extra_expense, delivery_address, delivery_location, latitude, longitude,
                mr.city_name as Misroute_From, fr.city_name as Forward_to, remarks, action_taken,
                damage_nature, damage_details, damage_pcs,  product, ref_number, trans_id, van_no, va.city_name as Van_origin, val_weight, shipper_name,
                shipper_phone, shipper_address, consignee_name, consignee_phone, consignee_address, cn_physical_cond, Shipping_Remarks, user_id,user_name, i.activity 
                FROM oms_syvifen.incident_log  i 
                left join elrolia_billing.shipment_codes s on (i.service_type=s.shipment_code_id)
                left join oms_syvifen.branch o on (origin_id=o.branch_id)
                left join oms_syvifen.branch b on (i.branch_id=b.branch_id)
                left join oms_syvifen.city d on (dest_id=d.city_id)
                left join oms_syvifen.city mr on (misroute_from=mr.city_id)
                left join oms_syvifen.city fr on (forward_to=fr.city_id)
                left join oms_syvifen.city va on (van_origin_id=va.city_id)
                left join oms_syvifen.oms_users u using (user_id) 
                where date(i.incident_date) between @DateFrom and @DateTo and i.incident_type=@IncidentType and i.branch_id=@Hub";
                }
                else if (TransId == 0 && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo) && string.IsNullOrEmpty(IncidentType) && !string.IsNullOrEmpty(Zone) && string.IsNullOrEmpty(City) && string.IsNullOrEmpty(Hub))
                {
                    // Dates and zone without a type, using the same zone test on the joined branch
                    // row.
                    query = @"SELECT b.region,b.zone,b.branch_name, incident_type, item_type, item_number, cn_number, incident_date, book_date, img_id, service_type,shipment_type, pcs, weight, origin_id,o.branch_name as Origin,
                dest_id,d.city_name as Destination, i.branch_id, approved_by,approval_req_from, extra_expense, delivery_address, delivery_location, latitude, longitude,
                mr.city_name as Misroute_From, fr.city_name as Forward_to, remarks, action_taken,
                damage_nature, damage_details, damage_pcs,  product, ref_number, trans_id, van_no, va.city_name as Van_origin, val_weight, shipper_name,
                shipper_phone, shipper_address, consignee_name, consignee_phone, consignee_address, cn_physical_cond, Shipping_Remarks, user_id,user_name, i.activity 
                FROM oms_syvifen.incident_log  i 
                left join elrolia_billing.shipment_codes s on (i.service_type=s.shipment_code_id)
                left join oms_syvifen.branch o on (origin_id=o.branch_id)
                left join oms_syvifen.branch b on (i.branch_id=b.branch_id)
                left join oms_syvifen.city d on (dest_id=d.city_id)
                left join oms_syvifen.city mr on (misroute_from=mr.city_id)
                left join oms_syvifen.city fr on (forward_to=fr.city_id)
                left join oms_syvifen.city va on (van_origin_id=va.city_id)
                left join oms_syvifen.oms_users u using (user_id) 
                where date(i.incident_date) between @DateFrom and @DateTo and b.zone=@zone ";
                }
                else if (TransId == 0 && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo) && string.IsNullOrEmpty(IncidentType) && !string.IsNullOrEmpty(Zone) && !string.IsNullOrEmpty(City) && string.IsNullOrEmpty(Hub))
                {
                    // Dates, zone and city without a type; filters on billing_branch_id only.
                    query = @"SELECT b.region,b.zone,b.branch_name, incident_type, item_type, item_number, cn_number, incident_date, book_date, img_id, service_type,shipment_type, pcs, weight, origin_id,o.branch_name as Origin,
                dest_id,d.city_name as Destination, i.branch_id, approved_by,approval_req_from, extra_expense, delivery_address, delivery_location, latitude, longitude,
                mr.city_name as Misroute_From, fr.city_name as Forward_to, remarks, action_taken,
                damage_nature, damage_details, damage_pcs,  product, ref_number, trans_id, van_no, va.city_name as Van_origin, val_weight, shipper_name,
                shipper_phone, shipper_address, consignee_name, consignee_phone, consignee_address, cn_physical_cond, Shipping_Remarks, user_id,user_name, i.activity 
                FROM oms_syvifen.incident_log  i 
                left join elrolia_billing.shipment_codes s on (i.service_type=s.shipment_code_id)
                left join oms_syvifen.branch o on (origin_id=o.branch_id)
                left join oms_syvifen.branch b on (i.branch_id=b.branch_id)
                left join oms_syvifen.city d on (dest_id=d.city_id)
                left join oms_syvifen.city mr on (misroute_from=mr.city_id)
                left join oms_syvifen.city fr on (forward_to=fr.city_id)
                left join oms_syvifen.city va on (van_origin_id=va.city_id)
                left join oms_syvifen.oms_users u using (user_id) 
                where date(i.incident_date) between @DateFrom and @DateTo  and b.billing_branch_id =@city";
                }
                else if(TransId == 0 && !string.IsNullOrEmpty(DateFrom) && !string.IsNullOrEmpty(DateTo) && string.IsNullOrEmpty(IncidentType) && !string.IsNullOrEmpty(Zone) && !string.IsNullOrEmpty(City) && !string.IsNullOrEmpty(Hub))
                {
                    // Dates, zone, city and hub without a type. This tests b.branch_id, which the
                    // join sets equal to i.branch_id for each matched row, so incidents whose
                    // branch has no branch record drop out here.
                    query = @"SELECT b.region,b.zone,b.branch_name, incident_type, item_type, item_number, cn_number, incident_date, book_date, img_id, service_type,shipment_type, pcs, weight, origin_id,o.branch_name as Origin,
                dest_id,d.city_name as Destination, i.branch_id, approved_by,approval_req_from, extra_expense, delivery_address, delivery_location, latitude, longitude,
                mr.city_name as Misroute_From, fr.city_name as Forward_to, remarks, action_taken,
                damage_nature, damage_details, damage_pcs,  product, ref_number, trans_id, van_no, va.city_name as Van_origin, val_weight, shipper_name,
                shipper_phone, shipper_address, consignee_name, consignee_phone, consignee_address, cn_physical_cond, Shipping_Remarks, user_id,user_name, i.activity 
                FROM oms_syvifen.incident_log  i 
                left join elrolia_billing.shipment_codes s on (i.service_type=s.shipment_code_id)
                left join oms_syvifen.branch o on (origin_id=o.branch_id)
                left join oms_syvifen.branch b on (i.branch_id=b.branch_id)
                left join oms_syvifen.city d on (dest_id=d.city_id)
                left join oms_syvifen.city mr on (misroute_from=mr.city_id)
                left join oms_syvifen.city fr on (forward_to=fr.city_id)
                left join oms_syvifen.city va on (van_origin_id=va.city_id)
                left join oms_syvifen.oms_users u using (user_id) 
                where date(i.incident_date) between @DateFrom and @DateTo and b.branch_id=@Hub";
                }

                    // The same parameter object serves every branch; TransId is passed under the
                    // name transid that the first query refers to.
                    var rs = await _conOnline.QueryAsync<IncidentModel>(query,new { transid = TransId, IncidentType=IncidentType, DateFrom=DateFrom, DateTo=DateTo, Zone=Zone, City=City, Hub=Hub });                
                
                await _conOnline.CloseAsync();
                MySqlConnection.ClearPool(_conOnline);

                return rs.ToList();

            }catch(MySqlException ex)
            {
                // Any failure from opening, querying or closing ends in one of these two handlers,
                // which close and return null; callers see null, never an exception.
                _conOnline.CloseAsync().Wait();
                return null; 

            }
            catch(Exception ex)
            {
                _conOnline.CloseAsync().Wait();
               return null;
            }
        }
    }
}

/*
 * Saves an incident image row and links it to the incident log by CN number, over one local MySQL
 * connection that is opened and closed on each call.
 */
using ELROLIA_IRepositories.Global;
using ELROLIA_IRepositories.Oms;
using MySql.Data.MySqlClient;
using System;
using System.Threading.Tasks;
using Dapper;
using ELROLIA_Models.Oms;
using TalroFen;

namespace MelbeFen.Oms
{
    public class ImageRepository : IImageRepository
    {
        private MySqlConnection _con;
        public ImageRepository()
        {
            _con = new MySqlConnection(GConst.conStringLocal);
        }

        public async Task<int> AddIncidentLogImage(ImageModel model)
        {
            string query = string.Empty;
            // The open happens before the try, so a failed open reaches the caller without the
            // close below.
            await _con.OpenAsync();
            try
            {
                query = @"INSERT INTO oms_leopards.incident_log_images
                     (CN_Number, File_Name, File_Path, ImgByte, Photo, User_id, Branch_Id)
                     VALUES
                     (@CN_Number,@File_Name, @File_Path, @ImgByte, @Photo,@User_id, @Branch_Id);
                     SELECT LAST_INSERT_ID()";
                // The insert and SELECT LAST_INSERT_ID() run in one command on this connection, so
                // the scalar is the id of the row just inserted.
                var insertedId = await _con.ExecuteScalarAsync(query, new
                {
                    model.CN_Number,
                    model.File_Name,
                    model.File_Path,
                    model.ImgByte,
                    model.Photo,
                    model.User_Id,
                    model.Branch_Id
                });
                int imgId = Convert.ToInt32(insertedId);
                // With a positive id, every incident_log row with that cn_number gets it as
                // img_id: for id 42, those rows get 42 and the method returns 42.
                if (imgId > 0)
                {
                    query = "Update oms_leopards.incident_log Set img_id = " + imgId + " where cn_number = @CN_Number;";
                    await _con.ExecuteScalarAsync(query, new
                    {
                        model.CN_Number,
                        model.File_Name,
                        model.File_Path,
                        model.ImgByte,
                        model.Photo,
                        model.User_Id,
                        model.Branch_Id
                    });
                }
                await _con.CloseAsync();
                // Clears the pool so the next call opens a new physical connection.
                MySqlConnection.ClearPool(_con);
                return imgId;
            }
            catch (Exception ex)
            {
                await _con.CloseAsync();
                throw ex;
            }
        }
    }
}

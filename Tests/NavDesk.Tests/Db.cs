using System.Configuration;
using Dapper;
using MySql.Data.MySqlClient;
using TalroFen;

// The tests share one database, and Mono can crash when many threads load assemblies at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace NavDesk.Tests
{
    /// <summary>
    /// Points the program's connection strings at the test database as Program does, from the
    /// program's own App.config, and runs the SQL that sets up what a test needs.
    /// </summary>
    public static class Db
    {
        static Db()
        {
            GConst.conStringLocal = ConfigurationManager.ConnectionStrings["LeopardConnectionString"].ConnectionString;
            GConst.conStringOnline = ConfigurationManager.ConnectionStrings["LeopardOnlineConnectionString"].ConnectionString;
        }

        public static int Exec(string sql, object param = null)
        {
            using (var con = new MySqlConnection(GConst.conStringLocal))
            {
                return con.Execute(sql, param);
            }
        }

        public static T Scalar<T>(string sql, object param = null)
        {
            using (var con = new MySqlConnection(GConst.conStringLocal))
            {
                return con.ExecuteScalar<T>(sql, param);
            }
        }
    }
}

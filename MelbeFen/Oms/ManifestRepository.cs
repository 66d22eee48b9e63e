/*
 * Holds one MySQL connection built from conStringLocal and implements IManifestRepository without
 * defining any query methods.
 */
using ELROLIA_IRepositories.Oms;
using MySql.Data.MySqlClient;
using static TalroFen.GConst;

namespace MelbeFen.Oms
{
    public class ManifestRepository : IManifestRepository
    {
        private MySqlConnection _con = null;

        public ManifestRepository()
        {
            _con = new MySqlConnection(conStringLocal);
        }
    }
}

/*
 * Thin business layer over one CityRepository created in the constructor; both methods return that
 * repository's lists unchanged.
 */
using ELROLIA_IBusinessLogics.Global;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MelbeFen.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuataTor.Global
{
    public class CityLogic : ICityLogic
    {
        ICityRepository repo;
        public CityLogic()
        {
            repo = new CityRepository();
        }

        public async Task<List<CityModel>> GetAllCities()
        {
            return await repo.GetAllCities();
        }
        /// <summary>
        /// Departments are read through the city repository, not a separate one.
        /// </summary>
        public async Task<List<DepartmentModel>> GetAllDepartments()
        {
            return await repo.GetAllDepartments();
        }
    }
}

/*
 * Declares two parameterless business-layer reads, one returning CityModel items and one returning
 * DepartmentModel items.
 */
using ELROLIA_Models.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IBusinessLogics.Global
{
    public interface ICityLogic
    {
        Task<List<CityModel>> GetAllCities();
        Task<List<DepartmentModel>> GetAllDepartments();
    }
}

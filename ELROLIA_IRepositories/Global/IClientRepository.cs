/*
 * Declares client reads, either unfiltered or by city; City_Id is a signed int here, while
 * CityModel.City_Id is unsigned.
 */
using ELROLIA_Models.Global;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Global
{
    public interface IClientRepository
    {
        Task<List<ClientModel>> GetAllClients();
        Task<List<ClientModel>> GetClientsByCity(int City_Id);
    }
}

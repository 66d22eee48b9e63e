/*
 * Thin business layer over the client repository: the constructor creates its own
 * ClientRepository, and GetAllClients returns that repository's list unchanged.
 */
using ELROLIA_IBusinessLogics.Global;
using ELROLIA_IRepositories.Global;
using ELROLIA_Models.Global;
using MelbeFen.Global;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuataTor.Global
{
    public class ClientLogic : IClientLogic
    {
        IClientRepository repo;
        public ClientLogic()
        {
            repo = new ClientRepository();
        }

        public async Task<List<ClientModel>> GetAllClients()
        {
            return await repo.GetAllClients();
        }
    }
}

/*
 * Declares an interface with no members, so implementing it requires no methods.
 */
using System;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.Oms
{
    public interface IManifestRepository
    {

    }
}

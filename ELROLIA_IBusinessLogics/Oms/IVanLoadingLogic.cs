namespace ELROLIA_IBusinessLogics.Oms
{
    public interface IVanLoadingLogic
    {
    }
}

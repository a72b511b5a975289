/*
 * Contract with two calls, Commit and Rollback, over entity service work.
 */
namespace Contracts.ServiceContracts
{
    public interface IEntityServiceOrchestrator
    {
        void Commit();
        void Rollback();
    }
}

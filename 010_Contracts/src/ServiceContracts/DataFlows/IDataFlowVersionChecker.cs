/*
 * Exposes a nullable minimum server version that a data flow requires.
 */
namespace Contracts.ServiceContracts.DataFlows
{
    public interface IDataFlowVersionChecker
    {
        int? MinRequiredServerVersion { get; }
    }
}

/*
 * Contract that writes one data flow log item and clears logs according to an auto-clear duration.
 */
using Contracts.Data.DataFlows;

namespace Contracts.ServiceContracts.DataFlows
{
    public interface IDataFlowLogEntityService
    {
        void WriteLog(DataFlowLogItem data_flow_log_item);
        void ClearLogsByAutoClearDuration();
    }
}

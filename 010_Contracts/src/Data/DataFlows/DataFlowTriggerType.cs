/*
 * A data flow runs either on a schedule (0) or manually (1).
 */
using System.Web;

namespace Contracts.Data.DataFlows
{
    public enum DataFlowTriggerType
    {
        Scheduled,
        Manual
    }
}

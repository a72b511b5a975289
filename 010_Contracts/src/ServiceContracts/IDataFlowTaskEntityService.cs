/*
 * Contract with one call that returns data flow tasks as a list.
 */
using System.Collections.Generic;
using Contracts.Data.DataFlows;

namespace Contracts.ServiceContracts
{
    public interface IDataFlowTaskEntityService
    {
        IList<DataFlowTask> GetAllDataFlowTasks();
    }
}

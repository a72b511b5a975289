/*
 * Contract for a data flow step that consumes a set of files with settings, a logger and a
 * cancellation token, and reports its result as a bool.
 */
using System.Collections.Generic;
using System.Threading;
using Contracts.Data;
using Contracts.Data.DataFlows;

namespace Contracts.ServiceContracts.DataFlows
{
    public interface IDataFlowEgress : IDataFlow
    {
        bool Execute(IEnumerable<DataFlowFileModel> files, ILogger logger, CancellationToken cancellation_token, DataFlowSettingsModel parameters);
    }
}

/*
 * Contract for a data flow step that takes no input files and yields files from settings, using a
 * logger and a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using Contracts.Data;
using Contracts.Data.DataFlows;

namespace Contracts.ServiceContracts.DataFlows
{
    public interface IDataFlowIngress : IDataFlow
    {
        IEnumerable<DataFlowFileModel> Execute(ILogger logger, CancellationToken cancellation_token, DataFlowSettingsModel parameters);
    }
}

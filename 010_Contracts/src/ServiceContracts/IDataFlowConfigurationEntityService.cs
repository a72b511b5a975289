/*
 * Contract for stored data flow configurations. It lists them and fetches one by ID. It records
 * run start and end times, adds transfer history and reports a System.Data.ConnectionState.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Contracts.Data;
using Contracts.Data.DataFlows;

namespace Contracts.ServiceContracts
{
    public interface IDataFlowConfigurationEntityService
    {
        IList<DataFlowConfigurationItem> GetAllDataFlowConfigurations();
        DataFlowConfigurationItem GetConfiguration(EntityID id);
        void UpdateConfigurationLastRuntime(EntityID config_id, DateTime last_run_start_time, DateTime last_run_end_time);
        /// <summary>
        /// Resolves an external path string against named inputs whose values are typed object.
        /// </summary>
        string GetResolvedExternalPath(string external_path, Dictionary<string, object> inputs);
        void AddTransferHistory(List<DataFlowTransferHistoryInfo> transfer_history);
        ConnectionState ConnectionState();
    }
}

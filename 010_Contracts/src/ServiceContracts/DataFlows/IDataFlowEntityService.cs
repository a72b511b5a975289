using Contracts.Data;
using Contracts.Data.DataFlows;
using System;
using System.Collections.Generic;

namespace Contracts.ServiceContracts.DataFlows
{
    /// <summary>
    /// Dataflow service class to do all the operations that require operations. 
    /// </summary>
    public interface IDataFlowEntityService : IDisposable
    {
        /// <summary>
        /// Gets the <see cref="DataFlowConfigurationEntity"/> for the given entity id. 
        /// </summary>
        /// <param name="data_flow_configuration_id">The entity id for the instance</param>
        /// <returns>The Data flow Configuration Entity</returns>
        DataFlowConfigurationEntity GetDataFlowConfigurationEntity(EntityID data_flow_configuration_id);

        /// <summary>
        /// Gets the <see cref="DataFlowTokenData"/> for the given entity id. 
        /// </summary>
        /// <param name="data_flow_token_id">The entity id for the instance</param>
        /// <returns>The Data flow Token Data</returns>
        DataFlowTokenData GetDataFlowToken(EntityID data_flow_token_id);

        /// <summary>
        /// This returns the task that owns the configurations and tokens, which lets callers go
        /// from a task id to its task data.
        /// </summary>
        DataFlowTask GetDataFlowTask(EntityID data_flow_task_id);

        /// <summary>
        /// Secure and save token for <see cref="DataFlowConfigurationEntity"/>. 
        /// </summary>
        /// <param name="token">The token to secure and save</param>
        /// <returns>The saved token data entity</returns>
        DataFlowTokenData SetDataFlowToken(DataFlowTokenData token);

        /// <summary>
        /// Save dataflow configuration entity
        /// </summary>
        /// <param name="configuration_entity">The dataflow configuration entity to save</param>
        /// <returns>The saved entity with updated entity ids, etc. </returns>
        DataFlowConfigurationEntity SetDataFlowConfigurationEntity(DataFlowConfigurationEntity configuration_entity);

        /// <summary>
        /// Get all list of data flow configuration entities for the current task. 
        /// </summary>
        /// <returns>Data flow configuration entity lists</returns>
        List<DataFlowConfigurationEntity> GetDataFlowConfigurationEntities();

        /// <summary>
        /// Set (Insert/Update/Delete) list of data flow configuration entities for the current task. 
        /// </summary>
        /// <param name="configuration_entities">The list of Dataflow configurations to save</param>
        /// <returns>THe saved list of data flow entities</returns>
        List<DataFlowConfigurationEntity> SetDataFlowConfigurationEntities(List<DataFlowConfigurationEntity> configuration_entities);

        /// <summary>
        /// This returns every stored token for the task, one for each scope, and can be empty when
        /// no login has saved a token yet.
        /// </summary>
        IEnumerable<DataFlowTokenData> GetDataFlowTokensByTaskId(EntityID task_id);
        /// <summary>
        /// A task keeps at most the one token for a given scope that this lookup is meant to find,
        /// so one item is returned rather than a list; the scope has to match the string the token
        /// was saved under.
        /// </summary>
        DataFlowTokenData GetDataFlowTokensByTaskIdAndScope(EntityID task_id,string scope);

        /// <summary>
        /// Gets the specific dataflow instance for the dataflow configuration item with the given entity id. 
        /// </summary>
        /// <param name="data_flow_configuration_instance_id">The configuration entity id</param>
        /// <returns>The dataflow configuration instance. </returns>
        DataFlowConfigurationItem GetDataFlowConfigurationInstance(EntityID data_flow_configuration_instance_id);
    }
}

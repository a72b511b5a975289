using Contracts.Data;
using Contracts.Data.DataFlows;
using System.Collections.Generic;

namespace Contracts.ServiceContracts.DataFlows
{
    /// <summary>
    /// Service to maintain token data generated for dataflows
    /// </summary>
    public interface IDataFlowTokenManagementService
    {
        /// <summary>
        /// Retrieves an existing token if it is stored for the task or generates a new one
        /// </summary>
        /// <param name="data_flow_instance">The instance of dataflow for which the token is being retrieved</param>
        /// <param name="data_flow">dataflow setting object</param>
        /// <param name="external_path">path to file to be imported</param>
        /// <param name="token_required">output flag to indicate whether token was required or not</param>
        /// <returns>the generated or retrieved token</returns>
        /// <exception cref="System.Runtime.Serialization.SerializationException">
        /// If there was an exception when encoding or decoding tokens
        /// </exception>
        string RetrieveOrGenerateToken(IDataFlow data_flow_instance, DataFlowSettings data_flow, string external_path, out bool token_required);

        /// <summary>
        /// Retrieves the token for the task and scope present in <paramref name="data_flow_configuration_id"/>
        /// </summary>
        /// <param name="data_flow_configuration_id">EntityId corresponding to DataFlowConfigurationEntity </param>
        /// <returns>token data</returns>
        DataFlowTokenData RetrieveToken(EntityID data_flow_configuration_id);

        /// <summary>
        /// Encrypts the token data and saves it to the database
        /// </summary>
        /// <param name="data_flow_token">the data flow token to save</param>
        /// <param name="should_commit">Flag to indicate whether commit should be performed or whether there's an ongoing transaction</param>
        /// <returns>entity id corresponding to token record</returns>
        EntityID EncryptAndSaveToken(DataFlowTokenData data_flow_token, bool should_commit);

        /// <summary>
        /// Retrieves all tokens corresponding to a task
        /// </summary>
        /// <param name="data_flow_task_id">task id</param>
        IEnumerable<DataFlowTokenData> RetrieveTokensForTask(EntityID data_flow_task_id);

        /// <summary>
        /// Get the token scope for the given dataflow instance, task and external path. 
        /// </summary>
        /// <param name="data_flow_instance">The dataflow that is being used for this task</param>
        /// <param name="data_flow_task_id">The data flow task id</param>
        /// <param name="resolved_external_path">The resolved path to be saved in the scope</param>
        /// <returns>The resolved scope for the give set of parameters.</returns>
        string GetTokenScope(IDataFlow data_flow_instance, EntityID data_flow_task_id, string resolved_external_path);

        /// <summary>
        /// Link the newly inserted configuration items to the token id generated if the token data was saved. 
        /// </summary>
        void SetTokenIdsWhenInsertUpdateConfigurations(List<DataFlowConfigurationItem> configurations, EntityID task_id);

        /// <summary>
        /// Extract the token from the redirect url and save it.
        /// </summary>
        /// <param name="data_flow_configuration_id">The data flow configuration item id that requires this Token Management action</param>
        /// <param name="redirect_url">Redirect Url with the Token embedded or simply just the token operation response.</param>
        /// <returns>true if token processed,false otherwise.</returns>
        bool ExtractAndProcessToken(EntityID data_flow_configuration_id, System.Uri redirect_url);
    }
}

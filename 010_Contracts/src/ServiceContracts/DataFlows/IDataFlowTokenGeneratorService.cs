using System.Collections.Generic;
using Contracts.Data;
using Contracts.Data.DataFlows;

namespace Contracts.ServiceContracts.DataFlows
{
    /// <summary>
    /// Service for generating and re-generating tokens. 
    /// </summary>
    public interface IDataFlowTokenGeneratorService : IInterAppDomainClass
    {
        /// <summary>
        /// Generate token for sub tasks. 
        /// </summary>
        /// <param name="existing_token">The existing token, which could just be null as well</param>
        /// <param name="external_path">The resolved external path to save</param>
        /// <param name="custom_settings">The custom settings</param>
        /// <returns>The token data for the generated token.</returns>
        DataFlowToken GenerateToken(DataFlowToken existing_token, string external_path, List<DataFlowCustomField> custom_settings);

        /// <summary>
        /// Gets the token scope for the requested task.
        /// </summary>
        /// <param name="external_path">The resolved external path for the task. This must not contain any wild cards.</param>
        /// <param name="custom_settings">The custom settings being used by the dataflow settings for the task.</param>
        /// <returns>The scope that would be used as the token scope for the given external path.</returns>
        string GetTokenScope(string external_path, List<DataFlowCustomField> custom_settings);
    }
}

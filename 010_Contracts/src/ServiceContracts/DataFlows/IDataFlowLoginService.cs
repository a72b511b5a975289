using Contracts.Data;
using Contracts.Data.DataFlows;
using Contracts.Responses;
using System;

namespace Contracts.ServiceContracts.DataFlows
{
    /// <summary>
    /// Service for handling the Dataflows login flows.  
    /// </summary>
    public interface IDataFlowLoginService : IDisposable
    {
        /// <summary>
        /// Get the data flow login details. The status is forwarded under the <see cref="DataFlowLoginData.LoginStatus"/> and the URL 
        /// to login is forwarded under the <see cref="DataFlowLoginData.LoginUrl"/>
        /// </summary>
        /// <param name="data_flow_configuration_id">The data flow configuration item entity id</param>
        /// <returns>The Login status in the Data flow login data.</returns>
        DataOperationResponse<DataFlowLoginData> GetDataFlowLoginDetails(EntityID data_flow_configuration_id);

        /// <summary>
        /// Process the data flow login redirect Url
        /// </summary>
        /// <param name="data_flow_configuration_id">The data flow configuration item entity id</param>
        /// <param name="redirect_url">The redirect url to process which should contain the token parsable by the system for this dataflow. </param>
        DataOperationResponse<bool> ProcessDataFlowLoginRedirect(EntityID data_flow_configuration_id, Uri redirect_url);
    }
}

using System;
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Data.DataFlows;

namespace Contracts.ServiceContracts.DataFlows
{
    /// <summary>
    /// Service interface that needs to be implemented by dataflows that require user login.
    /// </summary>
    public interface IDataFlowUserLoginFlow : IInterAppDomainClass
    {
        /// <summary>
        /// Get all the data required for this specific login flow. 
        /// <para>Login simply referrers to the token management and composing for the target that requires this dataflow. </para>
        /// </summary>
        /// <param name="existing_token_data">The existing token data the user might have. This token data might have been deleted / expired and the user has to simply go through the process again. A null value means the token data is need, would only be sent for the first time.</param>
        /// <param name="external_path">The external path the target that the dataflow for which the user wants to work on.</param>
        /// <param name="custom_settings">The custom settings that the user had saved for the given dataflow configuration. </param>
        /// <returns>All the details pertaining to the login that includes, where to show the url for the login and what the resulting data should be.</returns>
        DataFlowLoginData GetLoginDetails(DataFlowToken existing_token_data, string external_path, List<DataFlowCustomField> custom_settings);

        /// <summary>
        /// Extract the Token for this Dataflow from the redirect url for this particular data flow. 
        /// </summary>
        /// <param name="external_path">The external path the dataflow s being used for. This would be the same parameter you receive as extracted from <see cref="GetLoginDetails(DataFlowToken, string, List{DataFlowCustomField})"/> method. </param>
        /// <param name="redirect_url"> the redirect url where the token for this dataflow should be embedded and could be extracted from.</param>
        /// <param name="custom_settings">Custom settings this dataflow might have saved onto the backend</param>
        /// <returns>The data flow token</returns>
        DataFlowToken ExtractTokens(string external_path, Uri redirect_url, List<DataFlowCustomField> custom_settings);

        /// <summary>
        /// Checks the dataflow to see if it can extract the token for the data flow from the redirect url.
        /// </summary>
        /// <param name="redirect_url">The redirect url to check for the token extraction</param>
        /// <returns>Returns true if it can extract the token, false otherwise.</returns>
        bool CanExtractToken(Uri redirect_url);
    }
}

namespace Contracts.Data.DataFlows
{
    /// <summary>
    /// Data returned from controllers when login required. 
    /// <para>The caller needs to check if the login is required. If login is required then the <see cref="LoginUrl"/> should be rendered in a web browser and let user login. </para>
    /// <para>After user has completed the login, the web app server will now 
    /// store the login state in system and sent the token to the server under the scope defined by <see cref="TokenScope"/> by 
    /// invoking the <see cref="Contracts.ServiceContracts.DataFlows.IDataFlowLoginService.ProcessDataFlowLoginRedirect(EntityID, System.Uri)"/>
    /// method</para>
    /// </summary>
    [System.Serializable]
    public class DataFlowLoginData
    {
        /// <summary>
        /// The token scope to use for all calls / stored token scope for Login flows. 
        /// </summary>
        public string TokenScope { get; set; }

        /// <summary>
        /// The login URL for the login flow. 
        /// <para>This url is returned when the return data's <see cref="DataFlowLoginStatus"/> is <see cref="DataFlowLoginStatus.LoginRequired"/>, and not returned when <see cref="DataFlowLoginStatus"/> is <see cref="DataFlowLoginStatus.LoginNotRequired"/>. </para>
        /// </summary>
        public string LoginUrl { get; set; }

        /// <summary>
        /// The login status.
        /// <para>Should be <see cref="DataFlowLoginStatus.LoginRequired"/> if the <see cref="LoginUrl"/> is not null and the <see cref="DataFlowLoginStatus"/> is <see cref="DataFlowLoginStatus.LoginNotRequired"/> if the <see cref="LoginUrl"/> has no value.</para>
        /// </summary>
        public DataFlowLoginStatus LoginStatus { get; set; }

    }
}

namespace Contracts.Data.DataFlows
{
    /// <summary>
    /// Enum to determine the data flow login status
    /// </summary>
    public enum DataFlowLoginStatus
    {
        /// <summary>
        /// Login not required for the current dataflow task and dataflow type.
        /// </summary>
        LoginNotRequired,

        /// <summary>
        /// Login required to perform operations on target of the dataflow. 
        /// </summary>
        LoginRequired,
        /// <summary>
        /// Already logged into the Dataflow target. 
        /// </summary>
        AlreadyLoggedIn
    }
}

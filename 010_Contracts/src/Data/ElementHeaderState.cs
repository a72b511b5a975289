namespace Contracts.Data
{
    /// <summary>
    /// state of XMLI attribute header
    /// </summary>
    public enum ElementHeaderState
    {
        /// <summary>
        /// xml element address header was not inspected
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// found xml element address header
        /// </summary>
        Found = 1,
        /// <summary>
        /// xml element address header does not exist
        /// </summary>
        NotFound = 2
    }
}

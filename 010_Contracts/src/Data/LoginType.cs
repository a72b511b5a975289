namespace Contracts.Data
{
    /// <summary>
    /// Authentication type options.
    /// </summary>
    public enum LoginType
    {
        /// <summary>
        /// Windows, Custom or SSO sign-in.
        /// </summary>
        Windows,

        Custom,

        SSO,
    }
}

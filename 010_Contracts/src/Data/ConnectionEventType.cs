using System.Reflection;

namespace Contracts.Data
{
    /// <summary>
    /// Possible values for authentication events logging
    /// </summary>
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public enum ConnectionEventType
    {
        /// <summary>
        /// a logout event
        /// </summary>
        Disconnect = 0,
        /// <summary>
        /// a login event
        /// </summary>
        Connect = 1,
        /// <summary>
        /// an authentication denial event
        /// </summary>
        Denial = 2
    }
}

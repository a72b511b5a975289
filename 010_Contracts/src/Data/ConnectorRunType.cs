using System.Reflection;

namespace Contracts.Data
{
    /// <summary>
    /// the type of connector run
    /// </summary>
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public enum ConnectorRunType
    {
        /// <summary>
        /// full publish
        /// </summary>
        Full = 0,
        /// <summary>
        /// distributed scheduled run
        /// </summary>
        AutoScheduled = 1,
        /// <summary>
        /// manual publish
        /// </summary>
        Manual = 2,
        /// <summary>
        /// used to preload connector from the attribute perspective
        /// </summary>
        PreLoadAttributes = 3,
        /// <summary>
        /// connection test
        /// </summary>
        ConnectionTest = 4,
        TEST = Manual
    }
}

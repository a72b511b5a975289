using System.Reflection;

namespace Contracts.Data
{
    /// <summary>
    /// Describes the compression level for transfer. Compression requires more CPU time, so it is not used in many cases where
    /// the network speeds are assumed to be high enough (like within the same LAN).
    /// </summary>
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public enum CompressionLevel
    {
        /// <summary>
        /// No compression is used
        /// </summary>
        None,
        /// <summary>
        /// GZIP fastest compression level
        /// </summary>
        Fastest,
        /// <summary>
        /// GZIP fast compression level
        /// </summary>
        Fast,
        /// <summary>
        /// GZIP normal
        /// </summary>
        Normal,
        /// <summary>
        /// GZIP high
        /// </summary>
        High,
        /// <summary>
        /// GZIP maximum compression
        /// </summary>
        Maximum
    }
}

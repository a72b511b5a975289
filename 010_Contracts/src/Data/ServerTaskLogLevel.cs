using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ServerTaskLogLevel
    {
        /// <summary>
        /// Order differs from LogLevel.
        /// </summary>
        General,
        Warning,
        Error,
        Debug
    }
}

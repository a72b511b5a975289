/*
 * Log severities; DEBUG and TESTING are aliases of Debug, value 1.
 */
using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true)]
    public enum LogLevel { General, Debug, Error, Warning, DEBUG = Debug, TESTING = Debug };
}

/*
 * Disposable logging contract: messages with a level, and exceptions with or without a message.
 */
using System;
using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true)]
    public interface ILogger : IDisposable
    {
        void LogMessage(string message, LogLevel level);
        void LogException(string message, Exception ex);
        void LogException(Exception exception);
    }
}

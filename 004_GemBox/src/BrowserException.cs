/*
 * Exception type carrying a message, plus a case-insensitive check for whether a message mentions
 * "password"; null never matches.
 */
using System;

internal sealed class BrowserException : System.Exception
{
    public BrowserException(string message) : base(message)
    {
    }
    public static bool MessageContains(string? message)
    {
        return message != null && (message.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0);
    }
}

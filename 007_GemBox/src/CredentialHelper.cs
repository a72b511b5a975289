/*
 * Builds credentials by wrapping the user name and password in pooled strings and Base64-encoding
 * the UTF-8 bytes. It sends a pooled reply to an IMAP session only when the session's next step is
 * a continuation request.
 */
using System;
using System.Text;

internal static class CredentialHelper
{
    internal static string BuildBasicCredentials(string userName, string password)
    {
        Encoding encoding = Encoding.UTF8;
        string text = string.Concat(
            StringPool.GetString(-1530322994),
            userName,
            StringPool.GetString(-1530323006),
            password,
            StringPool.GetString(-1530322962));
        return Convert.ToBase64String(encoding.GetBytes(text));
    }

    internal static void SendAuthenticateIfNeeded(string userName, string password, IImapSession session)
    {
        if (session.ReadStep().IsContinuation())
        {
            session.SendText(StringPool.GetString(-1530322969));
            session.ReadContinuation();
        }
    }
}

/// <summary>
/// Waits for the server's continuation, then hands send the SASL PLAIN message: NUL, user name,
/// NUL, password, with an empty authorization identity.
/// </summary>
internal sealed class PlainAuthSender
{
    public static void SendPlainAuth(string userName, string password, IImapSession session, System.Action<string> send)
    {
        session.ReadContinuation();
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append('\0');
        builder.Append(userName);
        builder.Append('\0');
        builder.Append(password);
        send(builder.ToString());
    }
}

using System;

/// <summary>
/// SASL steps shared by the authentication mechanisms.
/// </summary>
internal static class SaslHelper
{
	/// <summary>
	/// Reads the server's continuation and decodes it from base64, giving the challenge bytes.
	/// </summary>
	internal static byte[] ReadBase64Response(IImapSession session)
	{
		return Convert.FromBase64String(session.ReadContinuation());
	}
}

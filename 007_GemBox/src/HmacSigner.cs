/*
 * Answers an IMAP authentication challenge: it reads the base64 challenge from the session,
 * computes HMAC-MD5 over it keyed by the password, and sends the user name, a pooled separator and
 * the hex digest.
 */
using GemBox.Email.Mime;
using System;
using System.Security.Cryptography;
using System.Text;

internal sealed class HmacSigner
{
	internal static void ComputeHmacMd5(string userName, string password, IImapSession session, Action<string> sendResponse)
	{
		byte[] data = SaslHelper.ReadBase64Response(session);
		byte[] key = Encoding.UTF8.GetBytes(password);
		if (key.Length > 64)
		{
			key = HashAlgorithms2.ComputeMd5Hash(key);
		}

		// A 10-byte password becomes a 64-byte key: its 10 bytes followed by 54 zero bytes.
		byte[] paddedKey = new byte[64];
		Buffer.BlockCopy(key, 0, paddedKey, 0, key.Length);
		HMACMD5 hmac = new HMACMD5(paddedKey);
		try
		{
			data = hmac.ComputeHash(data);
		}
		finally
		{
			hmac.Dispose();
		}

		sendResponse(userName + StringPool.GetString(-1530272190) + MimeTokens.ToHex(data, 0, data.Length, false));
	}
}

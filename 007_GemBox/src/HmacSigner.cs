using GemBox.Email.Mime;
using System;
using System.Security.Cryptography;
using System.Text;

internal sealed class HmacSigner
{
	/// <summary>
	/// Answers a CRAM-MD5 style challenge: the decoded challenge is signed with HMAC-MD5 keyed by
	/// the password, and the reply is the user name, a pooled separator and the lowercase hex
	/// digest.
	/// </summary>
	internal static void ComputeHmacMd5(string userName, string password, IImapSession session, Action<string> sendResponse)
	{
		byte[] array = SaslHelper.ReadBase64Response(session);
		byte[] array2 = Encoding.UTF8.GetBytes(password);
		// A password longer than 64 bytes is replaced by its MD5 hash, following the HMAC rule for
		// long keys.
		if (array2.Length > 64)
		{
			array2 = HashAlgorithms2.ComputeMd5Hash(array2);
		}

		// The key is zero-padded to the 64-byte MD5 block size.
		byte[] array3 = new byte[64];
		Buffer.BlockCopy(array2, 0, array3, 0, array2.Length);
		HMACMD5 hMACMD = new HMACMD5(array3);
		try
		{
			array = hMACMD.ComputeHash(array);
		}
		finally
		{
			hMACMD.Dispose();
		}

		sendResponse(userName + StringPool.GetString(-1530272190) + MimeTokens.ToHex(array, 0, array.Length, false));
	}
}

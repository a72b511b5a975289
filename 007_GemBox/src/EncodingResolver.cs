/*
 * Looks up an Encoding by name and, when fallback is allowed, retries an unknown name after
 * rewriting it by a few prefix rules, ending in a FormatException if none succeeds.
 */
using System;
using System.Buffers;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Schema;
using GemBox.Email;
using GemBox.Email.Mime;
using GemBox.Email.Security;
using GemBox.Email.Smtp;
using Microsoft.Win32;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Pkcs11Interop.HighLevelAPI.MechanismParams;
using Net.Pkcs11Interop.LowLevelAPI41;

internal static class EncodingResolver
{
	public static Encoding ResolveEncoding(string encodingName, bool fallbackToUnicode)
	{
		Encoding result;
		try
		{
			result = Encoding.GetEncoding(encodingName);
		}
		catch (ArgumentException ex)
		{
			// Without fallback, an unknown name is reported as a FormatException carrying the
			// original ArgumentException's message.
			if (!fallbackToUnicode)
			{
				throw new FormatException(ex.Message);
			}
			// A pool string is stripped before the prefix checks, and the stripped name is also
			// what the final recursive call looks up.
			encodingName = encodingName.Replace(StringPool.GetString(-1530272190), string.Empty);
			int codePage;
			// A name starting with this pool string is read as an integer from its third character
			// on and used as a code page. The sign is dropped, so a parsed -1252 selects code page
			// 1252.
			if (encodingName.StartsWith(StringPool.GetString(-1530324031), StringComparison.OrdinalIgnoreCase) && int.TryParse(encodingName.Substring(2), NumberStyles.Integer, CultureInfo.InvariantCulture, out codePage))
			{
				result = Encoding.GetEncoding(Math.Abs(codePage));
			}
			else if (encodingName.StartsWith(StringPool.GetString(-1530324006), StringComparison.OrdinalIgnoreCase))
			{
				// If the character at index 3 is a hyphen, the name is only lower-cased; otherwise
				// a different pool string replaces its first three characters.
				result = Encoding.GetEncoding((encodingName[3] == '-') ? encodingName.ToLowerInvariant() : (StringPool.GetString(-1530323988) + encodingName.Substring(3)));
			}
			else if (encodingName.StartsWith(StringPool.GetString(-1530323993), StringComparison.OrdinalIgnoreCase))
			{
				result = Encoding.GetEncoding((encodingName[3] == '-') ? encodingName.ToLowerInvariant() : (StringPool.GetString(-1530323975) + encodingName.Substring(3)));
			}
			else
			{
				// Any other name is looked up once more with fallback off, so recursion is one
				// level deep and ends in a result or a FormatException.
				result = EncodingResolver.ResolveEncoding(encodingName, false);
			}
		}
		return result;
	}
}

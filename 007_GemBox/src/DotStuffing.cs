/*
 * Escapes lines in a byte buffer by inserting a byte 62 ('>') before each line whose start, after
 * any run of '>' bytes, matches a prefix from the string pool. Stuff tracks whether it is at a
 * line start and, on each match, replaces the buffer with a longer copy from InsertMarker.
 */
using System.Buffers;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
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

internal static class DotStuffing
{
	static DotStuffing()
	{
		DotStuffing.prefix = StringPool.GetString(-1530315003).ToCharArray();
	}

	/// <summary>
	/// Existing '&gt;' bytes are skipped before comparing, so a line already starting with '&gt;'
	/// and the prefix gains one more '&gt;'. Each byte is compared with the prefix char by numeric
	/// value.
	/// </summary>
	private static bool StartsWithPrefix(byte[] content, int index)
	{
		while (index < content.Length && content[index] == 62)
		{
			index++;
		}
		int matched = 0;
		while (index < content.Length && matched < DotStuffing.prefix.Length && content[index] == DotStuffing.prefix[matched])
		{
			index++;
			matched++;
		}
		return matched == DotStuffing.prefix.Length;
	}

	/// <summary>
	/// Returns a copy one byte longer, with '&gt;' at cursor and every later byte shifted up by
	/// one.
	/// </summary>
	private static byte[] InsertMarker(byte[] content, int cursor)
	{
		byte[] array = new byte[content.Length + 1];
		int offset = 0;
		for (int i = 0; i < content.Length; i++)
		{
			if (i == cursor)
			{
				array[i] = 62;
				array[i + 1] = content[i];
				offset = 1;
			}
			else
			{
				array[i + offset] = content[i];
			}
		}
		return array;
	}

	/// <summary>
	/// Returns the same array when nothing matches and a new, longer one otherwise.
	/// </summary>
	public static byte[] Stuff(byte[] content)
	{
		if (content == null)
		{
			return null;
		}
		// Starts true so the first line is checked, and is true again only right after a line feed
		// (10).
		bool donotEscape = true;
		for (int i = 0; i < content.Length; i++)
		{
			if (donotEscape && DotStuffing.StartsWithPrefix(content, i))
			{
				content = DotStuffing.InsertMarker(content, i);
				// Steps past the inserted '>' so the line-feed test reads the original byte that
				// now follows it.
				i++;
			}
			donotEscape = (content[i] == 10);
		}
		return content;
	}

	private static readonly char[] prefix;
}

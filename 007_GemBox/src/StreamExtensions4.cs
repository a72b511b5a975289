/*
 * Stream helpers that write and read booleans, byte arrays and UTF-8 strings, with each array or
 * string preceded by a one-byte length. Values read back correctly only with the Read method
 * matching each Write, in the same order.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.IO;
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

internal static class StreamExtensions4
{
	private static Encoding TextEncoding
	{
		get
		{
			return Encoding.UTF8;
		}
	}

	public static void WriteBool(this Stream stream, bool value)
	{
		stream.WriteByte((byte)(value ? 1 : 0));
	}

	public static bool ReadBool(this Stream stream)
	{
		int value = stream.ReadByte();
		if (value == -1)
		{
			throw new EndOfStreamException();
		}
		// Any nonzero byte reads as true, not only the 1 that WriteBool writes.
		return value != 0;
	}

	public static void WriteBytes(this Stream stream, byte[] value)
	{
		// Null and empty arrays are both written as a single zero byte; a length above 255 is
		// rejected because it would not fit that byte.
		int length = (value != null) ? value.Length : 0;
		if (length > 255)
		{
			throw new ArgumentOutOfRangeException(StringPool.GetString(-1530336120));
		}
		stream.WriteByte((byte)length);
		if (length > 0)
		{
			stream.Write(value, 0, length);
		}
	}

	public static byte[] ReadBytes(this Stream stream)
	{
		int length = stream.ReadByte();
		if (length < 0)
		{
			throw new EndOfStreamException();
		}
		if (length == 0)
		{
			// A zero length gives an empty array, never null, so a null written by WriteBytes or
			// WriteString is read back as empty.
			return Array.Empty<byte>();
		}
		byte[] array = new byte[length];
		// Stream.Read may return fewer bytes than asked for, so read until the array is full.
		int offset = 0;
		while (offset < array.Length)
		{
			int read = stream.Read(array, offset, array.Length - offset);
			if (read <= 0)
			{
				throw new EndOfStreamException();
			}
			offset += read;
		}
		return array;
	}

	public static void WriteString(this Stream stream, string value)
	{
		// The 255 limit counts UTF-8 bytes, not characters, so 128 two-byte characters make 256
		// bytes and throw.
		StreamExtensions4.WriteBytes(stream, string.IsNullOrEmpty(value) ? null : StreamExtensions4.TextEncoding.GetBytes(value));
	}

	public static string ReadString(this Stream stream)
	{
		byte[] value = stream.ReadBytes();
		if (value != null)
		{
			return StreamExtensions4.TextEncoding.GetString(value);
		}
		return null;
	}
}

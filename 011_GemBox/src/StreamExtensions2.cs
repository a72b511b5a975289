using System;
using System.Drawing;
using System.Numerics;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.IO.Packaging;
using System.Buffers;
using System.Drawing.Text;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GemBox.DrawingML;
using GemBox.Presentation;
using Math = System.Math;
using AttributeTargets = System.AttributeTargets;
using DrawingColor = System.Drawing.Color;
using ListDictionary = System.Collections.Specialized.ListDictionary;
using RectangleF = System.Drawing.RectangleF;

internal static class StreamExtensions2
{
	public static void WriteSlice(this Stream stream, Span<byte> buffer, int offset, int count)
	{
		stream.Write(buffer.Slice(offset, count));
	}
	public static int ReadSlice(this Stream stream, Span<byte> buffer, int offset, int count)
	{
		return stream.Read(buffer.Slice(offset, count));
	}
	/// <summary>
	/// Counts below 1 do nothing. Seekable streams just move the position; other streams are read
	/// and the data discarded.
	/// </summary>
	public static void SkipBytes(this Stream stream, int count)
	{
		if (count < 1)
		{
			return;
		}
		if (stream.CanSeek)
		{
			stream.Seek(count, SeekOrigin.Current);
			return;
		}
		// The rented array may be longer than count, but each read asks for at most the bytes
		// still to skip.
		var buffer = ArrayPool<byte>.Shared.Rent(count);
		try
		{
			while (count > 0)
			{
				int read;
				read = stream.Read(buffer, 0, count);
				if (read == 0)
				{
					// Ends quietly when the stream runs out early, leaving fewer bytes skipped
					// than asked for.
					return;
				}
				count -= read;
			}
		}
		finally
		{
			ArrayPool<byte>.Shared.Return(buffer);
		}
	}
}

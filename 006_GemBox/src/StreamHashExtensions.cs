using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;

internal static class StreamHashExtensions
{
	/// <summary>
	/// Computes SHA-256 from the stream.
	/// </summary>
	public static string ToHexString(this System.IO.Stream stream)
	{
		// The separators are removed from BitConverter's output, giving a plain hex string for the
		// SHA-256 digest.
		return BitConverter.ToString(stream.ComputeSha256()).Replace(ResourceStrings.GetString(-1865220544), string.Empty);
	}

	public static byte[] ComputeSha256(this System.IO.Stream stream)
	{
		// A null stream throws ArgumentNullException.
		if (stream == null)
			throw new ArgumentNullException(ResourceStrings.GetString(-1865028305));

		using (var sha256 = SHA256.Create())
		{
			// A seekable stream is hashed in place from position 0 and its caller's position is
			// restored afterward. A non-seekable stream is copied to memory, hashed, and the copy
			// is disposed.
			var initialPosition = 0L;
			var isSeekable = stream.CanSeek;
			var srcStream = isSeekable ? stream : ToMemoryStream(stream);

			if (isSeekable)
				initialPosition = stream.Position;

			// The position is reset to 0 even for a seekable stream, so the whole stream is hashed
			// no matter where it was positioned.
			srcStream.Position = 0L;
			var hash = sha256.ComputeHash(srcStream);

			if (isSeekable)
				stream.Seek(initialPosition, SeekOrigin.Begin);
			else
				srcStream.Dispose();

			return hash;
		}
	}

	static MemoryStream ToMemoryStream(System.IO.Stream source)
	{
		var stream = new MemoryStream();
		source.CopyTo(stream);
		stream.Position = 0L;
		return stream;
	}
}

#pragma warning disable
using System;
using System.IO;

namespace GemBox
{
	internal static class StreamExtensions
	{
		/// <summary>
		/// Copies data from one stream into another stream.
		/// </summary>
		/// <param name="stream">The stream to read from.</param>
		/// <param name="destination">The stream to write to.</param>
		/// <param name="bufferSize">The buffer size to use for copying.</param>
		public static void CopyTo(this Stream stream, Stream destination, int bufferSize)
		{
			if (destination == null)
				throw new ArgumentNullException(Class15.smethod_0(-1943124195));

			if (bufferSize <= 0)
				throw new ArgumentOutOfRangeException(Class15.smethod_0(-1943124208));

			// A stream that can neither read nor write counts as disposed. That is checked before
			// capability, so a closed stream reports disposal rather than NotSupportedException.
			if (!stream.CanRead && !stream.CanWrite)
				throw new ObjectDisposedException(Class15.smethod_0(-1943124185));

			if (!destination.CanRead && !destination.CanWrite)
				throw new ObjectDisposedException(Class15.smethod_0(-1943124166));

			if (!stream.CanRead)
				throw new NotSupportedException();

			if (!destination.CanWrite)
				throw new NotSupportedException();

			CopyStreamInternal(stream, destination, bufferSize);
		}

		/// <summary>
		/// Copies data from one stream into another stream.
		/// </summary>
		/// <param name="stream">The stream to read from.</param>
		/// <param name="destination">The stream to write to.</param>
		public static void CopyTo(this Stream stream, Stream destination)
		{
			if (destination == null)
				throw new ArgumentNullException(Class15.smethod_0(-1943124024));

			if (!stream.CanRead && !stream.CanWrite)
				throw new ObjectDisposedException(Class15.smethod_0(-1943124185));

			if (!destination.CanRead && !destination.CanWrite)
				throw new ObjectDisposedException(Class15.smethod_0(-1943124166));

			if (!stream.CanRead)
				throw new NotSupportedException();

			if (!destination.CanWrite)
				throw new NotSupportedException();

			// 81920 bytes keeps the buffer below the 85000-byte large object heap threshold.
			CopyStreamInternal(stream, destination, 81920);
		}

		private static void CopyStreamInternal(this Stream stream, Stream destination, int bufferSize)
		{
			var buffer = new byte[bufferSize];
			int bytesRead;
			// Read returning 0 marks the end. Short reads write only the bytes actually read.
			while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) != 0)
				destination.Write(buffer, 0, bytesRead);
		}
	}
}

/*
 * Opens local files or network resources for reading and copies stream contents into memory or
 * into other streams. Open parses the name as an absolute URI to choose between a web request and
 * File.Open. The ReadAll overloads open a source and buffer it fully into a MemoryStream. ReadAll
 * and WriteAll share CopyToInternal for streams that cannot seek. CheckUri tests whether a TCP
 * connection to a URI's host and port completes within one second.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

using JetBrains.Annotations;

namespace External.IO
{
	internal static class StreamUtilities
	{
		[NotNull]
		private static Stream ReadNetworkStream([NotNull] Uri uri)
		{
			return WebRequest.Create(uri).GetResponse().GetResponseStream();
		}

		[NotNull]
		public static Stream Open([NotNull] string fileName, bool requireSeek = false)
		{
			Uri uri;
			// Plain paths fail TryCreate and leave uri null; file: URIs fall through and are
			// opened by their LocalPath.
			if (Uri.TryCreate(fileName, UriKind.Absolute, out uri) && !uri.IsFile)
			{
				var stream = ReadNetworkStream(uri);
				if (requireSeek && !stream.CanSeek)
				{
					// Once its bytes are buffered the network stream is disposed, and the caller
					// gets a seekable MemoryStream in its place.
					using (stream)
						stream = ReadAll(stream);
				}

				return stream;
			}

			if (uri != null)
				fileName = uri.LocalPath;

			return File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		}

		[NotNull]
		public static MemoryStream ReadAll([NotNull] Uri uri)
		{
			using (var stream = ReadNetworkStream(uri))
				return ReadAll(stream);
		}

		[NotNull]
		public static MemoryStream ReadAll([NotNull] string fileName)
		{
			using (var stream = Open(fileName))
				return ReadAll(stream);
		}

		[NotNull]
		public static MemoryStream ReadAll([NotNull] Stream stream)
		{
			// Check if stream is null or already memory stream.
			if (stream == null)
				throw new ArgumentNullException("stream");

			var ms = stream as MemoryStream;
			if (ms != null)
			{
				// An existing MemoryStream is rewound and returned as is, not copied, so the
				// caller shares it with whoever passed it in.
				ms.Position = 0;
				return ms;
			}

			// If stream is seekable, read all at once.
			if (stream.CanSeek)
			{
				stream.Seek(0, SeekOrigin.Begin);
				var bytes = new byte[stream.Length];
				// Reads from the start until the buffer is full or the stream ends.
				var total = 0;
				int read;
				while (total < bytes.Length && (read = stream.Read(bytes, total, bytes.Length - total)) > 0)
					total += read;
				// The result is read-only over the buffer and holds only the bytes actually read,
				// which can be fewer than Length.
				return new MemoryStream(bytes, 0, total, false);
			}
			
			// Else copy to memory stream.
			ms = new MemoryStream();
			CopyToInternal(stream, ms);
			ms.Position = 0;
			return ms;
		}

		public static void WriteAll([NotNull] Stream source, [NotNull] Stream target)
		{
			// Check if either stream is null.
			if (source == null)
				throw new ArgumentNullException("source");
			if (target == null)
				throw new ArgumentNullException("target");

			// Copy source to target stream synchronously.
			if (source.CanSeek)
				source.Seek(0, SeekOrigin.Begin);
			CopyToInternal(source, target);
			if (source.CanSeek)
				source.Seek(0, SeekOrigin.Begin);
		}

		private static void CopyToInternal([NotNull] Stream source, [NotNull] Stream target)
		{
			var array = new byte[4096];
			while (true)
			{
				var count = source.Read(array, 0, array.Length);
				if (count <= 0)
					break;

				target.Write(array, 0, count);
			}
			target.Flush();
		}

		public static bool CheckUri(Uri uri)
		{
			using (TcpClient tcpClient = new TcpClient()) {
				var result = tcpClient.BeginConnect(uri.Host, uri.Port, null, null);
				// If the connect does not finish within one second, the client is disposed and
				// false is returned; a completed but failed connect makes EndConnect throw.
				if (result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(1)))
				{
					tcpClient.EndConnect(result);
					return true;
				}
			}
			return false;
		}
	}
}

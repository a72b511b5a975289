/*
 * Opens paths as local files or as network responses, and copies streams into memory or arrays. A
 * path that parses as an absolute URI that is not a file URI goes through WebRequest; anything
 * else goes to File.Open. The memory helpers pick the cheapest route: reuse an existing
 * MemoryStream, preallocate from Length for seekable streams, or copy otherwise.
 */
using System;
using System.IO;

internal static class Extensions
{
	public static bool IsReachable(Uri uri)
	{
		var tcpClient = new System.Net.Sockets.TcpClient();
		try
		{
			var result = tcpClient.BeginConnect(uri.Host, uri.Port, null, null);
			// Returns true only when the TCP connection completes within one second. EndConnect
			// rethrows a connection error, and the client is disposed on every path.
			if (result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(1.0)))
			{
				tcpClient.EndConnect(result);
				return true;
			}
			return false;
		}
		finally
		{
			tcpClient.Dispose();
		}
	}

	public static Stream OpenStream(string url)
	{
		return new ExtendedStream(System.Net.WebRequest.Create(url).GetResponse());
	}

	private static ExtendedStream OpenUri(Uri uri)
	{
		var wr = System.Net.WebRequest.Create(uri);
		// Agent, accept and decompression settings apply only to HTTP requests; other schemes use
		// defaults.
		if (wr is System.Net.HttpWebRequest hr)
		{
			hr.UserAgent = StringResources.GetString(1104354928);
			hr.Accept = StringResources.GetString(1104264778);
			hr.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.Brotli;
		}
		return new ExtendedStream(wr.GetResponse());
	}

	public static Stream OpenFileOrUri(string path, bool create, bool writable, out Uri uri)
	{
		if (Uri.TryCreate(path, UriKind.Absolute, out uri) && !uri.IsFile)
		{
			return new ExtendedStream(System.Net.WebRequest.Create(uri).GetResponse());
		}
		// A relative path leaves uri null after the failed parse, so it is rebuilt from the full
		// path. An absolute file URI keeps the parsed value.
		if (uri == null)
		{
			Uri.TryCreate(Path.GetFullPath(path), UriKind.Absolute, out uri);
		}
		// A writable open lets others only read, while a read-only open lets others read and
		// write. create truncates or creates the file.
		return File.Open(path, create ? FileMode.Create : FileMode.Open, writable ? FileAccess.ReadWrite : FileAccess.Read, writable ? FileShare.Read : FileShare.ReadWrite);
	}

	public static Stream OpenReadable(string path, bool seekable)
	{
		if (Uri.TryCreate(path, UriKind.Absolute, out var uri) && !uri.IsFile)
		{
			Stream stream = OpenUri(uri);
			// Network responses usually cannot seek, so a seekable request buffers the whole body
			// in memory and disposes the response.
			if (seekable && !stream.CanSeek)
			{
				using var e = stream;
				stream = ToMemoryStream(e);
			}
			return stream;
		}
		return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
	}

	public static MemoryStream ReadUriToMemory(Uri uri)
	{
		using ExtendedStream response = OpenUri(uri);
		return ToMemoryStream(response);
	}

	public static MemoryStream ReadFileToMemory(string path)
	{
		using var stream = OpenReadable(path, false);
		return ToMemoryStream(stream);
	}

	public static MemoryStream ToMemoryStream(Stream stream)
	{
		ArgumentGuards.RequireNotNull(stream, StringResources.GetString(1104342625));
		if (stream is MemoryStream memory)
		{
			// The same MemoryStream is returned rewound, not a copy, so the caller shares it with
			// whoever passed it in.
			memory.Position = 0;
			return memory;
		}
		if (stream.CanSeek)
		{
			var array = new byte[stream.Length];
			StreamExtensions2.ReadFully(stream, array);
			// The copy is wrapped with writable false, so writes to the returned stream fail.
			return new MemoryStream(array, 0, array.Length, false);
		}
		memory = new MemoryStream();
		CopyStream(stream, memory);
		memory.Position = 0L;
		return memory;
	}

	public static byte[] ReadAllBytes(Stream stream)
	{
		ArgumentGuards.RequireNotNull(stream, StringResources.GetString(1104342625));
		if (stream is MemoryStream ms)
		{
			// ToArray copies the whole buffer whatever the current Position is.
			return ms.ToArray();
		}
		if (stream.CanSeek)
		{
			var bytes = new byte[stream.Length];
			StreamExtensions2.ReadFully(stream, bytes);
			return bytes;
		}
		using var memory = new MemoryStream();
		CopyStream(stream, memory);
		return memory.ToArray();
	}

	public static void CopyAll(Stream source, Stream destination)
	{
		ArgumentGuards.RequireNotNull(source, StringResources.GetString(1104333951));
		ArgumentGuards.RequireNotNull(destination, StringResources.GetString(1104333489));
		if (source.CanSeek)
		{
			// Rewinding before and after makes seekable sources copy completely and leaves them
			// ready for reuse. Non-seekable sources copy from their current position.
			source.Seek(0, SeekOrigin.Begin);
		}
		CopyStream(source, destination);
		if (source.CanSeek)
		{
			source.Seek(0, SeekOrigin.Begin);
		}
	}

	public static void CopyStream(Stream source, Stream destination)
	{
		source.CopyTo(destination);
	}

	public static void ReadExactly(Stream stream, byte[] buffer, int offset, int count)
	{
		var total = 0;
		while (total < count)
		{
			var read = stream.Read(buffer, total + offset, count - total);
			// At end of stream the loop stops quietly, and nothing reports how many bytes were
			// read.
			if (read == 0)
			{
				break;
			}
			total += read;
		}
	}
}

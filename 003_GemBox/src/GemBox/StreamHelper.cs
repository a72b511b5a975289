/*
 * Opens a file name as a WebRequest response stream, and reads a whole stream into a byte array,
 * choosing the copy method by stream type.
 */
using System.IO;
using System.Net;

namespace GemBox
{
	internal static class StreamHelper
	{
		public static Stream Open(string fileName)
		{
			var request = WebRequest.Create(fileName);
			var response = request.GetResponse();

			return response.GetResponseStream();
		}

		public static byte[] ToArray(this Stream stream)
		{
			var memoryStream = stream as MemoryStream;
			if (memoryStream != null)
				return memoryStream.ToArray();

			else if (stream.CanSeek)
			{
				// Seekable streams are read from the start into an array sized by Length, looping
				// because Read may return fewer bytes than asked.
				var bytes = new byte[stream.Length];

				if (stream.Position != 0)
					stream.Position = 0;

				int offset = 0, read;
				while (offset < bytes.Length && (read = stream.Read(bytes, offset, bytes.Length - offset)) > 0)
					offset += read;

				return bytes;
			}
			else
			{
				// Non-seekable streams are buffered through a memory stream.
				using (memoryStream = new MemoryStream())
				{
					stream.CopyTo(memoryStream);
					return memoryStream.ToArray();
				}
			}
		}
	}
}

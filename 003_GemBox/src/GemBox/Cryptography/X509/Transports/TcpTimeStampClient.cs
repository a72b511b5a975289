using System;
using System.IO;
using System.Net.Sockets;

using SysX509Certificates = System.Security.Cryptography.X509Certificates;

namespace GemBox.Cryptography.X509.Transports
{
	/// <summary>
	/// Represents a time stamp client that receives data by using TCP/IP protocol.<br/>
	/// This is a hidden type, please use TimeStampClient abstract base type instead.
	/// </summary>
	/// <preliminary/>
	internal sealed class TcpTimeStampClient : NetworkTimeStampClient
	{
		internal TcpTimeStampClient(string address)
			: base(address) { }

		#region NetworkTimeStampClient

		/// <summary>
		/// Receives time stamp response by using TCP/IP protocol.
		/// </summary>
		/// <param name="timeStampRequestBytes">
		/// The sequence of bytes that represent requested time stamp.
		/// </param>
		/// <returns>
		/// The time stamp response returned by time stamp authority.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">
		/// Unable to connect to TCP TimeStamp Authority '{address}'.
		/// </exception>
		public override byte[] GetTimeStampResponse(byte[] timeStampRequestBytes)
		{
			// Frame is a 4-byte big-endian length, then one extra byte, then the request. The
			// length counts that extra byte, so a 100-byte request sends 00 00 00 65. Byte 4 is
			// left zero.
			var timeStampSizeBytes = new byte[5];
			var timeStampSize = timeStampRequestBytes.Length + 1;
			timeStampSizeBytes[0] = (byte)((timeStampSize >> 24) & 0xFF);
			timeStampSizeBytes[1] = (byte)((timeStampSize >> 16) & 0xFF);
			timeStampSizeBytes[2] = (byte)((timeStampSize >> 8) & 0xFF);
			timeStampSizeBytes[3] = (byte)(timeStampSize & 0xFF);

			// The request goes out as one write, so the header and body must be in a single
			// buffer.
			var writeBytes = new byte[timeStampSizeBytes.Length + timeStampRequestBytes.Length];
			timeStampSizeBytes.CopyTo(writeBytes, 0);
			timeStampRequestBytes.CopyTo(writeBytes, timeStampSizeBytes.Length);

			using var client = new TcpClient();
			var addressUri = new UriBuilder(Address);

			client.Connect(addressUri.Host, addressUri.Port);

			if (client.Connected)
			{
				using NetworkStream stream = client.GetStream();

				stream.Write(writeBytes, 0, writeBytes.Length);

				int readSize;
				// The reply starts with the same 5-byte header. It is dropped even when split
				// across several reads, and only the bytes after it are returned.
				int skip = 5; // Skip length

				byte[] readBytes = new byte[1024];
				MemoryStream memoryStream = new MemoryStream();
				try
				{
					// Loop to receive all the data sent by the server.
					while ((readSize = stream.Read(readBytes, 0, readBytes.Length)) > 0)
					{
						int skipped = Math.Min(skip, readSize);
						// Reads past the header copy the whole chunk, because skipped becomes
						// zero.
						memoryStream.Write(readBytes, skipped, readSize - skipped);
						skip -= skipped; // Read all once the length has been skipped
					}

					client.Close();
					return memoryStream.ToArray();
				}
				finally
				{
					memoryStream?.Dispose();
				}
			}

			// This is reached only when Connect returns without connecting; a failed Connect
			// throws its own SocketException instead.
			throw new InvalidOperationException(string.Format("Unable to connect to TCP TimeStamp Authority '{0}'", Address));
		}

		#endregion
	}
}

/// <summary>
/// Sends one request over a new TCP connection to the host and port parsed from qkg(), prefixed by
/// a 5-byte header whose first four bytes hold the request length plus one in big-endian order. It
/// then reads until the server closes the stream and returns everything after the first 5 response
/// bytes.
/// </summary>
internal sealed class TcpTransport : MessageTransport {
	internal TcpTransport(string address) : base(address) {
	}
	
	public override byte[] SendAndReceive(byte[] request) {
		byte[] bytes = new byte[5];
		// The extra one counts the fifth header byte, which stays zero; a 10-byte request gives
		// the header 00 00 00 0B 00.
		int totalLength = request.Length + 1;
		bytes[0] = (byte)(totalLength >> 24);
		bytes[1] = (byte)(totalLength >> 16);
		bytes[2] = (byte)(totalLength >> 8);
		bytes[3] = (byte)totalLength;

		var buffer = new byte[bytes.Length + request.Length];
		bytes.CopyTo((System.Array)buffer, 0);
		request.CopyTo((System.Array)buffer, bytes.Length);
		
		System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient();
		try
		{
			var serverAddress = new System.UriBuilder(qkg());
			client.Connect(serverAddress.Host, serverAddress.Port);
			
			if (client.Connected)
			{
				using (var stream = client.GetStream())
				{
					// Send the bytes to the output stream.
					stream.Write(buffer, 0, buffer.Length);

					int firstByteRead, startIndex = 5;

					var dataBytes = new byte[1024];
					var outStream = new System.IO.MemoryStream();
					try
					{
						// Receive the server response bytes.
						while ((firstByteRead = stream.Read(dataBytes, 0, dataBytes.Length)) > 0) {
							// Append the read content bytes to the content bytes list.
							int skip = System.Math.Min(startIndex, firstByteRead);
							outStream.Write(dataBytes, skip, firstByteRead - skip);
							startIndex -= skip;
						}

						// Close the connection.
						client.Close();

						return outStream.ToArray();
					} finally {
						((System.IDisposable)outStream).Dispose();
					}
				}
			} else {
				throw new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.bvwc(-1060772396), qkg()));
			}
		} finally { ((System.IDisposable)client).Dispose(); }
	}
}

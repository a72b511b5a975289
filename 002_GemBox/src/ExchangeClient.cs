internal sealed class ExchangeClient : RequestBase {
    internal ExchangeClient(string url) : base(url) {
    }
    /// <summary>
    /// Frames the message with a five-byte header: a big-endian length that includes one byte, then
    /// a zero byte.
    /// </summary>
    public override byte[] ExchangeMessage(byte[] message) {
        byte[] header = new byte[5];
        // The extra byte in the length covers the fifth header byte; a 10-byte message sends
        // length 11.
        int length = message.Length + 1;
        header[0] = (byte)(length >> 24);
        header[1] = (byte)(length >> 16);
        header[2] = (byte)(length >> 8);
        header[3] = (byte)length;
        byte[] packet = new byte[header.Length + message.Length];
        header.CopyTo(packet, 0);
        message.CopyTo(packet, header.Length);
        using (System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient()) {
            System.UriBuilder builder = new System.UriBuilder(GetUrl());
            client.Connect(builder.Host, builder.Port);
            if (client.Connected) {
                using (System.Net.Sockets.NetworkStream stream = client.GetStream()) {
                    stream.Write(packet, 0, packet.Length);
                    int read;
                    // The reply carries the same five-byte header, so its first five bytes are
                    // dropped, across as many reads as they span.
                    int skip = 5;
                    byte[] buffer = new byte[1024];
                    using (System.IO.MemoryStream response = new System.IO.MemoryStream()) {
                        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0) {
                            // The header may be split over several reads; only the bytes of it
                            // present in this read are dropped.
                            int drop = System.Math.Min(skip, read);
                            response.Write(buffer, drop, read - drop);
                            skip -= drop;
                        }
                        client.Close();
                        return response.ToArray();
                    }
                }
            }
            throw new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898324232), GetUrl()));
        }
    }
}

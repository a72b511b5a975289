/*
 * Sends one request over TCP to the host and port parsed from the stored address and returns the
 * reply. The request gets a five-byte header. The reply is read until the peer closes the
 * connection, and its own header is stripped before it is returned.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
internal sealed class RequestTransport : RequestTransportBase
{
    internal RequestTransport(string address) : base(address) { }

    public override byte[] SendAndReceive(byte[] request)
    {
        byte[] header = new byte[5];

        // The four big-endian length bytes count everything after them: the zero fifth byte plus
        // the request. A 10-byte request gives 00 00 00 0B 00.
        int length = request.Length + 1;
        header[0] = (byte)(length >> 24);
        header[1] = (byte)(length >> 16);
        header[2] = (byte)(length >> 8);
        header[3] = (byte)(length);
        byte[] message = new byte[header.Length + request.Length];
        header.CopyTo(message, 0);
        request.CopyTo(message, header.Length);

        using var client = new TcpClient();
        var uri = new UriBuilder(qwy());
        client.Connect(uri.Host, uri.Port);

        if (client.Connected)
        {
            using var stream = client.GetStream();
            stream.Write(message, 0, message.Length);

            int bytesRead;
            // The reply starts with a five-byte header of the same shape. It is dropped even when
            // it is split over several reads.
            int startIndex = 5;
            byte[] chunk = new byte[1024];
            using var memoryStream = new MemoryStream();
            // Reading stops only when Read returns 0. For example, a first read of 3 bytes skips
            // all 3 and leaves 2 to skip, so a following 100-byte read keeps 98.
            while ((bytesRead = stream.Read(chunk, 0, chunk.Length)) > 0)
            {
                int skip = Math.Min(startIndex, bytesRead);
                memoryStream.Write(chunk, skip, bytesRead - skip);
                startIndex -= skip;
            }

            client.Close();

            return memoryStream.ToArray();
        }
        else
        {
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringLookup.ogo(-1326059922), qwy()));
        }
    }
}

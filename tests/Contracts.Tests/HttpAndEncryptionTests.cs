using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xunit;

namespace Contracts.Tests
{
    public class HttpAndEncryptionTests
    {
        [Fact]
        public void HttpClientRetriesAServerErrorOn127001()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            int calls = 0;
            var server = Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var ctx = listener.GetContext();
                    calls++;
                    ctx.Response.StatusCode = calls == 1 ? 503 : 200;
                    using (var w = new StreamWriter(ctx.Response.OutputStream)) w.Write(calls == 1 ? "busy" : "ok");
                }
            });
            try
            {
                var client = HttpClientCreator.CreateHttpClient("retry test", null, new Uri($"http://127.0.0.1:{port}/"));
                Assert.Equal("ok", client.GetStringAsync("ping").Result);
                Assert.Equal(2, calls);
                Assert.Throws<ArgumentException>(() => HttpClientCreator.CreateHttpClient("ftp test", null, new Uri("ftp://127.0.0.1/")));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ClientStreamEncryptsAndTheKeyHolderDecrypts()
        {
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                var wire = new MemoryStream();
                var client = EncryptionHelper.CreateClientStream(wire, rsa.ExportCspBlob(false), "test", true);
                var message = System.Text.Encoding.UTF8.GetBytes("secret contracts");
                client.Write(message, 0, message.Length);
                Assert.Equal(-1, wire.ToArray().AsSpanIndexOf(message));

                wire.Position = 0;
                var reader = new BinaryReader(wire);
                var blob = new BinaryReader(new MemoryStream(rsa.Decrypt(reader.ReadBytes(reader.ReadInt32()), true)));
                var rp = new RijndaelParameters { block_size = blob.ReadInt32() };
                rp.iv = blob.ReadBytes(blob.ReadInt32());
                rp.key_length = blob.ReadInt32();
                rp.key = blob.ReadBytes(rp.key_length / 8);
                var server = new EncryptingStream(wire, rp);
                var got = new byte[64];
                int n = server.Read(got, 0, got.Length);
                Assert.Equal("secret contracts", System.Text.Encoding.UTF8.GetString(got, 0, n));
                Assert.Equal(0, server.Read(got, 0, got.Length));
            }
        }
    }

    internal static class ByteSearch
    {
        public static int AsSpanIndexOf(this byte[] hay, byte[] needle)
        {
            for (int i = 0; i + needle.Length <= hay.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }
    }
}

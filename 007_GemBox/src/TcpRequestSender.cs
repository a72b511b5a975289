/*
 * Sends a request over a raw TCP connection and returns the reply, framing the request with a
 * five-byte header and dropping five bytes from the front of the response. Host and port come from
 * the codec name parsed by UriBuilder, and the call blocks until the server closes the connection.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Schema;
using GemBox.Email;
using GemBox.Email.Mime;
using GemBox.Email.Security;
using GemBox.Email.Smtp;
using Microsoft.Win32;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Pkcs11Interop.HighLevelAPI.MechanismParams;
using Net.Pkcs11Interop.LowLevelAPI41;

internal sealed class TcpRequestSender : Codec
{
	internal TcpRequestSender(string url) : base(url)
	{
	}

	public override byte[] Transform(byte[] request)
	{
		byte[] header = new byte[5];
		// The four big-endian length bytes count the payload plus the fifth header byte, which
		// stays zero; a 10-byte request gives the header 00 00 00 0B 00.
		int length = request.Length + 1;
		header[0] = (byte)(length >> 24);
		header[1] = (byte)(length >> 16);
		header[2] = (byte)(length >> 8);
		header[3] = (byte)length;
		byte[] packet = new byte[header.Length + request.Length];
		header.CopyTo(packet, 0);
		request.CopyTo(packet, header.Length);
		byte[] result;
		using (TcpClient tcpClient = new TcpClient())
		{
			UriBuilder uriBuilder = new UriBuilder(this.GetCodecName());
			tcpClient.Connect(uriBuilder.Host, uriBuilder.Port);
			if (!tcpClient.Connected)
			{
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530266574), new object[]
				{
					this.GetCodecName()
				}));
			}
			using (NetworkStream stream = tcpClient.GetStream())
			{
				stream.Write(packet, 0, packet.Length);
				int bytesRead;
				int headerBytesLeft = 5;
				byte[] buffer = new byte[1024];
				using (MemoryStream memoryStream = new MemoryStream())
				{
					// headerBytesLeft carries over between reads, so the five leading bytes are
					// dropped even when split: reads of 3 and then 100 bytes keep 0 and then 98.
					// The reply's length field is not used.
					while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
					{
						int skip = Math.Min(headerBytesLeft, bytesRead);
						memoryStream.Write(buffer, skip, bytesRead - skip);
						headerBytesLeft -= skip;
					}
					tcpClient.Close();
					result = memoryStream.ToArray();
				}
			}
		}
		return result;
	}
}

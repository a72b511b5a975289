/*
 * Models a DNS message in both directions: one constructor parses a received packet, the other
 * starts an outgoing query with a random transaction id, recursion desired and an empty question
 * list. Parsing reads the fixed 12-byte header, then the four record sections in order through
 * ResourceRecord.Read, which advances a shared offset. ToBytes writes back only the id, opcode,
 * recursion-desired bit and question count, followed by the questions, so answer, authority and
 * additional sections are never serialized. State is set only through private setters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal sealed class DnsMessage
{
	public DnsMessage(byte[] data)
	{
		// Header fields are big-endian 16-bit values; data shorter than 12 bytes makes this
		// indexing throw IndexOutOfRangeException.
		this.SetTransactionId((ushort)(data[0] << 8 | data[1]));
		// Flag bits from the top: bit 15 response, bits 11-14 opcode, 10 authoritative, 9
		// truncated, 8 recursion desired, 7 recursion available, 0-3 response code. For example
		// 0x8180 reads as a response with opcode 0, both recursion bits set and response code 0.
		ushort flags = (ushort)(data[2] << 8 | data[3]);
		this.SetMessageDirection(((flags & 32768) != 0) ? DnsMessageType.Response : DnsMessageType.Query);
		this.SetOperationCode((DnsOpCodes)((flags >> 11) & 15));
		this.SetAuthoritative((flags & 1024) != 0);
		this.SetTruncated((flags & 512) != 0);
		this.SetRecursionDesired((flags & 256) != 0);
		this.SetRecursionAvailable((flags & 128) != 0);
		this.SetResponseCode((DnsResponseCode)(flags & 15));
		int questionCount = (data[4] << 8 | data[5]);
		int answerCount = (data[6] << 8 | data[7]);
		int authorityCount = (data[8] << 8 | data[9]);
		int additionalCount = (data[10] << 8 | data[11]);
		// Sections follow the header back to back and each Read call moves offset past its record,
		// so the four loops must run in this order. Questions pass true to Read, the other
		// sections false.
		int offset = 12;
		List<ResourceRecord> records = new List<ResourceRecord>();
		// Post-decrement tests the old count, so a count of 2 runs twice and a count of 0 skips
		// the loop.
		while (questionCount-- != 0)
		{
			records.Add(ResourceRecord.Read(data, ref offset, true));
		}
		this.SetQuestions(new HeaderCollection2(records));
		records.Clear();
		while (answerCount-- != 0)
		{
			records.Add(ResourceRecord.Read(data, ref offset, false));
		}
		this.SetAnswers(new HeaderCollection2(records));
		records.Clear();
		while (authorityCount-- != 0)
		{
			records.Add(ResourceRecord.Read(data, ref offset, false));
		}
		this.SetAuthorities(new HeaderCollection2(records));
		records.Clear();
		while (additionalCount-- != 0)
		{
			records.Add(ResourceRecord.Read(data, ref offset, false));
		}
		this.SetAdditionals(new HeaderCollection2(records));
	}

	public DnsMessage(DnsOpCodes operationCode)
	{
		this.SetTransactionId(DnsMessage.CreateTransactionId());
		this.SetMessageDirection(DnsMessageType.Query);
		this.SetOperationCode(operationCode);
		this.SetRecursionDesired(true);
		this.SetQuestions(new HeaderCollection2());
	}

	private static ushort CreateTransactionId()
	{
		byte[] randomBytes = new byte[2];
		using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
		{
			ushort value;
			do
			{
				// Two bytes from the cryptographic generator form the id big-endian; draws of 0
				// and 65535 are repeated until another value comes up.
				generator.GetBytes(randomBytes);
				value = (ushort)(randomBytes[0] << 8 | randomBytes[1]);
			}
			while (value == 0 || value == 65535);
			return value;
		}
	}

	public ushort GetTransactionId()
	{
		return this.transactionId;
	}

	private void SetTransactionId(ushort value)
	{
		this.transactionId = value;
	}

	public DnsMessageType GetMessageDirection()
	{
		return this.messageDirection;
	}

	private void SetMessageDirection(DnsMessageType value)
	{
		this.messageDirection = value;
	}

	public DnsOpCodes GetOperationCode()
	{
		return this.operationCode;
	}

	private void SetOperationCode(DnsOpCodes value)
	{
		this.operationCode = value;
	}

	public bool IsAuthoritative()
	{
		return this.isAuthoritative;
	}

	private void SetAuthoritative(bool value)
	{
		this.isAuthoritative = value;
	}

	public bool IsTruncated()
	{
		return this.isTruncated;
	}

	private void SetTruncated(bool value)
	{
		this.isTruncated = value;
	}

	public bool IsRecursionDesired()
	{
		return this.isRecursionDesired;
	}

	private void SetRecursionDesired(bool value)
	{
		this.isRecursionDesired = value;
	}

	public bool IsRecursionAvailable()
	{
		return this.isRecursionAvailable;
	}

	private void SetRecursionAvailable(bool value)
	{
		this.isRecursionAvailable = value;
	}

	public DnsResponseCode GetResponseCode()
	{
		return this.responseCode;
	}

	private void SetResponseCode(DnsResponseCode value)
	{
		this.responseCode = value;
	}

	public HeaderCollection2 GetQuestions()
	{
		return this.questions;
	}

	private void SetQuestions(HeaderCollection2 value)
	{
		this.questions = value;
	}

	public HeaderCollection2 GetAnswers()
	{
		return this.answers;
	}

	private void SetAnswers(HeaderCollection2 value)
	{
		this.answers = value;
	}

	public HeaderCollection2 GetAuthorities()
	{
		return this.authorities;
	}

	private void SetAuthorities(HeaderCollection2 value)
	{
		this.authorities = value;
	}

	public HeaderCollection2 GetAdditionals()
	{
		return this.additionals;
	}

	private void SetAdditionals(HeaderCollection2 value)
	{
		this.additionals = value;
	}

	public byte[] ToBytes()
	{
		byte[] header = new byte[12];
		header[0] = (byte)(this.GetTransactionId() >> 8);
		header[1] = (byte)this.GetTransactionId();
		// Opcode goes into bits 3-6 of byte 2, which are flag bits 11-14 on parse; the response
		// bit stays 0, so the output is always a query.
		header[2] = (byte)((byte)this.GetOperationCode() << 3);
		if (this.IsRecursionDesired())
		{
			// Recursion desired is bit 0 of byte 2, that is flag bit 8; authoritative, truncated,
			// recursion available and response code all stay 0.
			header[2] |= 1;
		}
		// Only the question count is filled; bytes 6-11 stay zero, matching the sections that are
		// not written.
		header[4] = (byte)(this.GetQuestions().Count >> 8);
		header[5] = (byte)this.GetQuestions().Count;
		MemoryStream memoryStream = new MemoryStream();
		byte[] result;
		try
		{
			memoryStream.Write(header, 0, header.Length);
			foreach (ResourceRecord record in this.GetQuestions())
			{
				// A name becomes length-prefixed labels ended by a zero byte: "a.bc" is written as
				// 1 'a' 2 'b' 'c' 0.
				string[] labels = record.Name().Split(new char[]
				{
					'.'
				});
				foreach (string label in labels)
				{
					memoryStream.WriteByte((byte)label.Length);
					memoryStream.Write(Encoding.ASCII.GetBytes(label), 0, label.Length);
				}
				memoryStream.WriteByte(0);
				// Type and then class follow the name, each as two big-endian bytes.
				memoryStream.WriteByte((byte)((int)record.Type() >> 8));
				memoryStream.WriteByte((byte)record.Type());
				memoryStream.WriteByte((byte)((int)record.Class() >> 8));
				memoryStream.WriteByte((byte)record.Class());
			}
			result = memoryStream.ToArray();
		}
		finally
		{
			((IDisposable)memoryStream).Dispose();
		}
		return result;
	}

	private ushort transactionId;

	private DnsMessageType messageDirection;

	private DnsOpCodes operationCode;

	private bool isAuthoritative;

	private bool isTruncated;

	private bool isRecursionDesired;

	private bool isRecursionAvailable;

	private DnsResponseCode responseCode;

	private HeaderCollection2 questions;

	private HeaderCollection2 answers;

	private HeaderCollection2 authorities;

	private HeaderCollection2 additionals;
}

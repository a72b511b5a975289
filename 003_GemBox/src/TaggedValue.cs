/*
 * Holds an id, a type code kept in ErrorCode, and a payload, and can build itself from a byte
 * buffer. Id 0 marks a table of key-to-string entries. Other ids start with a four-byte type code
 * that ValueCodec uses to decode the rest. GetSize, Equals and GetHashCode all work from these
 * three fields.
 */
using System;
using System.Collections;
using System.Text;

internal class TaggedValue
{
	protected long Id;
	protected long ErrorCode;
	protected object Payload;

	public TaggedValue(long tag, long type, object data)
	{
		this.Id = tag;
		this.ErrorCode = type;
		this.Payload = data;
	}

	public TaggedValue(long tag, byte[] buf, long offset, int count, int max)
	{
		this.Id = tag;
		if (tag == 0)
		{
			Payload = ReadStringTable(buf, offset, count, max);
		}
		else
		{
			int n = (int)offset;
			ErrorCode = LittleEndianHelper.ReadUInt32(buf, n);
			n += 4;
			// When decoding fails, the error is logged and the payload keeps the exception's raw
			// bytes instead, so construction still succeeds.
			try
			{
				Payload = ValueCodec.ReadValue(buf, n, count, (int)ErrorCode, max);
			}
			catch (DecodeException x)
			{
				ValueCodec.LogError(x);
				Payload = x.GetRawData();
			}
		}
	}

	protected TaggedValue()
	{
	}

	public virtual long GetId()
	{
		return Id;
	}

	public virtual void SetId(long newTag)
	{
		Id = newTag;
	}

	public virtual long GetErrorCode()
	{
		return ErrorCode;
	}

	public virtual void SetErrorCode(long newType)
	{
		ErrorCode = newType;
	}

	public virtual object GetPayload()
	{
		return Payload;
	}

	public virtual void SetPayload(object newData)
	{
		Payload = newData;
	}

	protected IDictionary ReadStringTable(byte[] buf, long offset, int count, int max)
	{
		if (offset < 0 || offset > buf.Length)
		{
			throw new WorkbookException(StringTable.GetLabel(-535634908)
				+ offset
				+ StringTable.GetLabel(-535634870) + count + StringTable.GetLabel(-535590558));

		}

		int n = (int)offset;
		// Layout is a four-byte key count, then for each entry a four-byte key, a four-byte length
		// and the text bytes. max is the code page, and -1 means UTF-8.
		long nkeys = LittleEndianHelper.ReadUInt32(buf, n);
		n += 4;
		Hashtable dict = new Hashtable((int)nkeys, 1.0f);
		try
		{
			for (int i = 0; i < nkeys; i++)
			{
				long key = LittleEndianHelper.ReadUInt32(buf, n);
				n += 4;
				long len = LittleEndianHelper.ReadUInt32(buf, n);
				n += 4;

				StringBuilder sb = new StringBuilder();
				if (max == -1)
				{
					sb.Append(System.Text.Encoding.UTF8.GetString(buf, n, (int)len));
				}
				else if (max == 1200)
				{
					// unicode
					int max2 = (int)(len * 2);
					// For code page 1200, which is UTF-16 little-endian, len counts characters. So
					// len * 2 bytes are copied, and the final two bytes are left out of decoding.
					byte[] buf2 = new byte[max2];
					for (int j = 0; j < max2; j++)
					{
						buf2[j] = buf[n + j];
					}
					sb.Append(Encoding.GetEncoding(max).GetString(buf2, 0, max2 - 2));
				}
				else
				{
					sb.Append(Encoding.GetEncoding(max).GetString(buf, n, (int)len));
				}
				// Trailing NUL characters are trimmed from every decoded string.
				while ((sb.Length > 0) && (sb[sb.Length - 1] == 0))
				{
					sb.Length = sb.Length - 1;
				}
				if (max == 1200)
				{
					// UTF-16 entries advance by an even character count times two. A len of 3 is
					// rounded to 4 and moves n by 8 bytes.
					if (len % 2 == 1)
					{
						len++;
					}
					n += (int)(len + len);
				}
				else
				{
					n += (int)len;
				}

				dict[key] = sb.ToString();
			}
		}
		catch (Exception t)
		{
			// A failure partway through the table is logged, and the entries read so far are
			// returned.
			ProviderRegistry.Resolve(typeof(TaggedValue)).Log(
				5,
				StringTable.GetLabel(-535634835)
				+ Id + StringTable.GetLabel(-535633924), t);
		}
		return dict;
	}

	public int GetSize()
	{
		// A non-negative fixed size is returned as is, and -2 throws. For type 30, the string
		// length plus one, rounded up to a multiple of four, is added to s, so "abc" adds 4 and
		// "abcd" adds 8.
		int s = ValueTypeSizes.GetFixedSize(ErrorCode);
		if (s >= 0)
		{ // fixed data size
			return s;
		}
		if (s == -2)
		{
			throw new TaggedValue4(ErrorCode, null);
		}
		int padding = 4;
		switch ((int)ErrorCode)
		{
			case 0:
				break;
			case 30:
				int length = ((string)Payload).Length + 1;
				int rem = length % padding;
				if (rem > 0)
				{
					length += padding - rem;
				}
				s += length;
				break;
			default:
				throw new TaggedValue4(ErrorCode, Payload);
		}
		return s;
	}

	public override bool Equals(object obj)
	{
		if (!(obj is TaggedValue))
		{
			return false;
		}
		TaggedValue other = (TaggedValue)obj;
		object otherData = other.GetPayload();
		// Ids must match. For non-zero ids the types must also be equal or be the pair 30 and 31,
		// which count as compatible.
		if (Id != other.GetId() || Id != 0L && !AreCompatibleTypes(ErrorCode, other.GetErrorCode()))
		{
			return false;
		}
		if (Payload == null && otherData == null)
		{
			return true;
		}
		if (Payload == null || otherData == null)
		{
			return false;
		}
		Type dataType = Payload.GetType();
		Type otherType = otherData.GetType();
		// Payload types must be related by assignment in either direction. Byte arrays then
		// compare by content, and other payloads by Equals.
		if (!dataType.IsAssignableFrom(otherType) && !otherType.IsAssignableFrom(dataType))
		{
			return false;
		}
		if (Payload is byte[])
		{
			return ArrayComparer2.AreEqual((byte[])Payload, (byte[])otherData);
		}
		return Payload.Equals(otherData);
	}

	private bool AreCompatibleTypes(long a, long b)
	{
		if (a != b)
		{
			if (a == 30 && b == 31 || b == 30 && a == 31)
			{
				return true;
			}
			return false;
		}
		return true;
	}

	public override int GetHashCode()
	{
		long num = 0L;
		num += Id;
		num += ErrorCode;
		if (Payload != null)
		{
			num += Payload.GetHashCode();
		}
		// The sum of the fields is truncated to its low 32 bits.
		return (int)(num & 4294967295L);
	}

	public override string ToString()
	{
		StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(GetType().Name);
		sb.Append('[');
		sb.Append(StringTable.GetLabel(-535633948)); sb.Append(GetId());
		sb.Append(StringTable.GetLabel(-535634145)); sb.Append(GetType());
		object data = GetPayload();
		sb.Append(StringTable.GetLabel(-535636951));
		if (data is string)
		{
			sb.Append(data.ToString());
			var stringData = data.ToString();
			var byteLen = stringData.Length;
			// Each character is written high byte first for the hex dump, so 'A' becomes 00 41.
			var byteData = new byte[byteLen * 2];

			for (var j = 0; j < byteLen; j++)
			{
				var c = stringData[j];
				var msb = (byte)((c & 0xFF00) >> 8);
				var lsb = (byte)c;

				byteData[j * 2] = msb;
				byteData[j * 2 + 1] = lsb;
			}

			sb.Append(StringTable.GetLabel(-535622967));
			if (byteData.Length > 0)
			{
				var line = ByteCodec.ToHexString(byteData, 0L, 0);
				sb.Append(line);
			}
			sb.Append(']');
		}
		else if (data is byte[])
		{
			var byteData = (byte[])data;
			if (byteData.Length > 0)
			{
				var line = ByteCodec.ToHexString(byteData, 0L, 0);
				sb.Append(line);
			}
		}
		else
		{
			sb.Append(data);
		}
		sb.Append(']');
		return sb.ToString();
	}
}

/// <summary>
/// Holds one DNS resource record and parses records from a wire-format buffer. Read decodes the
/// owner name through ReadDomainName, then the big-endian type, class, TTL and data length. It
/// turns the data into an IPAddress, a name, an MX pair, joined TXT text or raw bytes. ToString
/// formats a record as text through AppendData. Fields are set only by the constructor's private
/// setters.
/// </summary>
internal sealed class ResourceRecord
{
	private string name;

	private DnsRecordType type;

	private RecordClass recordClass;

	private int ttl;

	private object data;

	public ResourceRecord(string name, DnsRecordType type)
		: this(name, type, RecordClass.IN, 0, null)
	{
	}

	/// <summary>
	/// Names must be 1 to 255 characters. Null or empty throws ArgumentException, and a longer name
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	public ResourceRecord(string name, DnsRecordType type, RecordClass recordClass, int ttl, object data)
	{
		if (string.IsNullOrEmpty(name))
		{
			throw new System.ArgumentException(StringPool.GetString(-1530310343), StringPool.GetString(-1530310313));
		}
		if (name.Length > 255)
		{
			throw new System.ArgumentOutOfRangeException(StringPool.GetString(-1530310294), StringPool.GetString(-1530310275));
		}
		SetName(name);
		SetType(type);
		SetClass(recordClass);
		SetTtl(ttl);
		SetData(data);
	}

	public string Name()
	{
		return name;
	}

	private void SetName(string value)
	{
		name = value;
	}

	public DnsRecordType Type()
	{
		return type;
	}

	private void SetType(DnsRecordType value)
	{
		type = value;
	}

	public RecordClass Class()
	{
		return recordClass;
	}

	private void SetClass(RecordClass value)
	{
		recordClass = value;
	}

	public int Ttl()
	{
		return ttl;
	}

	private void SetTtl(int value)
	{
		ttl = value;
	}

	public object Data()
	{
		return data;
	}

	private void SetData(object value)
	{
		data = value;
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(Name());
		stringBuilder.Append(StringPool.GetString(-1530310231));
		stringBuilder.Append(Ttl());
		stringBuilder.Append(StringPool.GetString(-1530310231));
		stringBuilder.Append(Type().ToString());
		if (Data() != null)
		{
			stringBuilder.Append(StringPool.GetString(-1530310231));
			AppendData(Data(), stringBuilder);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Byte arrays print as Base64 and formattable values use the invariant culture. Object arrays
	/// print each item recursively, joined by single spaces, so an MX pair {10, "mail.example.com"}
	/// prints as "10 mail.example.com".
	/// </summary>
	private static void AppendData(object value, System.Text.StringBuilder builder)
	{
		if (value is byte[])
		{
			builder.Append(System.Convert.ToBase64String((byte[])value));
			return;
		}
		if (value is System.IFormattable)
		{
			builder.Append(((System.IFormattable)value).ToString(null, System.Globalization.CultureInfo.InvariantCulture));
			return;
		}
		if (value is object[])
		{
			bool first = true;
			object[] array = (object[])value;
			foreach (object item in array)
			{
				if (first)
				{
					first = false;
				}
				else
				{
					builder.Append(' ');
				}
				AppendData(item, builder);
			}
			return;
		}
		builder.Append(value.ToString());
	}

	/// <summary>
	/// Reads length-prefixed labels, adds a dot after each, and removes the last dot at the zero
	/// byte. A length byte of 64 or more starts a two-byte pointer: its low six bits and the next
	/// byte give the target, so 0xC0 0x0C points to offset 12. The target must lie before where
	/// this name began, or InvalidDataException is thrown; every jump goes backwards, so pointers
	/// cannot loop. The returned offset is just past the zero byte or the pointer.
	/// </summary>
	private static int ReadDomainName(System.Text.StringBuilder builder, byte[] buffer, int offset)
	{
		int start = offset;
		while (true)
		{
			int lengthByte = buffer[offset++];
			if (lengthByte == 0)
			{
				builder.Length--;
				break;
			}
			if (lengthByte < 64)
			{
				string value = System.Text.Encoding.ASCII.GetString(buffer, offset, lengthByte);
				builder.Append(value);
				builder.Append('.');
				offset += lengthByte;
				continue;
			}
			int pointer = (lengthByte & 0x3F) << 8;
			pointer |= buffer[offset++];
			if (pointer >= start)
			{
				throw new System.IO.InvalidDataException();
			}
			ReadDomainName(builder, buffer, pointer);
			break;
		}
		return offset;
	}

	public static ResourceRecord Read(byte[] buffer, ref int offset, bool questionOnly)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		offset = ReadDomainName(stringBuilder, buffer, offset);
		DnsRecordType type = (DnsRecordType)((buffer[offset++] << 8) | buffer[offset++]);
		RecordClass recordClass = (RecordClass)((buffer[offset++] << 8) | buffer[offset++]);
		if (questionOnly)
		{
			return new ResourceRecord(stringBuilder.ToString(), type, recordClass, 0, null);
		}
		int ttl = (buffer[offset++] << 24) | (buffer[offset++] << 16) | (buffer[offset++] << 8) | buffer[offset++];
		int length = (buffer[offset++] << 8) | buffer[offset++];
		object data = null;
		switch (type)
		{
		case DnsRecordType.A:
		case DnsRecordType.AAAA:
		{
			byte[] address = new byte[length];
			System.Buffer.BlockCopy(buffer, offset, address, 0, length);
			data = new System.Net.IPAddress(address);
			break;
		}
		case DnsRecordType.NS:
		case DnsRecordType.CNAME:
		case DnsRecordType.PTR:
		{
			System.Text.StringBuilder targetBuilder = new System.Text.StringBuilder();
			// Names in the data may point back into earlier parts of the message, so the whole
			// buffer is passed.
			ReadDomainName(targetBuilder, buffer, offset);
			data = targetBuilder.ToString();
			break;
		}
		case DnsRecordType.MX:
		{
			System.Text.StringBuilder exchangeBuilder = new System.Text.StringBuilder();
			data = new object[2]
			{
				(buffer[offset] << 8) | buffer[offset + 1],
				null
			};
			ReadDomainName(exchangeBuilder, buffer, offset + 2);
			((object[])data)[1] = exchangeBuilder.ToString();
			break;
		}
		// TXT data is a run of length-prefixed strings joined with no separator, so "ab" and "c"
		// read as "abc".
		case DnsRecordType.TXT:
		{
			System.Text.StringBuilder textBuilder = new System.Text.StringBuilder();
			int position = offset;
			while (position < offset + length)
			{
				int count = buffer[position++];
				textBuilder.Append(System.Text.Encoding.ASCII.GetString(buffer, position, count));
				position += count;
			}
			data = textBuilder.ToString();
			break;
		}
		default:
		{
			byte[] array = new byte[length];
			System.Buffer.BlockCopy(buffer, offset, array, 0, length);
			data = array;
			break;
		}
		}
		// The offset always moves by the declared data length, whatever the decoder above read, so
		// the next record starts in the right place.
		offset += length;
		return new ResourceRecord(stringBuilder.ToString(), type, recordClass, ttl, data);
	}
}

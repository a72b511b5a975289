using System;
using System.Buffers;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;


/// <summary>
/// A typed property value read from binary data.
/// </summary>
internal sealed class TaggedValue2
{
	int type;
	object value;

	public TaggedValue2()
	{
	}

	public TaggedValue2(byte[] data, int offset)
	{
		Read(data, offset);
	}

	public TaggedValue2(int type, object value)
	{
		this.type = type;
		this.value = value;
	}

	static LoggerBase logger = ProviderRegistry.Resolve(typeof(TaggedValue2));

	public object GetValue()
	{
		return value;
	}

	/// <summary>
	/// Reads a 2-byte type, 2 bytes that are expected to be zero, then the value, and returns the
	/// total bytes consumed.
	/// </summary>
	public int Read(byte[] data, int offset)
	{
		int position = offset;
		type = LittleEndianHelper.ReadInt16(data, position);
		position += 2;
		short padding = LittleEndianHelper.ReadInt16(data, position);
		position += 2;
		// A nonzero padding word is only logged; reading goes on.
		if (padding != 0)
			logger.Write(5, StringTable.GetLabel(-535633888) + position.ToString() + StringTable.GetLabel(-535633796) + padding.ToString());

		position += ReadValue(data, position);
		return position - offset;
	}

	/// <summary>
	/// Returns how many bytes the value took, which may be more than the bytes actually read: types
	/// 2 and 4 read 16 bits but advance 4.
	/// </summary>
	public int ReadValue(byte[] data, int offset)
	{
		switch (type)
		{
		case 0:
		case 1:
			value = null;
			return 0;
		case 2:
			value = LittleEndianHelper.ReadInt16(data, offset);
			return 4;
		case 3:
			value = LittleEndianHelper.ReadInt32(data, offset);
			return 4;
		case 4:
			value = LittleEndianHelper.ReadInt16(data, offset);
			return 4;
		case 5:
			value = LittleEndianHelper.ReadDouble(data, offset);
			return 8;
		case 6:
			value = new Int64Value(data, offset);
			return 8;
		case 7:
			value = new DoubleValue(data, offset);
			return 8;
		case 8:
		{
			var field = new FixedStringField(data, offset);
			value = field;
			return field.GetSize();
		}
		case 10:
			value = LittleEndianHelper.ReadUInt32(data, offset);
			return 4;
		case 11:
			value = new ShortValue(data, offset);
			return 2;
		case 14:
			value = new DecimalValue(data, offset);
			return 16;
		case 16:
			value = data[offset];
			return 1;
		case 17:
			value = LittleEndianHelper.ReadByteAsShort(data, offset);
			return 2;
		case 18:
			value = LittleEndianHelper.ReadUInt16AsInt(data, offset);
			return 4;
		case 19:
			value = LittleEndianHelper.ReadUInt32(data, offset);
			return 4;
		case 20:
			value = LittleEndianHelper.ReadInt64(data, offset);
			return 8;
		case 21:
			value = LittleEndianHelper.ReadBytes(data, offset, 8);
			return 8;
		case 22:
			value = LittleEndianHelper.ReadInt32(data, offset);
			return 4;
		case 23:
			value = LittleEndianHelper.ReadUInt32(data, offset);
			return 4;
		case 30:
		{
			var field = new FixedStringField(data, offset);
			value = field;
			return field.GetSize();
		}
		case 31:
		{
			var text = new LengthPrefixedString(data, offset);
			value = text;
			return text.GetSerializedSize();
		}
		case 64:
			value = new LongValue2(data, offset);
			return 8;
		case 65:
		{
			var buffer = new LengthPrefixedBuffer(data, offset);
			value = buffer;
			return buffer.GetTotalLength();
		}
		case 66:
		case 67:
		case 68:
		case 69:
		{
			var block = new BlockValue(data, offset);
			value = block;
			return block.GetSize();
		}
		case 70:
		{
			var buffer = new LengthPrefixedBuffer(data, offset);
			value = buffer;
			return buffer.GetTotalLength();
		}
		case 71:
		{
			var signature = new Signature2(data, offset);
			value = signature;
			return signature.GetSize();
		}
		case 72:
			value = new RecordHeader3(data, offset);
			return 16;
		case 73:
		{
			var reader = new SectionReader(data, offset);
			value = reader;
			return reader.GetTableOffset();
		}
		case 4098:
		case 4099:
		case 4100:
		case 4101:
		case 4102:
		case 4103:
		case 4104:
		case 4106:
		case 4107:
		case 4108:
		case 4112:
		case 4113:
		case 4114:
		case 4115:
		case 4116:
		case 4117:
		case 4126:
		case 4127:
		case 4160:
		case 4167:
		case 4168:
		{
			// Types with the 4096 flag keep only their low 12 bits as the element type, so 4099
			// gives 3.
			var attribute = new Attribute2((short) (type & 4095));
			value = attribute;
			return attribute.Read(data, offset);
		}
		case 8194:
		case 8195:
		case 8196:
		case 8197:
		case 8198:
		case 8199:
		case 8200:
		case 8202:
		case 8203:
		case 8204:
		case 8206:
		case 8208:
		case 8209:
		case 8210:
		case 8211:
		case 8214:
		case 8215:
		{
			var reader = new ArrayReader();
			value = reader;
			return reader.ParseEntries(data, offset);
		}
		default:
			// Any type not listed stops parsing, because its size cannot be known.
			throw new InvalidOperationException(StringTable.GetLabel(-535633007) + type.ToString());
		}
	}

	/// <summary>
	/// Rounds the value size up to a multiple of 4, so a 1-byte value advances 4 and a 6-byte value
	/// advances 8.
	/// </summary>
	internal int ReadPadded(byte[] data, int offset)
	{
		int size = ReadValue(data, offset);
		if ((size & 3) != 0)
			return size + (4 - (size & 3));

		return size;
	}
}

/*
 * Seeks to a subtable, reads its 16-bit format number and passes the reader, now positioned just
 * past that number, to the reader for that format. Subclasses map character codes to indices.
 */
using IO = System.IO;

#nullable enable

internal abstract class StreamRecord
{
	protected StreamRecord() { }

	/// <summary>
	/// Factory method.
	/// </summary>
	public static StreamRecord Read(BinaryFontReader reader, long tableOffset)
	{
		reader.Seek(tableOffset, IO::SeekOrigin.Begin);

		ushort format = reader.ReadUInt16();

		StreamRecord result;
		switch (format)
		{
			case 0x0001:
				result = SimpleRecordReader.Read(reader);
				break;

			case 0x0002:
				result = ComplexRecordReader.Read(reader);
				break;

			default:
				throw new UnsupportedFormatException($"Font .cff subtable format {format} is not supported.");
		}

		return result;
	}

	public abstract int MapCodeToIndex(ushort charCode);
}

/*
 * Reads a TIFF header in the given byte order, starting at the version field. It records whether
 * the file is classic TIFF or BigTIFF and stores the offset of the first image file directory.
 */
using System.IO;

internal sealed class TiffHeaderReader : BinaryRecordReader2
{
	public TiffHeaderReader(Stream stream, ByteOrder byteOrder)
		: base(stream, null)
	{
		SetBigEndian(byteOrder == ByteOrder.BigEndian);
	}

	public bool IsBigTiff()
	{
		return isBigTiff;
	}

	private void SetBigTiff(bool value)
	{
		isBigTiff = value;
	}

	public ulong GetFirstIfdOffset()
	{
		return firstIfdOffset;
	}

	private void SetFirstIfdOffset(ulong value)
	{
		firstIfdOffset = value;
	}

	/// <summary>
	/// Version 42 is classic TIFF followed by a 32-bit offset. Version 43 is BigTIFF, which must
	/// then give an offset size of 8 and a reserved 0 before a 64-bit offset. Any other input
	/// reaches ThrowInvalidHeader.
	/// </summary>
	public void ReadHeader()
	{
		ushort num = ReadUInt16();
		if (num == 42)
		{
			SetBigTiff(false);
			SetFirstIfdOffset(ReadUInt32());
			return;
		}
		if (num == 43)
		{
			SetBigTiff(true);
			ushort num2 = ReadUInt16();
			ushort num3 = ReadUInt16();
			if (num2 == 8 && num3 == 0)
			{
				SetFirstIfdOffset(ReadUInt64());
				return;
			}
		}
		TiffErrors.ThrowInvalidHeader();
	}

	private bool isBigTiff;

	private ulong firstIfdOffset;
}

/*
 * Holds the fixed header of a compound file and moves it to and from a stream, field by field, in
 * one fixed order. A new header is version 3 with sector shift 9, or version 4 with shift 12, and
 * all 109 DIFAT entries set to -1; any other version throws. Callers fill the counts and sector
 * locations through the setters before calling WriteTo. Read replaces every field from the stream
 * and checks the signature and major version as it goes.
 */
using System.IO;

internal sealed class CompoundFileHeader2
{
	#region Fields

	private int numberOfDirectorySectors;
	private int numberOfFatSectors;
	private uint transactionSignature;
	private uint numberOfMiniFatSectors;
	private uint numberOfDifatSectors;

	/// <summary>
	/// signature is what WriteTo writes, while expectedSignature is the fixed copy Read compares
	/// against, so a signature replaced by Read does not alter the check.
	/// </summary>
	private byte[] signature = new byte[] { 208, 207, 17, 224, 161, 177, 26, 225 };
	private byte[] classId = new byte[16];
	private ushort minorVersion = 62;
	private ushort majorVersion = 3;
	private ushort byteOrder = 65534;
	private ushort sectorShift = 9;
	private ushort miniSectorShift = 6;
	private byte[] reserved = new byte[6];
	private int firstDirectorySectorLocation = -2;
	private uint miniStreamCutoffSize = 4096u;
	private int firstMiniFatSectorLocation = -2;
	private int firstDifatSectorLocation = -2;
	/// <summary>
	/// Holds 109 four-byte entries; WriteTo writes exactly this many and Read fills exactly this
	/// many.
	/// </summary>
	private int[] difat = new int[109];
	private byte[] expectedSignature = new byte[] { 208, 207, 17, 224, 161, 177, 26, 225 };

	#endregion

	#region CompoundFileHeader2()

	public CompoundFileHeader2() : this(3)
	{
	}

	#endregion

	#region CompoundFileHeader2(ushort)

	public CompoundFileHeader2(ushort version)
	{
		switch (version)
		{
			case 3:
				majorVersion = 3;
				// A shift of 9 gives 512-byte sectors (1 << 9), and version 4's shift of 12 gives
				// 4096-byte sectors.
				sectorShift = 9;
				break;
			case 4:
				majorVersion = 4;
				sectorShift = 12;
				break;
			default:
				throw new DecodeException2(ResourceStrings.GetString(-1865241325));
		}
		// DIFAT slots start as -1 until a caller fills them through GetDifat().
		for (int index = 0; index < 109; index++)
			difat[index] = -1;
	}

	#endregion

	#region Properties

	/// <summary>
	/// The getters return the live arrays, so writing into GetDifat() or GetClassId() changes what
	/// WriteTo emits.
	/// </summary>
	public byte[] GetSignature() { return signature; }

	public byte[] GetClassId() { return classId; }

	/// <summary>
	/// The caller's array is stored itself, and WriteTo writes it whole, so its length sets how
	/// many bytes follow the signature.
	/// </summary>
	public void SetClassId(byte[] value) { classId = value; }

	public ushort GetMinorVersion() { return minorVersion; }

	public ushort GetMajorVersion() { return majorVersion; }

	public ushort GetByteOrder() { return byteOrder; }

	public ushort GetSectorShift() { return sectorShift; }

	public ushort GetMiniSectorShift() { return miniSectorShift; }

	public byte[] GetReserved() { return reserved; }

	public int GetNumberOfDirectorySectors() { return numberOfDirectorySectors; }

	public void SetNumberOfDirectorySectors(int value) { numberOfDirectorySectors = value; }

	public int GetNumberOfFatSectors() { return numberOfFatSectors; }

	public void SetNumberOfFatSectors(int value) { numberOfFatSectors = value; }

	public int GetFirstDirectorySectorLocation() { return firstDirectorySectorLocation; }

	public void SetFirstDirectorySectorLocation(int value) { firstDirectorySectorLocation = value; }

	public uint GetTransactionSignature() { return transactionSignature; }

	public uint GetMiniStreamCutoffSize() { return miniStreamCutoffSize; }

	public void SetMiniStreamCutoffSize(uint value) { miniStreamCutoffSize = value; }

	public int GetFirstMiniFatSectorLocation() { return firstMiniFatSectorLocation; }

	public void SetFirstMiniFatSectorLocation(int value) { firstMiniFatSectorLocation = value; }

	public uint GetNumberOfMiniFatSectors() { return numberOfMiniFatSectors; }

	public void SetNumberOfMiniFatSectors(uint value) { numberOfMiniFatSectors = value; }

	public int GetFirstDifatSectorLocation() { return firstDifatSectorLocation; }

	public void SetFirstDifatSectorLocation(int value) { firstDifatSectorLocation = value; }

	public uint GetNumberOfDifatSectors() { return numberOfDifatSectors; }

	public void SetNumberOfDifatSectors(uint value) { numberOfDifatSectors = value; }

	public int[] GetDifat() { return difat; }

	#endregion

	#region WriteTo

	/// <summary>
	/// Fields go out in the order Read takes them in. With two-byte ushorts and four-byte ints this
	/// is 76 bytes plus 436 of DIFAT, 512 in all.
	/// </summary>
	public void WriteTo(Stream stream)
	{
		BinaryStream writer = new BinaryStream(stream);
		writer.Write(signature);
		writer.Write(classId);
		writer.Write(minorVersion);
		writer.Write(majorVersion);
		writer.Write(byteOrder);
		writer.Write(sectorShift);
		writer.Write(miniSectorShift);
		writer.Write(reserved);
		writer.Write(numberOfDirectorySectors);
		writer.Write(numberOfFatSectors);
		writer.Write(firstDirectorySectorLocation);
		writer.Write(transactionSignature);
		writer.Write(miniStreamCutoffSize);
		writer.Write(firstMiniFatSectorLocation);
		writer.Write(numberOfMiniFatSectors);
		writer.Write(firstDifatSectorLocation);
		writer.Write(numberOfDifatSectors);
		foreach (int entry in difat)
			writer.Write(entry);
		// Version 4 adds 3584 zero bytes so the header fills one 4096-byte sector (512 + 3584).
		if (majorVersion == 4)
		{
			byte[] padding = new byte[3584];
			writer.Write(padding);
		}
		writer.Flush();
	}

	#endregion

	#region Read

	public void Read(Stream stream)
	{
		BinaryStream reader = new BinaryStream(stream);
		signature = reader.ReadBytes(8);
		// Each check runs straight after its field is read, so a stream with the wrong signature
		// or version fails before the rest is consumed.
		CheckSignature();
		classId = reader.ReadBytes(16);
		minorVersion = reader.ReadUInt16();
		majorVersion = reader.ReadUInt16();
		CheckMajorVersion();
		byteOrder = reader.ReadUInt16();
		sectorShift = reader.ReadUInt16();
		miniSectorShift = reader.ReadUInt16();
		reserved = reader.ReadBytes(6);
		numberOfDirectorySectors = reader.ReadInt32();
		numberOfFatSectors = reader.ReadInt32();
		firstDirectorySectorLocation = reader.ReadInt32();
		transactionSignature = reader.ReadUInt32();
		miniStreamCutoffSize = reader.ReadUInt32();
		firstMiniFatSectorLocation = reader.ReadInt32();
		numberOfMiniFatSectors = reader.ReadUInt32();
		firstDifatSectorLocation = reader.ReadInt32();
		numberOfDifatSectors = reader.ReadUInt32();
		// Entries are written into the existing difat array rather than a new one.
		for (int index = 0; index < 109; index++)
			GetDifat()[index] = reader.ReadInt32();
		reader.Flush();
	}

	#endregion

	#region Checks

	/// <summary>
	/// Only majors 3 and 4 pass, the same two versions the constructor accepts.
	/// </summary>
	private void CheckMajorVersion()
	{
		if (majorVersion != 3 && majorVersion != 4)
			throw new InvalidFileException(ResourceStrings.GetString(-1865241224));
	}

	/// <summary>
	/// Compares byte by byte, over the length of the array just read, against the expected eight
	/// bytes.
	/// </summary>
	private void CheckSignature()
	{
		for (int index = 0; index < signature.Length; index++)
			if (signature[index] != expectedSignature[index])
				throw new InvalidFileException(ResourceStrings.GetString(-1865241104));
	}

	#endregion
}

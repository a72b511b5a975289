/*
 * Protected layout fields for a sector-based compound document: sector and mini-sector sizes, the
 * mini-stream cutoff, FAT and DIFAT sector lists with counts, directory and mini-stream positions,
 * and a MemoryStream.
 */
using System.Collections;
using System.IO;

internal class CompoundDocumentBase
{
	protected sealed class SectorInfo
	{
		public StyleDescriptor descriptor;

		public int startSector;

		public int size;

		public int index;
	}

	protected enum SectorMarker : int
	{
		Free = -1,
		EndOfChain = -2,
		SAT = -3,
		MSAT = -4
	}

	protected enum NodeColor : byte
	{
		Red,
		Black
	}

	protected enum StorageKind : byte
	{
		Empty,
		UserStorage,
		UserStream,
		LockBytes,
		Property,
		RootStorage
	}

	protected static readonly byte[] OleSignature = new byte[8] { 208, 207, 17, 224, 161, 177, 26, 225 };

	protected int sectorSize;

	protected int miniSectorSize;

	protected int miniStreamCutoff;

	protected ArrayList fatSectors;

	protected int fatCount;

	protected int firstDirectorySector;

	protected ArrayList difatSectors;

	protected MemoryStream stream;

	protected int firstMiniFatSector;

	protected int miniFatCount;

	protected int directorySectorCount;

	protected int firstDifatSector;

	protected int difatCount;

	protected int miniStreamStart;

	protected int miniStreamSize;

	/// <summary>
	/// Rounds x / y up for non-negative x and positive y, e.g. CeilDiv(1000, 512) is 2.
	/// </summary>
	public static int CeilDiv(int x, int y)
	{
		return (x + y - 1) / y;
	}

	/// <summary>
	/// Bytes that pad x to the next multiple of y, e.g. PaddingTo(1000, 512) is 24, and 0 when x is
	/// already a multiple.
	/// </summary>
	public static int PaddingTo(int x, int y)
	{
		return CeilDiv(x, y) * y - x;
	}
}

/*
 * Parses a binary stream of headed records: an optional eight-value signature and option flags,
 * then column, secondary and cell tables, then record headers, each turned into a loader by its
 * kind. Loaders receive this parser and read through its pass-through methods, so the current
 * input and its position are shared state. Parse returns bytes taken from the workbook record with
 * index 1. The static Verbose flag sends trace lines to the console for every instance.
 */
#pragma warning disable
using System;
using System.Collections.Generic;

internal sealed class RecordParser2
{
	public void SkipBytes(int count)
	{
		this.input.byph(count);
	}

	public void SetFallbackData(byte[] data)
	{
		this.fallbackData = data;
	}

	public byte[] Parse(byte[] value)
	{
		this.input = new ByteInput(value);
		// Records and segments are cleared so each Parse starts fresh; the tables are rebuilt
		// below on whichever input is current.
		this.ResetState();
		bool hasSignature = this.CheckSignature();
		if (Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571085) + hasSignature.ToString());
		}
		if (!hasSignature)
		{
			// Without a signature the stream is taken as final, not plain, and version 1.
			this.isFinal = true;
			this.isPlain = false;
			this.version = 1;
			if (this.fallbackData != null)
			{
				// Fallback data is read with its own tables and records before the main input is
				// restored. Its records stay in the list and can answer FindWorkbookRecord.
				this.input = new ByteInput(this.fallbackData);
				this.directory = new ColumnTable(this.input);
				this.tables = new SecondaryTable(this.input);
				this.cells = new CellTable(this.input);
				this.ReadRecords();
				this.input = new ByteInput(value);
			}
			else
			{
				// Passes -8 to the same call SkipBytes uses, stepping back over the eight values
				// read as a signature so they are parsed as data.
				this.input.byph(-8L);
			}
		}
		else
		{
			if (Verbose)
			{
				Console.WriteLine(StringTable.GetLabel(-535571098));
			}
			this.ReadOptions();
			if (Verbose)
			{
				Console.WriteLine(StringTable.GetLabel(-535571326) + this.isPlain.ToString());
				Console.WriteLine(StringTable.GetLabel(-535571292) + this.isFinal.ToString());
			}
			if (this.isFinal)
			{
				this.version = this.ReadVersion();
				if (Verbose)
				{
					Console.WriteLine(StringTable.GetLabel(-535571252) + this.version.ToString());
				}
			}
		}
		this.directory = new ColumnTable(this.input);
		this.tables = new SecondaryTable(this.input);
		this.cells = new CellTable(this.input);
		this.ReadRecords();
		// The first workbook record with index 1 in list order is used, fallback records included.
		return this.FindWorkbookRecord(1).arye().ckqv(true);
	}

	public ColumnTable GetDirectory()
	{
		return this.directory;
	}

	public SecondaryTable GetTables()
	{
		return this.tables;
	}

	public CellTable GetCells()
	{
		return this.cells;
	}

	private void ResetState()
	{
		this.isFinal = false;
		this.isPlain = false;
		this.version = -1;
		this.records.Clear();
		this.segments.Clear();
	}

	private void ReadRecords()
	{
		bool done = false;
		// The loop stops at the end of the input or at a kind-51 header, which is not stored.
		while (!this.input.bypj() && !done)
		{
			RecordHeader header = new RecordHeader();
			this.ReadHeader(header);
			GlyphLoaderBase loader = null;
			int kind = header.aemv();
			int[] indices = header.aemu();
			int count = header.aemz();
			switch (kind)
			{
			case 0:
				loader = new fua(this);
				loader.SetState(header);
				break;
			case 4:
				loader = new SpreadsheetTestCase(this, false);
				loader.SetState(header);
				break;
			case 6:
			case 7:
				loader = new SpreadsheetTestCase(this, true);
				loader.SetState(header);
				break;
			case 16:
				loader = new TileBuilder(this);
				loader.SetState(header);
				break;
			case 20:
				loader = new GridGenerator(this, false);
				loader.SetState(header);
				break;
			case 22:
			case 23:
				loader = new GridGenerator(this, true);
				loader.SetState(header);
				break;
			case 36:
				loader = new StreamDecoder(this, false);
				loader.SetState(header);
				break;
			case 38:
			case 39:
				loader = new StreamDecoder(this, true);
				loader.SetState(header);
				break;
			case 40:
				loader = new CalcChainStep(this, false, indices, count);
				loader.SetState(header);
				break;
			case 42:
			case 43:
				loader = new CalcChainStep(this, true, indices, count);
				loader.SetState(header);
				break;
			case 48:
				loader = new dvs(this);
				loader.SetState(header);
				break;
			case 49:
				// Kind 49 is dropped without skipping any data.
				continue;
			case 50:
				loader = new RepeatedStep(this);
				loader.SetState(header);
				break;
			case 51:
				done = true;
				continue;
			case 62:
				loader = new fba(this);
				loader.SetState(header);
				break;
			// Other types are not stored; outside plain mode their data is skipped.
			default:
				if (!this.isPlain)
				{
					// The skip length is the trailer value of the header just read.
					this.input.byph(this.lastTrailer);
				}
				continue;
			}
			// Outside plain mode each loader reads its data right after its header. In plain mode
			// nothing is skipped, so headers are read back to back and the loaders run afterwards
			// in record order.
			if (!this.isPlain)
			{
				loader.Process();
			}
			this.records.Add(loader);
		}
		if (this.isPlain)
		{
			foreach (GlyphLoaderBase record in this.records)
			{
				record.Process();
			}
		}
	}

	public dvs FindWorkbookRecord(int index)
	{
		foreach (GlyphLoaderBase record in this.records)
		{
			RecordHeader header = record.GetState();
			// Matches kind 48 whose aenb equals index, and returns null when none matches.
			if (header.aemv() == 48 && header.aenb() == index)
			{
				return (dvs)record;
			}
		}
		return null;
	}

	public GlyphLoaderBase FindRecordByType(int type)
	{
		foreach (GlyphLoaderBase record in this.records)
		{
			if (record.GetState().aemw() == type)
			{
				return record;
			}
		}
		return null;
	}

	private void ReadHeader(RecordHeader record)
	{
		this.ReadHeaderId(record);
		this.ReadHeaderType(record);
		this.ReadHeaderFlags(record);
		this.ReadHeaderIndices(record);
		this.ReadHeaderLength(record);
		// Kind-51 headers end without a trailer, so lastTrailer keeps the previous header's value.
		if (record.aemv() != 51)
		{
			this.ReadHeaderTrailer(record);
		}
	}

	private void ReadHeaderLength(RecordHeader header)
	{
		int length;
		// When aemx is set, the length is four values combined by CombineShortsToInt instead of a
		// single value.
		if (header.aemx())
		{
			short[] parts = new short[4];
			this.input.bype(parts);
			length = IntegerBitPacking.CombineShortsToInt(parts);
		}
		else
		{
			length = this.input.bype();
		}
		header.aenc(length);
		if (Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571201) + length.ToString());
		}
	}

	private void ReadHeaderId(RecordHeader header)
	{
		short[] parts = new short[4];
		this.input.bype(parts);
		int id = IntegerBitPacking.CombineShortsToInt(parts);
		if (Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571432) + id.ToString());
		}
		header.aemp(id);
	}

	private void ReadHeaderType(RecordHeader header)
	{
		header.aemq(this.input.bype());
	}

	private void ReadHeaderFlags(RecordHeader header)
	{
		short bits = this.input.bype();
		// Bits under mask 224 shifted by 5 give a size from 0 to 7. Sizes up to 4 keep one value
		// holding the low five bits. Size 7 reads three more values, combines them with the low
		// bits into the real size, then reads ceil((size + 1) / 8) values. Example: size 10 gives
		// ceil(4 + 1.375) - 4 = 2. Sizes 5 and 6 store null.
		int size = (bits & 224) >> 5;
		short[] values = null;
		int i;
		short[] parts;
		if (size <= 4)
		{
			values = new short[1];
			values[0] = (short)(bits & 31);
		}
		else if (size == 7)
		{
			parts = new short[4];
			parts[0] = (short)(bits & 31);
			for (i = 1; i < 4; i++)
			{
				parts[i] = this.input.bype();
			}
			size = IntegerBitPacking.CombineShortsToInt(parts);
			values = new short[(int)Math.Ceiling(4.0 + (size + 1) / 8.0) - 4];
			this.input.bype(values);
		}
		header.aemr(size);
		if (Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571441) + size.ToString());
		}
		header.aems(values);
		if (Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571409));
		}
		if (Verbose)
		{
			for (i = 0; i < values.Length; i++)
			{
				Console.WriteLine(values[i].ToString() + StringTable.GetLabel(-535622646));
			}
			Console.WriteLine(string.Empty);
		}
	}

	private void ReadHeaderIndices(RecordHeader header)
	{
		int count = header.aemz();
		int range = header.aemw();
		int[] indices = new int[count];
		int i;
		// The width of each index follows the range from aemw: up to 256 it is one value, up to
		// 65536 two values combined, and beyond that four.
		if (range <= 256)
		{
			for (i = 0; i < count; i++)
			{
				indices[i] = this.input.bype();
			}
		}
		else if (range <= 65536)
		{
			short[] pair = new short[2];
			for (int j = 0; j < count; j++)
			{
				this.input.bype(pair);
				indices[j] = IntegerBitPacking.CombineTwoShorts(pair);
			}
		}
		else
		{
			short[] parts = new short[4];
			for (int k = 0; k < count; k++)
			{
				this.input.bype(parts);
				indices[k] = IntegerBitPacking.CombineShortsToInt(parts);
			}
		}
		header.aemt(indices);
		if (Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571369));
			for (i = 0; i < indices.Length; i++)
			{
				Console.WriteLine(indices[i].ToString() + StringTable.GetLabel(-535622646));
			}
			Console.WriteLine(string.Empty);
		}
	}

	private int ReadVersion()
	{
		short[] parts = new short[4];
		this.input.bype(parts);
		return IntegerBitPacking.CombineShortsToInt(parts);
	}

	private void ReadHeaderTrailer(RecordHeader header)
	{
		short[] parts = new short[4];
		this.input.bype(parts);
		int trailer = IntegerBitPacking.CombineShortsToInt(parts);
		header.aend(trailer);
		// Kept in lastTrailer so ReadRecords can skip the data of kinds it does not store.
		this.lastTrailer = trailer;
		if (Verbose)
		{
			Console.WriteLine(StringTable.GetLabel(-535571341) + trailer.ToString());
		}
	}

	private void ReadOptions()
	{
		short options = this.input.bype();
		// Any set bit outside the lowest two is reported on the console regardless of Verbose, and
		// is then ignored.
		if ((options & 252) != 0)
		{
			Console.WriteLine(StringTable.GetLabel(-535571353) + options.ToString());
		}
		int plainBit = options & 1;
		// A cleared bit 0 means plain and a cleared bit 1 means final. Example: options 2 give
		// plain true and final false.
		this.isPlain = (plainBit == 0);
		int finalBit = options & 2;
		this.isFinal = (finalBit == 0);
	}

	private bool CheckSignature()
	{
		short[] signature = new short[]
		{
			151,
			74,
			66,
			50,
			13,
			10,
			26,
			10
		};
		short[] read = new short[8];
		this.input.bype(read);
		// All eight read values must match in order; on a mismatch false is returned with the
		// eight values already consumed.
		return signature.AsSpan<short>().SequenceEqual(read);
	}

	public int ReadIntAt(long position)
	{
		return this.input.bypg(position);
	}

	public int ReadInt()
	{
		return this.input.bypf();
	}

	public void ReadShortArray(short[] array)
	{
		this.input.bype(array);
	}

	public void Align()
	{
		this.input.bypi();
	}

	public short ReadShort()
	{
		return this.input.bype();
	}

	public void AddSegment(Formula2 style)
	{
		this.segments.Add(style);
	}

	public Formula2 FindSegment(int index)
	{
		// Searches in insertion order by ckrb; the first match wins, and the result is null if
		// none matches.
		foreach (Formula2 segment in this.segments)
		{
			if (segment.ckrb() == index)
			{
				return segment;
			}
		}
		return null;
	}

	public Formula2 GetDefaultSheet(int index)
	{
		return this.FindWorkbookRecord(1).arye();
	}

	public bool IsFinal()
	{
		return this.isFinal;
	}

	public int GetVersion()
	{
		return this.version;
	}

	public bool IsPlain()
	{
		return this.isPlain;
	}

	public List<GlyphLoaderBase> GetRecords()
	{
		return this.records;
	}

	public static bool Verbose;

	private ByteInput input;

	private CellTable cells;

	private ColumnTable directory;

	private SecondaryTable tables;

	private bool isFinal;

	private bool isPlain;

	private byte[] fallbackData;

	private int version = -1;

	private int lastTrailer;

	private List<GlyphLoaderBase> records = new List<GlyphLoaderBase>();

	private List<Formula2> segments = new List<Formula2>();
}

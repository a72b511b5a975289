/*
 * Resolves sector chains for a stream and maps stream positions onto them. Loading happens in the
 * constructor in a fixed order: the table chain is read, then the chain starting at mssatStart,
 * and then the table count is checked. NextValue reads 4-byte entries from the table sectors, and
 * the offset method splits a position across the stream sectors.
 */
using System;
using System.Collections.Generic;

internal sealed class CompoundFileStream : StreamChainBase
{
	private FatReader fatReader;
	private uint mssatStart;
	private ulong mssatSize;
	private List<uint> tableSectors = new List<uint>();
	private List<uint> streamSectors = new List<uint>();
	internal CompoundFileStream(FatReader fatReader, CompoundFileHeader sectorStream, RenderOptions sectorProvider, uint mssatStart, ulong mssatSize)
		: base(sectorStream, sectorProvider)
	{
		this.fatReader = fatReader;
		this.mssatStart = mssatStart;
		this.mssatSize = mssatSize;
		Load();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ushort ReadStart()
	{
		return acuz.GetFieldMax();
	}

	/// <summary>
	/// The block index and offset come from sectorIndex*GetFieldMax() divided by
	/// fatReader.ReadStart(). For example, with 64 and 512, sectorIndex 10 gives 640, which is
	/// index 1, offset 128.
	/// </summary>
	internal override long __nb725b2999beab1a70620c4b9(long sectorIndex, long sectorOffset)
	{
		int index = (int)(sectorIndex * acuz.GetFieldMax() / fatReader.ReadStart());
		int offset = (int)(sectorIndex * acuz.GetFieldMax() % fatReader.ReadStart());
		if (sectorOffset < 0)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865396574));
		}
		return acva.adlg(streamSectors[index], offset + sectorOffset);
	}

	/// <summary>
	/// Entries are 4 bytes each. With wordCount 128, secID 300 reads tableSectors[2] at byte 176.
	/// </summary>
	protected override uint NextValue(uint secID)
	{
		uint sector = tableSectors[(int)((long)secID / wordCount)];
		acva.adlg(sector, 4 * ((int)secID % wordCount));
		return acva.adln();
	}

	private void Load()
	{
		ReadTableSectors();
		ReadStreamSectors();
		Validate();
	}

	private void ReadTableSectors()
	{
		// When skipped, tableSectors stays empty, so Validate passes only if GetColumnCount() is
		// 0.
		if (acuz.GetRowCount() == 4294967294u || acuz.GetColumnCount() == 0u)
		{
			return;
		}
		tableSectors = fatReader.ReadChain(acuz.GetRowCount(), acuz.GetColumnCount(), ResourceStrings.GetString(-1865396585));
	}

	private void ReadStreamSectors()
	{
		if (mssatStart != 4294967294u && mssatStart != uint.MaxValue)
		{
			// The sector count is rounded up, so an mssatSize of 1000 with GetMaxCodes() 512 reads
			// 2 sectors.
			streamSectors = fatReader.ReadChain(mssatStart, (ulong)Math.Ceiling((double)mssatSize / (double)acuz.GetMaxCodes()), ResourceStrings.GetString(-1865396583));
		}
	}

	private void Validate()
	{
		if (tableSectors.Count != acuz.GetColumnCount())
		{
			throw new CorruptDataException(ResourceStrings.GetString(-1865396585));
		}
	}
}

/// <summary>
/// Finds the sectors that make up a compound file's allocation table and follows sector chains
/// through them. The constructor reads everything up front. It first takes up to 109 entries stored
/// in the header at offset 76. It then reads further entries from a chain of list sectors and
/// checks both counts against the header, throwing CompoundFileException on a mismatch.
/// GetNextSector finds a sector's successor by choosing the table sector that holds its entry and
/// reading 4 bytes there: with 128 entries per sector, sector 300 is entry 44 of fatSectors[2], at
/// byte offset 176.
/// </summary>
internal sealed class CompoundFileFatReader : CompoundFileReaderBase {
	private System.Collections.Generic.List<uint> fatSectors = new System.Collections.Generic.List<uint>();

	private System.Collections.Generic.List<uint> difatSectors = new System.Collections.Generic.List<uint>();

	internal CompoundFileFatReader(Volume volume, DataReader dataReader) : base(volume, dataReader) {
		ReadAllocationTable();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ushort GetSectorShift() {
		return header.GetSectorShift();
	}

	internal override long SeekTo(long sector, long offset) {
		return reader.Seek(sector, offset);
	}

	protected override uint GetNextSector(uint sector) {
		uint fatSector = fatSectors[(int)((long)(ulong)sector / entriesPerSector)];
		reader.Seek(fatSector, 4L * ((long)(ulong)sector % entriesPerSector));
		return reader.ReadUInt32();
	}

	private void ReadAllocationTable() {
		ReadHeaderDifat();
		ReadDifatChain();
		Validate();
	}

	private void ReadHeaderDifat() {
		reader.Seek(-1L, 76L);
		for (int i = 0; i < 109; i++) {
			uint sector = reader.ReadUInt32();
			if (sector == uint.MaxValue) {
				break;
			}
			fatSectors.Add(sector);
		}
	}

	private void ReadDifatChain() {
		if (header.GetFirstDifatSector() == 4294967294u || header.GetDifatSectorCount() == 0u) {
			return;
		}
		reader.SeekSector(header.GetFirstDifatSector());
		difatSectors.Add(header.GetFirstDifatSector());
		do {
			// Each list sector holds entriesPerSector - 1 entries, followed by the link to the
			// next list sector.
			for (int i = 0; i < entriesPerSector - 1; i++) {
				uint sector = reader.ReadUInt32();
				if (sector == uint.MaxValue || sector == 0u) {
					return;
				}
				fatSectors.Add(sector);
			}
			uint next = reader.ReadUInt32();
			if (next == uint.MaxValue || next == 4294967294u) {
				return;
			}
			difatSectors.Add(next);
			reader.SeekSector(next);
		} while (difatSectors.Count <= (long)(ulong)header.GetDifatSectorCount());
		throw new CompoundFileException(StringTable.GetString(-1060877262));
	}

	private void Validate() {
		if (difatSectors.Count != (long)(ulong)header.GetDifatSectorCount() || fatSectors.Count != (long)(ulong)header.GetFatSectorCount()) {
			throw new CompoundFileException(StringTable.GetString(-1060877306));
		}
	}
}

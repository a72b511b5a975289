/*
 * Loads an allocation table that maps each sector index to the index of the next sector. The table
 * blocks come either as ready chunks or are gathered from a list of static indices plus a linked
 * chain of extended index sectors. Entries are kept in one flat list, and every -1 entry is
 * reported to the lookup as a free sector. Once loading ends, the lookup receives this chain.
 * ReadChain follows links from a start sector until -2, and IsLinked and GetLink answer for single
 * entries.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class ChunkChain {
    private static LoggerBase logger = ProviderRegistry.Resolve(typeof(ChunkChain));
    private List<int> entries;
    private SectorPosition position;
    public ChunkChain(SectorPosition sat, int threshold, int[] staticIndices, int numStaticIndices, int extendedIndex, IChunkLookup table) : this(sat) {
        Initialize(threshold, staticIndices, numStaticIndices, extendedIndex, table);
    }

    public ChunkChain(SectorPosition sat, ChunkNode[] chunks, IChunkLookup table) : this(sat) {
        Initialize(chunks, table);
    }

    public ChunkChain(SectorPosition sat) {
        position = sat;
        entries = new List<int>();
    }

    /// <summary>
    /// Gathers exactly threshold table blocks. The first ones come from staticIndices, up to their
    /// length. The rest come from extended sectors, each holding up to GetBlockMask indices, with
    /// the next extended sector's index stored at offset GetBlockByteSize. For example, threshold
    /// 120 with 109 static indices leaves 11 to read from the first extended sector.
    /// </summary>
    private void Initialize(int threshold, int[] staticIndices, int numStaticIndices, int extendedIndex, IChunkLookup table) {
        CheckBlockCount(threshold);
        int i;
        DataChunk[] chunks = new DataChunk[threshold];
        int count = Math.Min(threshold, staticIndices.Length);
        for (i = 0; i < count; ++i) {
            int staticIndex = staticIndices[i];
            // Only indices up to GetNumSectors pass; a larger one aborts the load with an
            // IOException.
            if (staticIndex > table.GetNumSectors()) {
                throw new IOException(StringTable.GetLabel(-535707169) + table.GetNumSectors().ToString() + StringTable.GetLabel(-535707143) + i.ToString() + StringTable.GetLabel(-535707377) + staticIndex.ToString() + StringTable.GetLabel(-535707350));
            } else {
                chunks[i] = (DataChunk) table.GetSector(staticIndex);
            }
        }
        if (i < threshold) {
            // Blocks are still needed but no extended chain was given, so the load cannot
            // continue.
            if (extendedIndex < 0) {
                throw new IOException(StringTable.GetLabel(-535707265));
            }
            int extendedSector = extendedIndex;
            int indicesPerExtendedSector = ChunkedIntArray.GetBlockMask();
            int extendedSectorOffset = ChunkedIntArray.GetBlockByteSize();
            for (int j = 0; j < numStaticIndices; ++j) {
                // Each extended sector supplies at most what is still missing, so the last one may
                // be read only partly.
                count = Math.Min(threshold - i, indicesPerExtendedSector);
                byte[] bytes = table.GetSector(extendedSector).GetBytes();
                int k = 0;
                for (int l = 0; l < count; ++l) {
					chunks[i++] = (DataChunk) table.GetSector(LittleEndianHelper.ReadInt32(bytes, k));
					k += 4;
				}

                // Move to next extended SAT index chunk.
                extendedSector = LittleEndianHelper.ReadInt32(bytes, extendedSectorOffset);
                // -2 ends the extended chain. The outer loop also stops after numStaticIndices
                // rounds.
                if (extendedSector == -2) {
                    break;
                }
            }
        }
        // The count must match threshold exactly; an extended chain that ends early leaves i short
        // and fails here.
        if (i != threshold) {
            throw new IOException(StringTable.GetLabel(-535707480));
        }
        ChunkNode[] bs = chunks;
        Initialize(bs, table);
    }

    private void Initialize(ChunkNode[] chunks, IChunkLookup table) {
        // Initialize indices - add all sectors, not just those in use.
        int wordsPerChunk = position.GetWordIndex();
        for (int h = 0; h < chunks.Length; ++h) {
            byte[] bytes = chunks[h].GetBytes();
            for (int i = 0, j = 0; i < wordsPerChunk; ++i, j += 4) {
                int nextSector = LittleEndianHelper.ReadInt32(bytes, j);
                if (nextSector == -1) {
                    table.RecordFreeSector(entries.Count);
                }

                entries.Add(nextSector);
            }

            // Release memory of used sector.
            chunks[h] = null;
        }
        table.AccessChains(this);
    }

    /// <summary>
    /// Accepts block counts from 1 to 65535; zero, negative or larger counts throw an IOException.
    /// </summary>
    public static void CheckBlockCount(int threshold) {
        if (threshold <= 0) {
            throw new IOException(StringTable.GetLabel(-535706689) + threshold.ToString() + StringTable.GetLabel(-535706685));
        }
        if (threshold > 65535) {
            throw new IOException(StringTable.GetLabel(-535706638) + threshold.ToString() + StringTable.GetLabel(-535706651) + 65535.ToString() + StringTable.GetLabel(-535607933));
        }
    }

    /// <summary>
    /// Walks links from startSector until the end marker -2, collecting each sector. A failure
    /// while fetching or following a link ends the walk with a warning in two cases: when the
    /// failing index is startSectorOfChainBeingAssembled, or when it is 0 on the very first step.
    /// Any other failure is rethrown, so a returned array may hold fewer sectors than the links
    /// promise only in those two cases.
    /// </summary>
    public ChunkNode[] ReadChain(int startSector, int startSectorOfChainBeingAssembled, IChunkLookup table) {
        List<ChunkNode> list = new List<ChunkNode>();
        int i = startSector;
        bool isFirstSector = true;
        ChunkNode sector = null;
        while (i != -2) {
            try {
                sector = table.GetSector(i);
                list.Add(sector);
                i = entries[i];
                isFirstSector = false;
            } catch (Exception) {
                if (i == startSectorOfChainBeingAssembled) {
                    logger.Write(5, StringTable.GetLabel(-535707448));
                    i = -2;
                } else if (i == 0 & isFirstSector) {
                    logger.Write(5, StringTable.GetLabel(-535707645));
                    i = -2;
                } else {
                    throw;
                }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns false for free entries (-1) and for ids outside the list, negative ones included,
    /// because the List indexer's ArgumentOutOfRangeException is caught.
    /// </summary>
    public bool IsLinked(int id) {
        bool result = false;
        try {
            result = entries[id] != (-1);
        } catch (ArgumentOutOfRangeException) {
        }
        return result;
    }

    /// <summary>
    /// Free or out-of-range ids throw an IOException instead of returning -1.
    /// </summary>
    public int GetLink(int id) {
        if (IsLinked(id)) {
            return entries[id];
        }
        throw new IOException(StringTable.GetLabel(-535706735) + id.ToString() + StringTable.GetLabel(-535706738));
    }
}

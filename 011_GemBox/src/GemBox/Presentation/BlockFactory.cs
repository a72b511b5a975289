/*
 * Builds a Block from binary data at a given offset. A format value of 1 yields a BlockReader and
 * anything else yields an EmptyBlock. Open reads a header of offsets and a class count, then loads
 * two coverage tables and two lookup tables, all relative to the block start. TryApplyFixup then
 * pairs an item with an earlier qualifying item and hands the matched record to czk.ahys.
 */
#pragma warning disable CS0436 // Type conflicts with imported type
#pragma warning disable CS8019 // Suppression is unnecessary.

namespace GemBox.Presentation
{
    internal static class BlockFactory
    {
        public static Block CreateBlock(BinaryFontReader reader, long   offset, LookupFlags flags)
        {
            // The seek uses SeekOrigin.Begin, so the next read gets the format value, and Open
            // continues reading the header right after it.
            reader.nmn(offset, System.IO.SeekOrigin.Begin);
            Block block;
            if (reader.nmy() == 1)
            {
                block = BlockReader.Open(reader, offset, flags);
            }
            else
            {
                // Any format other than 1 gives an EmptyBlock rather than an exception.
                block = new EmptyBlock();
            }

            return block;
        }

        internal sealed class BlockReader : Block
        {
            readonly Coverage markCoverage , baseCoverage;
            readonly SymbolTable symbolTable;
            readonly ItemTable itemTable;

            public BlockReader(Coverage markCoverage, Coverage baseCoverage, SymbolTable symbolTable, ItemTable itemTable, LookupFlags flags) : base(flags)
            {
                this.markCoverage = markCoverage;
                this.baseCoverage  = baseCoverage;
                this.symbolTable  = symbolTable;
                this.itemTable  = itemTable;
            }

            /// <summary>
            /// Assumes the reader sits just past the format value, as CreateBlock leaves it.
            /// Example: offset 1000 with a mark coverage offset of 12 reads that coverage at 1012.
            /// </summary>
            public static BlockReader Open(BinaryFontReader reader, long offset, LookupFlags flags)
            {
                ushort markCoverageOffset = reader.nmz();
                ushort baseCoverageOffset = reader.nmz();
                ushort classCount = reader.nmy();
                ushort symbolTableOffset = reader.nmz();
                ushort itemTableOffset = reader.nmz();
                Coverage markCoverage = Coverage.baks(reader, offset + markCoverageOffset);
                Coverage baseCoverage = Coverage.baks(reader, offset + baseCoverageOffset);
                SymbolTable symbols = new SymbolTable(reader, offset + symbolTableOffset);
                ItemTable items = new ItemTable(reader, offset + itemTableOffset, classCount);
                return new BlockReader(markCoverage, baseCoverage, symbols, items, flags);
            }

            public override bool TryApplyFixup(IColorSpace colorSpace, vj context, epu items, ElementContent content, int index, int count)
            {
                int previousIndex;
                PageItem item;
                ushort itemId = items[index].bgnm();
                // Id 0 is rejected before any coverage lookup.
                if (itemId == 0)
                {
                    return false;
                }
                int markIndex = markCoverage.__n24a321d46b077fefdb1d235d(itemId);
                if (markIndex == -1)
                {
                    return false;
                }
                previousIndex = index;
                // Steps back from index - 1 over every item for which czk.ahyu is true or bgoi()
                // is positive. Example: at index 3, if item 2 is stepped over and item 1 is not,
                // previousIndex ends at 1.
                while ((previousIndex = previousIndex - 1) >= 0)
                {
                    item = items[previousIndex];
                    if (!czk.ahyu(colorSpace, item.bgnm(), item) && item.bgoi() <= 0)
                    {
                        break;
                    }
                }
                // -1 means nothing earlier qualified. At index 0 the loop body never runs.
                if (previousIndex < 0)
                {
                    return false;
                }
                int baseIndex;
                ushort previousId = items[previousIndex].bgnm();
                baseIndex = baseCoverage.__n24a321d46b077fefdb1d235d(previousId);
                if (baseIndex < 0)
                {
                    return false;
                }
                jbk symbol = symbolTable.anxv()[markIndex];
                // markIndex picks the symbol and baseIndex picks the row. The symbol's bysl value
                // then picks the record within that row's bxjt() array.
                TableRecord record = itemTable.aoed()[baseIndex].bxjt()[(int)symbol.bysl()];
                czk.ahys(colorSpace, items, index, record, symbol, previousIndex);
                return true;
            }
        }

    }
}

/*
 * Parses a single font's table directory and keeps the records sorted by tag, so that table data
 * can later be located by binary search. Read takes the version and table count the caller already
 * consumed, then reads the rest of the offset table and every table record. It moves the 'DSIG'
 * record out of the array into its own field and passes the remaining records to the constructor.
 * The constructor re-sorts them only when they are not already strictly ascending. The table
 * dictionary comes from the collection file when there is one; otherwise a new one is created.
 */
using System;
using System.Collections.Generic;
using GemBox.Collections;
using GemBox.Drawing.Text.Fonts.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

#nullable disable

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO
{
    internal sealed class TrueTypeOpenFontFile : TypedFontFile
    {
        internal readonly OffsetTable OffsetTable;
        internal readonly TableRecord[] TableRecords;
        internal readonly TableRecord DsigTableRecord;
        internal readonly IDictionary<uint, TrueTypeOpenFontTable> Tables;

        private TrueTypeOpenFontFile(FontFile file, OffsetTable offsetTable, TableRecord[] tableRecords,
            TableRecord dsigTableRecord, IDictionary<uint, TrueTypeOpenFontTable> tables) : base(file)
        {
            // Requires strictly ascending tags: the '>=' test also treats a repeated tag as
            // unsorted, so duplicates go through OrderByAndDistinct as well. An array of zero or
            // one record counts as sorted.
            var isSorted = true;
            if (tableRecords.Length != 0)
            {
                for (int i = 1; i < tableRecords.Length; i++)
                {
                    if (tableRecords[i - 1].tableTag >= tableRecords[i].tableTag)
                    {
                        isSorted = false;
                        break;
                    }
                }
            }

            if (!isSorted)
                tableRecords = tableRecords.OrderByAndDistinct();

            this.OffsetTable = offsetTable;
            this.TableRecords = tableRecords;
            this.DsigTableRecord = dsigTableRecord;
            this.Tables = tables;
        }

        internal static TrueTypeOpenFontFile Read(FontFile file, uint sfntVersion, ushort numTables, TrueTypeOpenReader reader)
        {
            var offsetTable = OffsetTable.Read(sfntVersion, numTables, reader);

            int dsigIndex = -1;
            uint dsigTag = 0x44534947; // 'DSIG'
            var tableRecords = new TableRecord[numTables];
            for (int i = 0; i < tableRecords.Length; i++)
            {
                var tableRecord = TableRecord.Read(reader);
                if (tableRecord.tableTag == dsigTag)
                    dsigIndex = i;
                tableRecords[i] = tableRecord;
            }

            // A default record, with every field zero, stands for the absence of a DSIG table.
            var dsigTableRecord = new TableRecord();

            // If several records carry the DSIG tag, only the last one found is extracted.
            // Removing it shifts the later records left by one and shrinks the array. Example:
            // [cmap, DSIG, glyf] becomes [cmap, glyf], with DSIG kept in dsigTableRecord.
            if (dsigIndex >= 0)
            {
                dsigTableRecord = tableRecords[dsigIndex];

                for (int i = dsigIndex + 1; i < tableRecords.Length; i++)
                    tableRecords[i - 1] = tableRecords[i];

                Array.Resize(ref tableRecords, tableRecords.Length - 1);
            }

            // The cast yields null for a file that is not a collection, and the null-coalescing
            // branch then gives the font its own empty dictionary.
            return new TrueTypeOpenFontFile(file, offsetTable, tableRecords, dsigTableRecord,
                ((object)file as TrueTypeOpenCollectionFontFile)?.Tables ?? new Dictionary<uint, TrueTypeOpenFontTable>());
        }
    }
}

/*
 * Represents a table under whatever tag it is given at construction. Its MaxMemoryDataLength of 0
 * makes ReadOnlyTable keep any non-empty table as a reference into the font file rather than in
 * memory.
 */
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

#nullable disable

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables
{
    internal sealed class NotSupportedTable : ReadOnlyTable
    {
        internal NotSupportedTable(uint tableTag)
        {
            this.TableTag = tableTag;
        }

        public override uint TableTag { get; }

        protected override bool IsShareable => true;

        protected override uint MaxMemoryDataLength => 0;
    }
}

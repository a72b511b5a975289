/*
 * Keeps the 'prep' table as raw bytes through ReadOnlyTable, without parsing it.
 */
namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables
{
    internal sealed class prepTable : ReadOnlyTable
    {
        internal static TrueTypeOpenFontTable Create() => new prepTable();

        public override uint TableTag => 0x70726570; // 'prep'

        protected override bool IsShareable => true;
    }
}

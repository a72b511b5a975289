/*
 * A SubtableWriterBase variant that allows entries to be reused and keeps two
 * byte-sequence-to-index maps, rebuilt whenever the base initializes its own maps; colour tables
 * come unchanged from the base.
 */
using System.Collections.Generic;

sealed class PaletteBuilder : SubtableWriterBase {
    internal PaletteBuilder(System.IO.Stream stream, ScopedCache cache, PdfDocument document) : base(stream, cache, document) { }

    Dictionary<ByteSequence, int> primaryEntries;
    Dictionary<ByteSequence, int> secondaryEntries;
    int firstIndex = -1;
    int secondIndex = -1;
    int thirdIndex = -1;
    int fourthIndex = -1;

	[System.Runtime.CompilerServices.SpecialName]
	protected override bool CanReuseEntries() => true;
    protected override void InitializeMaps() {
        // The base maps are set up first, and then both dictionaries are replaced, so any entries
        // from an earlier pass are dropped.
        base.InitializeMaps();

        primaryEntries = new Dictionary<ByteSequence, int>();
        secondaryEntries = new Dictionary<ByteSequence, int>();
    }

    protected override BoundsRange[] GetColorTables() {
        return base.GetColorTables();
    }
}

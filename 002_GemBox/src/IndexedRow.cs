using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Row over a byte table; the value for a code point is the byte stored at that code point's index.
/// </summary>
internal sealed class IndexedRow : TokenBase {
    private readonly ushort stride;
    private readonly byte[] indices;
    /// <summary>
    /// Initializes a new instance of the <see cref="IndexedRow"/> class.
    /// </summary>
    public IndexedRow(ushort stride, PlatformId kind, ushort generation, byte[] indices) : base(kind, generation, (ushort) 0) {
        this.stride = stride;
        this.indices = indices;
    }
    /// <summary>
    /// Gets the stride.
    /// </summary>
    public ushort Stride() {
        return stride;
    }
    /// <summary>
    /// Gets the indices.
    /// </summary>
    public byte[] Indices() {
        return indices;
    }
    /// <inheritdoc/>
    public override bool __neab7cf6e95e30ed509466d9f(CodePoint codePoint, out ushort value) {
        // An index past the table returns false with value 0 instead of throwing; bytes widen to
        // ushort, so values run 0 to 255.
        int index = codePoint.agka();
        if (index >= Indices().Length) {
            value = 0;
            return false;
        }
        value = Indices()[index];
        return true;
    }
    /// <inheritdoc/>
    public override IEnumerable<int> EnumerateIndices() {
        return Enumerable.Range(0, Indices().Length);
    }
    /// <summary>
    /// Reads the shared index data and creates a row for each entry.
    /// </summary>
    public static IEnumerable<IndexedRow> CreateRows(IEnumerable<TableEntry2> entries, ByteReader reader) {
        // Reading happens on the first enumeration, not on the call, and enumerating again reads
        // the stream again.
        ushort length = reader.lar();
        ushort stride = reader.lar();
        // For example, a length of 10 gives 4 index bytes.
        int count = length - 6;
        byte[] indices = reader.lbb(count);
        // Every row gets the same stride and the same indices array instance.
        foreach (TableEntry2 entry in entries)
            yield return new IndexedRow(stride, entry.GetKind(), entry.GetGeneration(), indices);
    }
}

/// <summary>
/// Holds a list of 16-bit words that maps an integer code to a number, loaded from a PDF value and
/// writable back as bytes. Load turns a name into the shared Identity instance, which maps each
/// code to itself, and turns a stream into words that ReadWords builds two bytes at a time.
/// WriteWords emits the same big-endian layout, so a sequence written and read back yields the same
/// words. Lookups through the indexer or TryGetIndex fall back to 0 past the end, and BuildIndexMap
/// gives the reverse direction.
/// </summary>
internal class WordSequence : EmptyLookup2 {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly System.Collections.Generic.IList<ushort> words;
    public WordSequence(System.Collections.Generic.IList<ushort> values) {
        words = values;
    }
    public static readonly WordSequence Identity = new WordSequence.Identity2();
    public static readonly BinarySequence Fallback = BinarySequence.Intern(StringTable.bvwc(-1061016479));
    /// <summary>
    /// Returns null for a null value and for any kind other than name or stream, and a name of any
    /// content gives Identity.
    /// </summary>
    public static WordSequence Load(PdfValue value) {
        if (value == null) {
            return null;
        }
        PdfStream stream;
        ValueKind kind = value.GetObjectKind();
        WordSequence result;
        switch (kind) {
        case ValueKind.Name:
            return Identity;
        case ValueKind.Stream:
            stream = (PdfStream)value;
            // The stream is read in decoded form, and the using block closes it even if reading
            // throws.
            using (System.IO.Stream input = stream.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default)) {
                result = ReadWords(input, stream.rrt());
            }
            break;
        default:
            return null;
        }
        return result;
    }
    public virtual ushort this[int index] {
        get {
            if (index >= words.Count) {
                return 0;
            }
            return words[index];
        }
    }
    public override bool TryGetIndex(int code, out int index) {
        if (code < words.Count) {
            index = words[code];
            return true;
        }
        index = 0;
        return false;
    }
    /// <summary>
    /// Each pair of bytes becomes one word, high byte first, so bytes 0x01 0x2C give 0x012C, which
    /// is 300. The capacity, when given, only presizes the list.
    /// </summary>
    internal static WordSequence ReadWords(System.IO.Stream input, System.Nullable<int> capacity) {
        System.Collections.Generic.List<ushort> list = capacity.HasValue ? new System.Collections.Generic.List<ushort>(capacity.Value) : new System.Collections.Generic.List<ushort>();
        int high;
        while ((high = input.ReadByte()) >= 0) {
            int low = input.ReadByte();
            list.Add((ushort)(high << 8 | low));
        }
        return new WordSequence(list.ToArray());
    }
    internal void WriteWords(System.IO.Stream output) {
        for (int i = 0; i < words.Count; i++) {
            ushort word = words[i];
            int high = word >> 8;
            int low = word & 255;
            output.WriteByte((byte)high);
            output.WriteByte((byte)low);
        }
    }
    /// <summary>
    /// Maps each nonzero word back to its position and skips zero words. For a repeated word the
    /// last position wins, so words [0, 5, 5] give {5: 2}.
    /// </summary>
    internal System.Collections.Generic.Dictionary<int, int> BuildIndexMap() {
        System.Collections.Generic.Dictionary<int, int> map = new System.Collections.Generic.Dictionary<int, int>();
        for (int i = 0; i < words.Count; i++) {
            ushort word = words[i];
            if (word > 0) {
                map[word] = i;
            }
        }
        return map;
    }
    /// <summary>
    /// Holds no words, so WriteWords writes nothing and BuildIndexMap returns an empty map, while
    /// lookups never fail and return the code unchanged.
    /// </summary>
    private sealed class Identity2 : WordSequence {
        public Identity2() : base(System.Array.Empty<ushort>()) {
        }
        public override ushort this[int index] {
            get {
                return (ushort)index;
            }
        }
        public override bool TryGetIndex(int code, out int index) {
            index = code;
            return true;
        }
    }
}

/// <summary>
/// Pairs the value from NameProvider.GetInstance() with an image encoder and a stream loader, and
/// adds a parser for 16-byte headers to the context's cache. It also wraps PDF dictionaries in two
/// typed field classes, provides a pool whose rentals can be zeroed on request, and builds
/// composite glyphs out of other glyphs. Each field class registers a dictionary factory in its
/// static constructor, keeps the dictionary as its only state and sets itself as the dictionary's
/// owner. Both field classes store default values as null instead of writing them.
/// CompositeGlyph.ReadComposite parses component records from a stream. Evaluate later looks up
/// each referenced glyph through its input, transforms it and joins all points and indices into one
/// result.
/// </summary>
internal sealed class ServiceRegistrar2 : ServiceRegistrarBase {
    public ServiceRegistrar2() {
    }
    /// <summary>
    /// The cache is fetched again for each call. The encoder and the loader are both passed the
    /// value from NameProvider.GetInstance(), which is also what FontHeaderParser returns when a
    /// header matches.
    /// </summary>
    public void Apply(RenderContext2 context) {
        context.GetCache().SetEncoder(NameProvider.GetInstance(), new ImageEncoder2());
        context.GetCache().SetLoader(NameProvider.GetInstance(), new StreamLoader());
        context.GetCache().AddParser(new FontHeaderParser());
    }
}
internal sealed partial class CheckBoxField : ObjectBase {
    /// <summary>
    /// Uses the same table entry as StateName and PageNumberField.StyleKey, typed as a PDF name and
    /// marked optional from PDF 1.0.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName StateKey = new VersionedName(StringTable.GetString(-1060729978), PdfObjectType.Name, 395, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName ValueKey = new VersionedName(StringTable.GetString(-1060730290), PdfObjectType.Name, 395, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly BinarySequence StateName = BinarySequence.Intern(StringTable.GetString(-1060729978));
    /// <summary>
    /// The only value SetChecked writes under StateKey.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly BinarySequence CheckedState = BinarySequence.Intern(StringTable.GetString(-1060730346));
    /// <summary>
    /// A static constructor runs before the type is first used, so the factory is registered before
    /// ObjectSource can be asked to wrap a dictionary as a CheckBoxField.
    /// </summary>
    static CheckBoxField() {
        ObjectSource.RegisterFactory(PdfObjectFactory.ForDictionary<CheckBoxField>(dictionary => new CheckBoxField(dictionary)));
    }
    /// <summary>
    /// Setting Owner links the dictionary back to this wrapper. The wrapper holds no other state,
    /// so every getter and setter reads or writes the dictionary directly.
    /// </summary>
    private CheckBoxField(PdfDictionary dictionary) {
        this.dictionary = dictionary;
        this.dictionary.Owner = this;
    }
    internal static CheckBoxField Create() {
        return new CheckBoxField(PdfDictionary.Create());
    }
    internal override ObjectSource Source {
        get {
            return dictionary;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfDictionary GetDictionary() {
        return dictionary;
    }
    /// <summary>
    /// Checking always writes CheckedState. Unchecking passes null instead of an explicit off name.
    /// </summary>
    public void SetChecked(bool value) {
        dictionary.SetValue(StateKey, value ? CheckedState : null);
    }
    /// <summary>
    /// Zero is passed as null, so only nonzero numbers are written. For example, 2.5 becomes
    /// NumericValue.Create(2.5), while 0 or -0 both compare equal to 0d and write null.
    /// </summary>
    public void SetNumericValue(double value) {
        dictionary.SetValue(ValueKey, value != 0d ? NumericValue.Create(value) : null);
    }
    /// <summary>
    /// True only when the box is unchecked and the numeric value is zero, the two states the
    /// setters above write as null.
    /// </summary>
    public bool IsEmpty() {
        return !IsChecked() && GetNumericValue() == 0d;
    }
}
internal sealed partial class PageNumberField : ObjectBase {
    /// <summary>
    /// Four optional keys with type code 383. StyleKey uses the same table entry as
    /// CheckBoxField.StateKey but a different type code.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName PrefixKey = new VersionedName(StringTable.GetString(-1060855105), PdfObjectType.Name, 383, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName StyleKey = new VersionedName(StringTable.GetString(-1060729978), PdfObjectType.Name, 383, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName TextKey = new VersionedName(StringTable.GetString(-1060729930), PdfObjectType.String, 383, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));
    /// <summary>
    /// Number-typed; SetStartValue leaves this entry null for the value 1.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName StartKey = new VersionedName(StringTable.GetString(-1061129676), PdfObjectType.Number, 383, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));
    static PageNumberField() {
        ObjectSource.RegisterFactory(PdfObjectFactory.ForDictionary<PageNumberField>(dictionary => new PageNumberField(dictionary)));
    }
    private PageNumberField(PdfDictionary dictionary) {
        this.dictionary = dictionary;
        this.dictionary.Owner = this;
    }
    internal override ObjectSource Source {
        get {
            return dictionary;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfDictionary GetDictionary() {
        return dictionary;
    }
    public static PageNumberField Create() {
        return new PageNumberField(PdfDictionary.Create());
    }
    /// <summary>
    /// Returns null when the dictionary or the entry is absent. A stored object of any other type
    /// than BinarySequence makes the cast throw InvalidCastException.
    /// </summary>
    public string Prefix {
        get {
            return ((BinarySequence)(object)dictionary?.GetValue(PrefixKey))?.ToString();
        }
    }
    /// <summary>
    /// Compares the stored name against the same five table entries that SetNumberingStyle writes.
    /// The comparison uses C# string equality, which is ordinal, so case must match exactly. Any
    /// other name, or no entry at all, gives None.
    /// </summary>
    public NumberingStyle GetNumberingStyle() {
        string style = ((BinarySequence)(object)dictionary?.GetValue(StyleKey))?.ToString();
        if (style == StringTable.GetString(-1060730258)) {
            return NumberingStyle.DecimalArabic;
        }
        if (style == StringTable.GetString(-1060717377)) {
            return NumberingStyle.UppercaseRoman;
        }
        if (style == StringTable.GetString(-1060724552)) {
            return NumberingStyle.LowercaseRoman;
        }
        if (style == StringTable.GetString(-1060730338)) {
            return NumberingStyle.UppercaseLetter;
        }
        if (style == StringTable.GetString(-1060729986)) {
            return NumberingStyle.LowercaseLetter;
        }
        return NumberingStyle.None;
    }
    /// <summary>
    /// None, and any enum value outside the five named cases, writes null. GetNumberingStyle
    /// likewise reports None when it finds no recognised name.
    /// </summary>
    public void SetNumberingStyle(NumberingStyle style) {
        PdfDictionary target = dictionary;
        BinarySequence value;
        switch (style) {
        case NumberingStyle.DecimalArabic:
            value = BinarySequence.Parse(StringTable.GetString(-1060730258));
            break;
        case NumberingStyle.UppercaseRoman:
            value = BinarySequence.Parse(StringTable.GetString(-1060717377));
            break;
        case NumberingStyle.LowercaseRoman:
            value = BinarySequence.Parse(StringTable.GetString(-1060724552));
            break;
        case NumberingStyle.UppercaseLetter:
            value = BinarySequence.Parse(StringTable.GetString(-1060730338));
            break;
        case NumberingStyle.LowercaseLetter:
            value = BinarySequence.Parse(StringTable.GetString(-1060729986));
            break;
        default:
            value = null;
            break;
        }
        target.SetValue(StyleKey, value);
    }
    public string Text {
        get {
            return ((PdfString)(object)dictionary?.GetValue(TextKey))?.ToString();
        }
        // Unlike the getter, the setter has no null-conditional on dictionary, and it passes value
        // to PdfString.Create unchanged.
        set {
            dictionary.SetValue(TextKey, PdfString.Create(value));
        }
    }
    /// <summary>
    /// Falls back to 1 when the dictionary or the entry is absent, matching SetStartValue, which
    /// omits 1. For example, no entry gives 1 and an entry of 5 gives 5.
    /// </summary>
    public int GetStartValue() {
        return ((PdfInteger)(object)dictionary?.GetValue(StartKey))?.GetValue() ?? 1;
    }
    /// <summary>
    /// Writing null for 1 leaves the default implicit. Every other value, including 0 and negative
    /// numbers, is written as a PdfInteger.
    /// </summary>
    public void SetStartValue(int value) {
        dictionary.SetValue(StartKey, value == 1 ? null : PdfInteger.Create(value));
    }
}
/// <summary>
/// Checks a fixed set of byte rules on the first 16 bytes of a buffer. Length reports that size to
/// callers.
/// </summary>
internal sealed class FontHeaderParser : IBufferParser {
    public FontHeaderParser() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Length() {
        return 16;
    }
    /// <summary>
    /// Returns the NameProvider instance when the header passes every check, and null otherwise.
    /// </summary>
    public IDocumentNode ParseRecord(System.ReadOnlySpan<byte> data) {
        if (!IsValidHeader(data)) {
            return null;
        }
        return NameProvider.GetInstance();
    }
    private bool IsValidHeader(System.ReadOnlySpan<byte> data) {
        // Spans shorter than 16 bytes are rejected at once, so the index reads below never go out
        // of range.
        if (data.Length >= Length()) {
            // Byte 1 must be 0 or 1. When it is 0, bytes 3 through 7 must also all be zero.
            if (data[1] != 0 && data[1] != 1) {
                return false;
            }
            // Byte 2 is cast to ImageCompression and must pass IsSimpleMode.
            if (!ColorMapTypeExtensions.IsSimpleMode((ImageCompression)data[2])) {
                return false;
            }
            if (data[1] == 0) {
                if (data[3] != 0 || data[4] != 0 || data[5] != 0 || data[6] != 0 || data[7] != 0) {
                    return false;
                }
            }
            // && binds tighter than ||, so this rejects the header when bytes 12 and 13 are both
            // zero or when bytes 14 and 15 are both zero. For example, 12=0, 13=5, 14=0, 15=0
            // passes the first pair but fails the second.
            if (data[12] == 0 && data[13] == 0 || data[14] == 0 && data[15] == 0) {
                return false;
            }
            return true;
        }
        return false;
    }
}
/// <summary>
/// Allocates fresh native memory for each rental and zeroes it only when asked to.
/// </summary>
internal sealed class ClearingMemoryAllocator : MemoryPool {
    private readonly int maxLength;
    /// <summary>
    /// Stored only so that GetMaxLength can report it.
    /// </summary>
    public ClearingMemoryAllocator(int maxLength) {
        this.maxLength = maxLength;
    }
    protected internal override int GetMaxLength() {
        return maxLength;
    }
    /// <summary>
    /// Each call allocates a new NativeMemoryOwner. HasAllFlags requires Clean to be set, and other
    /// flags may be set alongside it. Without Clean the span is not cleared, so callers that need
    /// zeros must pass Clean.
    /// </summary>
    public override System.Buffers.IMemoryOwner<T> RentCore<T>(int length, AllocationMode mode = AllocationMode.None) {
        NativeMemoryOwner<T> owner = NativeMemoryOwner<T>.Allocate(length);
        if (EnumHelper.HasAllFlags(mode, AllocationMode.Clean)) {
            owner.GetSpan().Clear();
        }
        return owner;
    }
}
internal sealed class CompositeGlyph : PdfFunction {
    private readonly GlyphTransform transform;
    private readonly CompositeGlyph.CompositeComponent[] components;
    private readonly System.ReadOnlyMemory<byte> instructions;
    /// <summary>
    /// ToArray copies the sequence once, so Evaluate iterates a fixed array and later changes to
    /// the source sequence have no effect.
    /// </summary>
    public CompositeGlyph(System.Collections.Generic.IEnumerable<CompositeGlyph.CompositeComponent> components, GlyphTransform transform, System.ReadOnlyMemory<byte> instructions) {
        this.components = System.Linq.Enumerable.ToArray<CompositeGlyph.CompositeComponent>(components);
        this.transform = transform;
        this.instructions = instructions;
    }
    /// <summary>
    /// Each component's glyph is transformed by its own matrix. The composite's own transform and
    /// instructions are attached to the combined result, not taken from the components.
    /// </summary>
    public override FunctionResult Evaluate(FunctionInput input) {
        int index;
        System.Collections.Generic.List<GlyphPoint> points = new System.Collections.Generic.List<GlyphPoint>();
        System.Collections.Generic.List<ushort> indices = new System.Collections.Generic.List<ushort>();
        for (index = 0; index < components.Length; index++) {
            ushort offset;
            CompositeGlyph.CompositeComponent component = components[index];
            FunctionResult result = FunctionResult.Copy(input.GetGlyph(component.GetGlyphIndex()));
            System.Numerics.Matrix3x2 matrix = component.GetTransform();
            FunctionResult.Transform(ref result, in matrix);
            // Offsets this component's indices by the number of points already collected, so they
            // still point at this component's points. For example, with components of 4 and 3
            // points, the second component's index 0 becomes 4.
            offset = (ushort)points.Count;
            points.AddRange((System.Collections.Generic.IEnumerable<GlyphPoint>)result.GetPoints());
            foreach (ushort pointIndex in result.GetIndices()) {
                indices.Add((ushort)(pointIndex + offset));
            }
        }
        return new FunctionResult(points, indices, transform, instructions, true);
    }
    /// <summary>
    /// Reads records until one lacks MoreComponents. The flags of that last record alone decide
    /// whether an instruction block follows. Each record supplies a glyph index, two arguments that
    /// become the translation, and an optional scale read as F2Dot14 values, which are 2.14
    /// fixed-point numbers.
    /// </summary>
    public static CompositeGlyph ReadComposite(BinaryStreamReader reader, in GlyphTransform transform) {
        ComponentFlags flags;
        System.Collections.Generic.List<CompositeGlyph.CompositeComponent> components = new System.Collections.Generic.List<CompositeGlyph.CompositeComponent>();
        byte[] instructions;
        float scale;
        ushort glyphIndex;
        System.Numerics.Matrix3x2 matrix;
        ushort instructionLength;
        do {
            flags = (ComponentFlags)reader.ReadUInt16();
            glyphIndex = reader.ReadUInt16();
            int dx, dy;
            ReadArguments(reader, flags, out dx, out dy);
            matrix = System.Numerics.Matrix3x2.Identity;
            matrix.Translation = new System.Numerics.Vector2((float)dx, (float)dy);
            // Only the first matching scale form is read, in this order: uniform scale, separate x
            // and y scale, then 2x2 matrix. If no scale flag is set, the matrix stays identity
            // apart from its translation.
            if ((flags & ComponentFlags.WeHaveAScale) != 0) {
                scale = reader.ReadF2Dot14();
                matrix.M11 = scale;
                matrix.M22 = scale;
            } else if ((flags & ComponentFlags.WeHaveXAndYScale) != 0) {
                matrix.M11 = reader.ReadF2Dot14();
                matrix.M22 = reader.ReadF2Dot14();
            } else if ((flags & ComponentFlags.WeHaveATwoByTwo) != 0) {
                matrix.M11 = reader.ReadF2Dot14();
                matrix.M12 = reader.ReadF2Dot14();
                matrix.M21 = reader.ReadF2Dot14();
                matrix.M22 = reader.ReadF2Dot14();
            }
            components.Add(new CompositeGlyph.CompositeComponent(glyphIndex, flags, matrix));
        } while ((flags & ComponentFlags.MoreComponents) != 0);
        // Defaults to an empty array, so the composite never holds null instruction bytes.
        instructions = System.Array.Empty<byte>();
        if ((flags & ComponentFlags.WeHaveInstructions) != 0) {
            instructionLength = reader.ReadUInt16();
            instructions = reader.ReadBytes(instructionLength);
        }
        return new CompositeGlyph(components, transform, (System.ReadOnlyMemory<byte>)instructions);
    }
    /// <summary>
    /// Two flags pick the format: Args1And2AreWords selects 16-bit or 8-bit values, and
    /// ArgsAreXYValues selects signed reads over unsigned ones. For example, the byte 0xFF reads as
    /// -1 when signed and 255 when unsigned.
    /// </summary>
    public static void ReadArguments(BinaryStreamReader reader, ComponentFlags flags, out int first, out int second) {
        if ((flags & ComponentFlags.Args1And2AreWords) != 0) {
            if ((flags & ComponentFlags.ArgsAreXYValues) != 0) {
                first = reader.ReadInt16();
                second = reader.ReadInt16();
                return;
            }
            first = reader.ReadUInt16();
            second = reader.ReadUInt16();
            return;
        }
        if ((flags & ComponentFlags.ArgsAreXYValues) != 0) {
            first = reader.ReadSByte();
            second = reader.ReadSByte();
            return;
        }
        first = reader.ReadByte();
        second = reader.ReadByte();
    }
    /// <summary>
    /// Immutable record of one component: the glyph it refers to, its raw flags and the matrix
    /// built while reading it.
    /// </summary>
    internal readonly struct CompositeComponent {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ushort glyphIndex;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ComponentFlags flags;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Numerics.Matrix3x2 transform;
        public CompositeComponent(ushort glyphIndex, ComponentFlags flags, System.Numerics.Matrix3x2 transform) {
            this.glyphIndex = glyphIndex;
            this.flags = flags;
            this.transform = transform;
        }
        public ushort GetGlyphIndex() {
            return glyphIndex;
        }
        public ComponentFlags GetFlags() {
            return flags;
        }
        public System.Numerics.Matrix3x2 GetTransform() {
            return transform;
        }
    }
}

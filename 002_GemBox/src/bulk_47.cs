/*
 * Holds several internal helpers for bidirectional text analysis, cursor access to packed bytes,
 * path tessellation and stroking, pixel conversion dispatch, numeric lookup tables, and PDF
 * saving. TextRunAnalysis classifies each code point of a run once and then serves the class,
 * bracket type and bracket pair arrays through read-only slices. PathTessellator works in a
 * coordinate space scaled up by 1000 and converts back on output. PdfWriterCore decides whether a
 * save is needed and, only in that case, sorts the document's indirect objects into added,
 * modified, referenced and unchanged lists. It then gives object numbers to objects that lack a
 * cross-reference entry, drawing first on entries from the previous section.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed class TextRunAnalysis
{
    /// <summary>
    /// Cleared on each Analyze call but never filled by the methods shown here.
    /// </summary>
    readonly List<int> indexes = new List<int>();

    private sbyte baseLevel;
    private bool hasBracketPairs;
    private bool hasIsolateControls;
    private bool hasEmbeddingControls;
    private bool hasRightToLeft;
    /// <summary>
    /// Parallel per-code-point arrays, resized together in Analyze so that index i in each one
    /// describes input element i.
    /// </summary>
    private GrowableBuffer<BidiClass2> classes;
    private GrowableBuffer<BracketType> pairTypes;
    private GrowableBuffer<int> pairValues;
    private GrowableBuffer<BidiClass2> savedClasses;
    private GrowableBuffer<BracketType> savedPairTypes;
    public ReadOnlyBuffer<BidiClass2> ClassList;
    public ReadOnlyBuffer<BracketType> PairTypeList;
    public ReadOnlyBuffer<int> PairValueList;
    public GrowableBuffer<sbyte> LevelBuffer;

    public TextRunAnalysis()
    {
        classes = new GrowableBuffer<BidiClass2>();
        pairTypes = new GrowableBuffer<BracketType>();
        pairValues = new GrowableBuffer<int>();
    }

    public sbyte BaseLevel()
    {
        return this.baseLevel;
    }

    public bool HasBracketPairs()
    {
        return this.hasBracketPairs;
    }

    public bool HasIsolateControls()
    {
        return this.hasIsolateControls;
    }

    public bool HasEmbeddingControls()
    {
        return this.hasEmbeddingControls;
    }

    /// <summary>
    /// Treats a as code points and b as the base level. It resets every flag, so results from an
    /// earlier call never carry over. Reading a zero-length input leaves all flags false and the
    /// slices empty.
    /// </summary>
    public void Analyze(ReadOnlyBuffer<int> a, sbyte b)
    {
        this.classes.SetCount(a.ahdy());
        this.pairTypes.SetCount(a.ahdy());
        this.pairValues.SetCount(a.ahdy());
        this.indexes.Clear();
        this.baseLevel = b;
        this.hasBracketPairs = false;
        this.hasIsolateControls = false;
        this.hasEmbeddingControls = false;
        this.hasRightToLeft = false;
        for (int i = 0; i < a.ahdy(); ++i)
        {
            // Each code point is looked up once, and that one result feeds both the class lookup
            // and the bracket lookup below.
            uint c = BidiCharacterTable.adnm(a[i]);
            BidiClass2 e = BidiCharacterTable.adnn(c);
            this.classes[i] = e;
            switch (e)
            {
                case BidiClass2.b:
                case BidiClass2.c:
                    this.hasRightToLeft = true;
                    break;
                case BidiClass2.o:
                case BidiClass2.p:
                case BidiClass2.q:
                case BidiClass2.r:
                case BidiClass2.s:
                    this.hasIsolateControls = true;
                    break;
                case BidiClass2.t:
                case BidiClass2.u:
                case BidiClass2.v:
                case BidiClass2.w:
                    this.hasEmbeddingControls = true;
                    break;
            }
            BracketType i2 = BidiCharacterTable.adno(c);
            this.pairTypes[i] = i2;
            switch (i2)
            {
                // For this bracket type the pair value comes from the table's paired code point.
                // For BracketType.c it is the code point itself, so the two sides of a pair
                // produce the same value.
                case BracketType.o:
                    {
                        this.pairValues[i] = NormalizeBracket(BidiCharacterTable.adnp(c));
                        this.hasBracketPairs = true;
                    }
                    break;
                case BracketType.c:
                    {
                        this.pairValues[i] = NormalizeBracket(a[i]);
                        this.hasBracketPairs = true;
                    }
                    break;
            }
        }
        // The slices are taken after the loop so they cover the buffers at their final size.
        this.ClassList = this.classes.AsSlice();
        this.PairTypeList = this.pairTypes.AsSlice();
        this.PairValueList = this.pairValues.AsSlice();
    }

    /// <summary>
    /// Bracket pairs alone do not require reordering. Only isolate or embedding controls, or the
    /// right-to-left classes, do.
    /// </summary>
    public bool RequiresReordering()
    {
        return this.hasIsolateControls || this.hasEmbeddingControls || this.hasRightToLeft;
    }

    /// <summary>
    /// Maps 12296 to 9001 and 12297 to 9002 and passes every other value through. Either form of
    /// these brackets therefore gives the same pair value.
    /// </summary>
    private static int NormalizeBracket(int a)
    {
        switch (a)
        {
            case 12296:
                return 9001;
            case 12297:
                return 9002;
            default:
                return a;
        }
    }

    public int Count()
    {
        return this.classes.GetCount();
    }

    /// <summary>
    /// Snapshots only classes and pair types; pair values are not saved. The saved buffers are
    /// created on first use and reused afterwards.
    /// </summary>
    public void SaveState()
    {
        if (this.savedClasses == null)
        {
            this.savedClasses = new GrowableBuffer<BidiClass2>();
            this.savedPairTypes = new GrowableBuffer<BracketType>();
        }

        this.savedClasses.Clear();
        this.savedClasses.Append(this.classes.AsSlice());
        this.savedPairTypes.Clear();
        this.savedPairTypes.Append(this.pairTypes.AsSlice());
    }

    /// <summary>
    /// SaveState must have run first, since the saved buffers are null until then. The buffers are
    /// copied back in place, not replaced.
    /// </summary>
    public void RestoreState()
    {
        this.classes.Clear();
        this.classes.Append(this.savedClasses.AsSlice());
        this.pairTypes.Clear();
        this.pairTypes.Append(this.savedPairTypes.AsSlice());
    }

    /// <summary>
    /// Reuses one level buffer across calls. It is cleared and then given a gap of a entries, and
    /// that gap is returned.
    /// </summary>
    public ReadOnlyBuffer<sbyte> CreateLevels(int a)
    {
        if (this.LevelBuffer == null)
        {
            this.LevelBuffer = new GrowableBuffer<sbyte>();
        }
        this.LevelBuffer.Clear();
        return this.LevelBuffer.AppendGap(a, false);
    }
}

/// <summary>
/// Walks a byte array four bits at a time, high nibble first. A shift of 4 means the high nibble
/// and a shift of 0 means the low nibble. With the default arguments the cursor starts at the high
/// nibble of byte 0.
/// </summary>
internal struct NibbleCursor : IBitSource, IBitCursor
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte[] bytes;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int index;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int shift;

    /// <summary>
    /// Initializes a new instance of the <see cref="NibbleCursor"/> structure.
    /// </summary>
    internal NibbleCursor(byte[] a, int b = 0, int c = 4)
    {
        this.bytes = a;
        this.index = b;
        this.shift = c;
    }

    /// <summary>
    /// For byte 0xA7 this yields 0xA at shift 4 and 0x7 at shift 0.
    /// </summary>
    public int CurrentNibble() { return this.bytes[this.index] >> this.shift & 15; }

    public void SetCurrentNibble(int a)
    {
        // The mask clears the current nibble and keeps the other one. The new value is then ORed
        // in; a zero needs only the clear.
        var b = 15 << this.shift;
        var c = this.bytes[this.index] & ~b;
        if (a != 0)
            c |= a << this.shift;
        this.bytes[this.index] = (byte)c;
    }

    /// <summary>
    /// Writes the specified value into the remaining nibbles of the current byte.
    /// </summary>
    public void FillNibbles(int a)
    {
        // At the low nibble this writes once and steps to the next byte. At the high nibble
        // nothing is written.
        while (this.shift != 4)
        {
            this.SetCurrentNibble(a);
            this.MoveForward();
        }
    }

    /// <summary>
    /// Moving forward from the high nibble goes to the low nibble of the same byte. From the low
    /// nibble it goes to the next byte's high nibble. MoveBackward reverses this.
    /// </summary>
    public void MoveForward()
    {
        if (shift == 0)
        {
            this.index += 1;
            this.shift = 4;
        }
        else
        {
            this.shift -= 4;
        }
    }

    public void MoveBackward()
    {
        if (shift == 4)
        {
            this.index -= 1;
            this.shift = 0;
        }
        else
        {
            this.shift += 4;
        }
    }

    public void SkipToNextByte()
    {
        // If the cursor already sits at a high nibble, it stays where it is.
        if (this.shift != 4)
        {
            this.index += 1;
            // The shift is set to 4, which is the high-nibble position.
            this.shift = 4;
        }
    }

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898293742), CurrentNibble(), BinaryFormat.ToBinaryString(CurrentNibble(), 4));
}

/// <summary>
/// Reads and writes 16-bit big-endian values and advances two bytes per step. Each access needs
/// index + 1 to be inside the array.
/// </summary>
internal struct BigEndianCursor : IBitCursor
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte[] bytes;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int index;

    /// <summary>
    /// Initializes a new instance of the <see cref="BigEndianCursor"/> structure.
    /// </summary>
    internal BigEndianCursor(byte[] a, int b = 0)
    {
        this.bytes = a;
        this.index = b;
    }

    /// <summary>
    /// Bytes 0x12 and 0x34 read as 0x1234, which is 4660.
    /// </summary>
    public int CurrentValue() { return this.bytes[this.index] << 8 | this.bytes[this.index + 1]; }

    public void SetCurrentValue(int a)
    {
        // The casts keep only the low 16 bits of a, with the high byte stored first.
        this.bytes[this.index] = (byte)(a >> 8);
        this.bytes[this.index + 1] = (byte)a;
    }

    public void MoveForward() => this.index += 2;
    public void MoveBackward() => this.index -= 2;
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898293742), CurrentValue(), BinaryFormat.ToBinaryString(this.bytes[this.index + 1], 8) + ResourceStrings.ResolveString(1898377685) + BinaryFormat.ToBinaryString(this.bytes[this.index], 8));
}

internal sealed class ValueInitializer : RecordFactory2
{
    private readonly PathData pathData;
    public ValueInitializer(PathData a) => this.pathData = a;
    /// <summary>
    /// The glyph map argument is not used. A box equal to default is treated as unset; it is then
    /// computed from the path's items and stored, so later calls reuse it.
    /// </summary>
    public override PathData Convert(IGlyphMap a)
    {
        if (this.pathData.GetTransform() == default(BoundingBox))
        {
            this.pathData.SetTransform(BoundingBox.FromPoints(this.pathData.GetItems()));
        }
        return this.pathData;
    }
}

internal sealed class PathTessellator
{
    private readonly PathRasterizer rasterizer;

    /// <summary>
    /// The rasterizer is created once per instance, and every call shares it.
    /// </summary>
    public PathTessellator(float a = 2f, float b = 0.25f) => rasterizer = new PathRasterizer(a, b, false, false);

    public DrawOptions Tessellate(float a, Matrix3x2 b)
    {
        PolylineList c = new PolylineList();
        // The width is scaled by 1000 to match the scale that Draw applies to points. Output
        // points are divided by 1000 below to return to the caller's units.
        rasterizer.akel(a * 1000f, b, c);
        // Empty output gives the RunSequence result, a single polyline gives one ShapeGroup, and
        // more than one gives a CompositePath with one ShapeGroup per polyline.
        if (c.Count == 0)
            return RunSequence.aytu();
        if (c.Count == 1)
        {
            PointList a2 = c[0];
            var a3 = new elv[a2.Count];
            for (int i = 0; i < a2.Count; i++) a3[i] = (elv)(a2[i] / 1000f);
            return new ShapeGroup(a3);
        }
        else
        {
            ShapeGroup[] array = new ShapeGroup[c.Count];
            for (int j = 0; j < c.Count; j++)
            {
                PointList points = c[j];
                var array2 = new elv[points.Count];
                for (int k = 0; k < points.Count; k++) array2[k] = (elv)(points[k] / 1000f);
                array[j] = new ShapeGroup(array2);
            }
            DrawOptions[] a4 = array;
            return new CompositePath(a4);
        }
    }

    public void Draw(ReadOnlySpan<elv> a, LineJoin2 b, CapKind c)
    {
        var list = new PointList(a.Length);
        // A point (0.5, 1.25) enters the rasterizer as (500, 1250).
        for (int i = 0; i < a.Length; i++) list.Add((Vector2)a[i] * 1000f);
        rasterizer.akej(list, b, c);
    }

    public void Draw(DrawOptions a, LineJoin2 b, CapKind c)
    {
        Guard2.RequireNotNull<DrawOptions>(a, ResourceStrings.ResolveString(1898438979));
        // Each curve is stroked separately through the rasterizer in turn.
        foreach (IEnabledState s2 in a.GetCurves())
        {
            Draw(s2, b, c);
        }
    }

    private void Draw(IEnabledState a, LineJoin2 b, CapKind c)
    {
        ReadOnlySpan<elv> memory = a.__naca0001117b7d8cb69adda2a().Span;
        // A curve whose IsEnabled returns true is drawn with CapKind.Joined in place of the
        // caller's cap.
        Draw(memory, b, a.IsEnabled() ? CapKind.Joined : c);
    }
}

internal sealed partial class PixelConverter
{
    static PixelConverter()
    {
        uhm = new PixelColor(255);
        uhn = new PixelColor(0);
    }

    public static void Convert<TPixel>(ImageCache a, ImageBuffer<TPixel> b, PooledReadStream c, ColorMode d, SampleFormat e) where TPixel : unmanaged, IPixel<TPixel>
    {
        // Grayscale and Rgb each split on whether the samples are Byte. Any other color mode goes
        // to uht whatever the sample format.
        if (d == ColorMode.Grayscale)
            if (e == SampleFormat.Byte)
                uhp<TPixel>(a, b, c);
            else
                uhq<TPixel>(a, b, c);
        else if (d == ColorMode.Rgb)
            if (e == SampleFormat.Byte)
                uhr<TPixel>(a, b, c);
            else
                uhs<TPixel>(a, b, c);
        else
            uht<TPixel>(a, b, c);
    }
}

internal abstract class LookupTable : TextRunBase
{
    protected internal int precision;
    public int[] values;

    /// <summary>
    /// The values array has one slot per entry of the count passed to the base class.
    /// </summary>
    protected internal LookupTable(int a, int b) : base(null, a)
    {
        this.values = new int[a];
        this.precision = b;
    }

    protected internal LookupTable(GlyphIndexTable a, int b, int c) : base(a, b)
    {
        this.precision = c;
        this.values = new int[b];
    }

    public override string ToString()
    {
        var sb = new StringBuilder(ResourceStrings.ResolveString(1898395742));
        sb.Append(ResourceStrings.ResolveString(1898396664) + this.precision.ToString());
        sb.Append(ResourceStrings.ResolveString(1898396652) + this.Index.ToString());
        return sb.Append(']').ToString();
    }

    public virtual string DumpTable()
    {
        var a = new StringBuilder(ResourceStrings.ResolveString(1898395716) + TextRunBase.NewLine);
        a.Append(ResourceStrings.ResolveString(1898395652) + this.precision.ToString() + TextRunBase.NewLine);
        var i = 0;
        // Prints Index / 10 full rows of ten values and then one row of Index % 10 values. With
        // Index 23 it prints rows labelled 0 and 10, then a row labelled 20 holding 3 values. A
        // multiple of ten still prints a final, empty row label.
        for (; i < this.Index / 10; i++)
        {
            a.Append(ResourceStrings.ResolveString(1898395696) + (10 * i).ToString() + ResourceStrings.ResolveString(1898395691));
            var j = 0;
            for (; j < 10; j++) a.Append(this.values[10 * i + j].ToString() + ResourceStrings.ResolveString(1898437289));
            a.Append(TextRunBase.NewLine);
        }
        a.Append(ResourceStrings.ResolveString(1898395696) + (10 * i).ToString() + ResourceStrings.ResolveString(1898395691));
        for (var j = 0; j < this.Index % 10; j++) a.Append(this.values[10 * i + j].ToString() + ResourceStrings.ResolveString(1898437289));
        a.Append(TextRunBase.NewLine + TextRunBase.NewLine);
        return a.ToString();
    }

    /// <summary>
    /// A size of 1 selects DenseTable; any other size selects CurveSampler.
    /// </summary>
    public static LookupTable Create(GlyphIndexTable a, int b, int c) => a.size == 1 ? new DenseTable(a, b, c) : new CurveSampler(a, b, c);

    public int GetValue(int a) => this.values[a];
}

internal abstract class PdfWriterCore : PdfWriterBase
{
    /// <summary>
    /// Set by the save check below. The four object lists are filled only while this flag is true,
    /// and the overrides that walk them test it first.
    /// </summary>
    private bool modified;
    private IList<PdfIndirectObject> addedObjects;
    private IList<PdfIndirectObject> modifiedObjects;
    private IList<PdfIndirectObject> referencedObjects;
    private IList<PdfIndirectObject> unchangedObjects;

    internal PdfWriterCore(PdfDocument a, DocumentContext b) : base(a, b)
    {
    }

    protected bool IsModified() => modified;

    private void SetModified(bool a)
    {
        modified = a;
    }

    protected IList<PdfIndirectObject> AddedObjects
    {
        get { return addedObjects; }
        private set { addedObjects = value; }
    }

    protected IList<PdfIndirectObject> ModifiedObjects
    {
        get { return modifiedObjects; }
        private set { modifiedObjects = value; }
    }

    protected IList<PdfIndirectObject> ReferencedObjects
    {
        get { return referencedObjects; }
        private set { referencedObjects = value; }
    }

    protected IList<PdfIndirectObject> UnchangedObjects
    {
        get { return unchangedObjects; }
        private set { unchangedObjects = value; }
    }

    private bool IsTableReplaced()
    {
        // Compares references only. The result is true when the section the document holds is not
        // the same object as its document's reader.
        return !((object)GetDocument().brch.bqxw == (object)GetDocument().brch.bqxw.GetDocument().GetReader());
    }

    /// <summary>
    /// Stores the full-save result before returning, so the later steps of the save see the same
    /// decision.
    /// </summary>
    protected sealed override bool __n1adad2424fe16cb79daad5da()
    {
        this.SetModified(NeedsFullSave(GetDocument()));
        if (IsModified())
            return true;

        return IsTableReplaced();
    }

    protected override void ApplySignature()
    {
        PdfVersion b1 = GetEncryptionVersion(out PdfName aa, out int c1);
        // d is computed before the version is raised. The second test therefore compares the
        // encryption version with the document's original version.
        var d = b1.CompareTo(this.GetDocument().Version);
        if (d > 0)
            this.GetDocument().Version = b1;
        if (aa != null && d >= 0)
            this.GetDocument().bpas(aa, b1, c1);
        base.ApplySignature();
    }

    protected override void PrepareIdentityAndInfo()
    {
        if (this.IsModified())
        {
            base.PrepareIdentityAndInfo();
            if (this.GetSaveOptions().UpdateDateInformation)
                this.GetDocument().Info.ModificationDate = this.GetSaveTime();
            // Runs only on a modified save, which is why the object lists stay null otherwise.
            // WriteObjects and CollectReferences read those lists without checking, so they depend
            // on this having run.
            this.InitializeObjectLists();
        }
    }

    /// <summary>
    /// Reuses the parent dictionary's indirect object from the previous section when it exists (b
    /// false). Otherwise it clones the dictionary into a new indirect object stored under ParentKey
    /// in this section (b true). It returns null with b false when there is no dictionary.
    /// </summary>
    protected PdfIndirectObject GetOrAddObject(XrefSection p, out bool b)
    {
        PdfIndirectObject a;
        if (antl().GetDictionary() != null)
        {
            a = p.Previous.Entries.GetParentDictionary().GetIndirect();
            if (a != null)
            {
                b = false;
                return a;
            }
            b = true;
            a = PdfIndirectObject.Create((PdfBasicObject)antl().GetDictionary().Clone(false));
            p.Entries.__n2a5275d552407d10342adf28().booi(PageTreeNode.ParentKey, a);
            return a;
        }
        b = false;
        return null;
    }

    protected sealed override void __nf8317bac1c3dbcabba819cf2()
    {
        if (this.IsModified())
        {
            EnumerableExtensions.ForEachItem(this.AddedObjects, a => a.SetChildrenShallow());
            EnumerableExtensions.ForEachItem(this.ModifiedObjects, a => a.SetChildrenShallow());
            EnumerableExtensions.ForEachItem(this.ReferencedObjects, a => a.SetChildrenShallow());
            EnumerableExtensions.ForEachItem(this.UnchangedObjects, a => a.SetChildrenShallow());
        }
    }

    protected sealed override void DebugCheckAfterSave()
    {
        if (this.IsModified())
        {
            // Added and unchanged objects have their child state cleared; modified and referenced
            // objects have it reset.
            EnumerableExtensions.ForEachItem(this.AddedObjects, a => a.ClearChildrenState());
            EnumerableExtensions.ForEachItem(this.ModifiedObjects, a => a.ResetChildrenState());
            EnumerableExtensions.ForEachItem(this.ReferencedObjects, a => a.ResetChildrenState());
            EnumerableExtensions.ForEachItem(this.UnchangedObjects, a => a.ClearChildrenState());
        }
    }

    protected sealed override PdfDocumentParser CreateEncryptor() => null;
    protected sealed override PdfHeader CreateDecryptor() => null;

    protected XrefSection GetCurrentTable()
    {
        // Reads from the reader's section unless that section was replaced, in which case the
        // document's own section is truncated and returned.
        if (!IsTableReplaced())
            return antl().GetReader();
        return GetDocument().brch.bqxw.Truncate();
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||. Either flag one is set, or both bhbg() and flag two hold.
    /// </summary>
    private static bool IsSelectiveSave(PdfDocument a) => a.SaveOptions.GetOptionFlagOne() || a.brch.bhbg() && a.SaveOptions.GetOptionFlagTwo();

    /// <summary>Initializes <see cref="AddedObjects"/>, <see cref="ModifiedObjects"/>, <see cref="ReferencedObjects"/> and <see cref="UnchangedObjects"/>.</summary>
    private void InitializeObjectLists()
    {
        if (IsSelectiveSave(this.GetDocument()))
        {
            // Called before traversal, matching the same order used in NeedsFullSave.
            this.GetDocument().brch.bhbw();
            using (var reachable = this.GetDocument().GetDictionary().CreateTraversalContext(true))
            {
                var addedBuilder = new List<PdfIndirectObject>();
                var modifiedBuilder = new List<PdfIndirectObject>();
                var unchangedBuilder = new List<PdfIndirectObject>();
                foreach (PdfIndirectObject current in this.GetDocument().brch)
                {
                    // Objects the traversal from the root dictionary does not reach go to
                    // AddedObjects. Reachable ones are split by their dirty state.
                    if (!reachable.Contains(current))
                    {
                        addedBuilder.Add(current);
                    }
                    else if (current.IsDirty())
                    {
                        modifiedBuilder.Add(current);
                    }
                    else
                    {
                        unchangedBuilder.Add(current);
                    }
                }
                this.AddedObjects = addedBuilder.AsReadOnly();
                this.ModifiedObjects = modifiedBuilder.AsReadOnly();
                this.ReferencedObjects = reachable.Where(a => a.HasNoXref()).ToList().AsReadOnly();
                this.UnchangedObjects = unchangedBuilder.AsReadOnly();
            }
        }
        else
        {
            // In this branch AddedObjects is always empty. Only objects reached from dirty objects
            // feed the referenced list, since nothing else is traversed into.
            var modifiedBuilder = new List<PdfIndirectObject>();
            var unchangedBuilder = new List<PdfIndirectObject>();
            using (var reachable = this.GetDocument().GetDictionary().CreateTraversalContext(false))
            {
                foreach (PdfIndirectObject current in this.GetDocument().brch)
                {
                    if (current.IsDirty())
                    {
                        modifiedBuilder.Add(current);
                        current.TraverseInto(reachable, false);
                    }
                    else
                    {
                        unchangedBuilder.Add(current);
                    }
                }
                this.AddedObjects = EmptyList<PdfIndirectObject>.axjn;
                this.ModifiedObjects = modifiedBuilder.AsReadOnly();
                this.ReferencedObjects = reachable.Where(a => a.HasNoXref()).ToList().AsReadOnly();
                this.UnchangedObjects = unchangedBuilder.AsReadOnly();
            }
        }
    }

    /// <summary>
    /// Uses the same split as InitializeObjectLists. When this returns false, the modified list in
    /// both branches, the added list in the selective branch, and the referenced list (computed
    /// over the root traversal) in that branch all come out empty.
    /// </summary>
    internal static bool NeedsFullSave(PdfDocument a)
    {
        if (a.GetDictionary().IsDirty())
        {
            return true;
        }

        if (IsSelectiveSave(a))
        {
            a.brch.bhbw();
            using (var reachable = a.GetDictionary().CreateTraversalContext(true))
            {
                if (a.brch.Any(o => !reachable.Contains(o) || o.IsDirty()))
                {
                    return true;
                }
                if (reachable.Any(o => o.HasNoXref()))
                {
                    return true;
                }
            }
        }
        else if (a.brch.Any(o => o.IsDirty()))
        {
            return true;
        }

        return false;
    }

    protected int WriteObjects(IEnumerable<PdfIndirectObject> a, XrefSection p, out int b)
    {
        // Referenced objects come before the caller's objects, so they are the first ones paired
        // with reusable numbers.
        return WriteObjects(this.ReferencedObjects.Concat(a), this.AddedObjects, p, this.GetSaveOptions(), out b);
    }

    protected List<bzm> CollectReferences(int a, int b, XrefSection c)
    {
        // The capacity covers every list plus a and one more entry; the list may hold fewer.
        var references = new List<bzm>(1 + this.AddedObjects.Count + this.ModifiedObjects.Count + this.ReferencedObjects.Count + a);
        IEnumerable<PdfIndirectObjectIdentifier> d = this.GetDocument().brch.bhbs(this.AddedObjects.Where(f => !f.HasNoXref()));
        int firstObjNumber;
        // A negative b, which matches the -1 that WriteObjects reports when no free entry was
        // used, falls back to the first entry's object number in c, or to 0 if c has none.
        if (b < 0)
        {
            fxv f = c.EnumerateEntries().FirstOrDefault();
            if (f == null)
            {
                firstObjNumber = 0;
            }
            else
            {
                firstObjNumber = f.ObjectNumber();
            }
        }
        else
        {
            firstObjNumber = b;
        }
        references.AddRange(bzm.EnumerateFreeEntries(d, firstObjNumber));
        return references;
    }

    protected void RegisterStructure(XrefSection a)
    {
        this.Writer.aifb(a.GetEndOffset());
    }

    private static int WriteObjects(IEnumerable<PdfIndirectObject> a, IEnumerable<PdfIndirectObject> b, XrefSection c, PdfSaveOptions d, out int e)
    {
        // When the section's cross-reference type is not 0, only placeholder objects are offered
        // old numbers.
        bool onlyLatest = c.CrossReferenceType() != 0;
        // Each Where is evaluated lazily at its own step, so HasNoXref reflects what the earlier
        // steps already assigned. Objects that were given numbers drop out of later steps.
        if (d.GetOptionFlagThree())
            AssignReusedObjects(a.Where(o => o.HasNoXref() && (!onlyLatest || o.IsPlaceholder())), WithReusableGeneration(b));
        e = d.GetOptionFlagFour() ? AssignFreeEntries(a.Where(o => o.HasNoXref() && (!onlyLatest || o.IsPlaceholder())), c.Previous.EnumerateEntries()) : -1;
        if (d.GetOptionFlagFive())
            AssignEntryIndexes(a.Where(o => o.HasNoXref()), c.Previous.EnumerateEntryIndexes());
        // Whatever still lacks an entry is numbered starting at the previous section's entry
        // count.
        return PdfWriterBase.NumberObjects(a.Where(o => o.HasNoXref()), c.Previous.GetEntryCount());
    }

    private static IEnumerable<PdfIndirectObject> WithReusableGeneration(IEnumerable<PdfIndirectObject> a)
    {
        // Objects at generation 65534 or above are left out of reuse.
        return a.Where(b => b.Id.GenerationNumber < 65534);
    }

    private static void AssignReusedObjects(IEnumerable<PdfIndirectObject> a, IEnumerable<PdfIndirectObject> b)
    {
        using (var firstEnumerator = a.GetEnumerator())
        using (var secondEnumerator = b.GetEnumerator())
            while (firstEnumerator.MoveNext() && secondEnumerator.MoveNext())
            {
                PdfIndirectObject first = firstEnumerator.Current;
                PdfIndirectObject second = secondEnumerator.Current;
                second.Store.bhbr(second, first);
            }
    }

    private static int AssignFreeEntries(IEnumerable<PdfIndirectObject> a, IEnumerable<fxv> b)
    {
        var num = -1;
        using (var enumerator = a.GetEnumerator())
        using (var enumerator2 = b.GetEnumerator())
            while (enumerator.MoveNext() && enumerator2.MoveNext())
            {
                var indirectObject = enumerator.Current;
                var entry = enumerator2.Current;
                // The next free number is read before the entry is cleared. The method returns the
                // value from the last pair, or -1 when nothing was paired.
                num = entry.GetNextFreeNumber();
                entry.Clear();
                indirectObject.Store.bhbn(indirectObject, entry);
            }
        return num;
    }

    private static void AssignEntryIndexes(IEnumerable<PdfIndirectObject> a, IEnumerable<int> b)
    {
        using (var enumerator = a.GetEnumerator())
        using (var enumerator2 = b.GetEnumerator())
            while (enumerator.MoveNext() && enumerator2.MoveNext())
            {
                var indirectObject = enumerator.Current;
                var num = enumerator2.Current;
                indirectObject.Store.bhbn(indirectObject, num);
            }
    }
}

/*
 * Groups glyphs whose transformed quads resemble a set of reference quads into inclusive index
 * runs, converts XYZ colours to CIE L*u*v*, and stores style, PDF operator, metadata value and
 * formula-name objects. SectorChain walks, rewrites and frees a linked chain of storage sectors,
 * where -2 marks an empty chain or its end. The storage object returns each sector's successor,
 * and both the nested writer and the enumerator hand every sector they touch to a ChainTracker.
 * Writes first reuse the sectors already in the chain, then append new ones, and on Close free
 * whatever old sectors were not reused.
 */
using System;
internal static class SimilarRunFinder
{
    /// <summary>
    /// Appends to b one inclusive IndexRange per run of consecutive glyphs scoring at least 0.2;
    /// when c is true the list is emptied first, otherwise runs are added after its existing
    /// entries. Example: scores 0.5, 0.1, 0.3, 0.4 give (0,0) and (2,3).
    /// </summary>
    private static void FindSimilarRuns(dje_zFQSSGYADBE4Y4SKN8LXMWPCDJAQGU5J52XTG7D3E_ejd.IPageView<ContentStream> a, System.Collections.Generic.IList<SimilarRunFinder.IndexRange> b, bool c)
    {
        if (c)
        {
            b.Clear();
        }
        // d is the start index of the open run, or -1 when none is open; e counts glyphs and is
        // the current glyph index.
        int d = -1;
        int e = 0;
        // The reference quads are materialised once as point arrays so each glyph is compared
        // against the same set without re-enumerating a.cywg().
        System.Numerics.Vector2[][] f = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select<QuadPoints, System.Numerics.Vector2[]>(a.cywg(), (QuadPoints k) =>
        {
            return System.Linq.Enumerable.ToArray(k.dakw());
        }));
        System.Numerics.Vector2[] g;
        using (GlyphCollection2.GlyphEnumerator h = a.cywd().ddcz().CreateCursor())
        {
            while (h.MoveNext())
            {
                QuadPoints i = h.Current.__n50eedc9c05c86273183d5958();
                // The glyph's quad is passed by ref through a.cywe().aypi before its points are
                // taken, so it is compared after that call has updated it.
                a.cywe().aypi(ref i);
                g = System.Linq.Enumerable.ToArray(i.dakw());
                if (ComputeSimilarity(f, g) >= 0.2)
                {
                    if (d == -1)
                    {
                        d = e;
                    }
                }
                else
                {
                    // A low score closes the open run at the previous glyph, e - 1.
                    if (d != -1)
                    {
                        b.Add(new SimilarRunFinder.IndexRange(d, e - 1));
                        d = -1;
                    }
                }
                e++;
            }
        }
        // After the loop a run still open reaches the last glyph; with d == 0 every glyph matched
        // and the single range is (0, e - 1).
        if (d == 0)
        {
            b.Add(new SimilarRunFinder.IndexRange(0, e - 1));
            return;
        }
        else
        {
            if (d != -1)
            {
                b.Add(new SimilarRunFinder.IndexRange(d, e - 1));
            }
        }
    }
    /// <summary>
    /// Returns 1 as soon as one reference quad satisfies PointFactory.bpjc(quad, point, true) for
    /// every point of b, which also happens for an empty b when a has any quad. Otherwise it
    /// returns the largest bpjb(quad, b) / bpjd(b) over all quads, and 0 when a is empty.
    /// </summary>
    private static double ComputeSimilarity(System.Numerics.Vector2[][] a, System.Numerics.Vector2[] b)
    {
        int d;
        System.Numerics.Vector2[][] e = a;
        for (d = 0; d < e.Length; d++)
        {
            System.Numerics.Vector2[] c = e[d];
            if (System.Linq.Enumerable.Count(b, j => PointFactory.bpjc(c, j, true)) == b.Length)
            {
                return 1d;
            }
        }
        double f = 0d;
        float g;
        // The divisor depends only on b, so it is computed once outside the loop.
        float h = PointFactory.bpjd(b);
        foreach (System.Numerics.Vector2[] i in a)
        {
            g = PointFactory.bpjb(i, b) / h;
            if (f < g)
            {
                f = g;
            }
        }
        return f;
    }
    private readonly struct IndexRange
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly int End;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly int Start;
        /// <summary>
        /// Start and End are both inclusive indices.
        /// </summary>
        public IndexRange(int a, int b)
        {
            Start = a;
            End = b;
        }
        public int Length()
        {
            // Inclusive count: Start 2, End 3 gives 2.
            return End - Start + 1;
        }
    }
}
/// <summary>
/// Converts CIE XYZ to L*u*v* relative to a white point, which defaults to
/// ColorVector2.DefaultColorSpace.
/// </summary>
internal sealed class LuvConverter
{
    private readonly Point3D whitePoint;
    public LuvConverter() : this(ColorVector2.DefaultColorSpace)
    {
    }
    public LuvConverter(Point3D a)
    {
        whitePoint = a;
    }
    public Point3D WhitePoint()
    {
        return whitePoint;
    }
    /// <summary>
    /// L* comes from Y relative to the white point's Y, and u*, v* come from the sample's
    /// chromaticity minus the white point's, scaled by 13·L*.
    /// </summary>
    public ColorVector2 ToLuv(in Point3D a)
    {
        float b;
        float c = a.Y / WhitePoint().Y;
        float d, e;
        float f = ComputeU(in a);
        float g = ComputeV(in a);
        float h, i;
        Point3D j = WhitePoint();
        h = ComputeU(in j);
        j = WhitePoint();
        i = ComputeV(in j);
        // Above the CIE threshold (6/29)³ a cube root is used, below it the linear slope 24389/27.
        // Example: ratio 1 gives 116·1 − 16 = 100, and ratio 0.005 gives 903.2963·0.005 ≈ 4.52.
        b = c > 0.008856452f ? 116f * System.MathF.Pow(c, 0.3333333f) - 16f : 903.2963f * c;
        // A NaN or negative lightness is clamped to 0.
        if (float.IsNaN(b) || b < 0f)
        {
            b = 0f;
        }
        d = 13f * b * (f - h);
        e = 13f * b * (g - i);
        // Black input (X = Y = Z = 0) makes ComputeU and ComputeV divide 0 by 0; the NaN survives
        // the 0·NaN product, so it is replaced with 0 here.
        if (float.IsNaN(d))
        {
            d = 0f;
        }
        if (float.IsNaN(e))
        {
            e = 0f;
        }
        return new ColorVector2(b, d, e, WhitePoint());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static float ComputeU(in Point3D a)
    {
        // u' chromaticity: 4X / (X + 15Y + 3Z).
        return 4f * a.X / (a.X + 15f * a.Y + 3f * a.Z);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static float ComputeV(in Point3D a)
    {
        // v' chromaticity: 9Y / (X + 15Y + 3Z).
        return 9f * a.Y / (a.X + 15f * a.Y + 3f * a.Z);
    }
}
internal sealed class LineWidthStyle : StyleBase
{
    private readonly float lineWidth;
    /// <summary>
    /// The width is both turned into the base style by StyleFactory.bgvh and kept so LineWidth can
    /// return it.
    /// </summary>
    public LineWidthStyle(float a) : base(StyleFactory.bgvh(a))
    {
        lineWidth = a;
    }
    public float LineWidth()
    {
        return lineWidth;
    }
}
internal sealed class DefaultStyle : StyleBase
{
    public DefaultStyle() : base(StyleFactory.bgur())
    {
    }
}
internal readonly struct SegmentRef
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ElementId Key;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly PointRef Start;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly PointRef End;
    public SegmentRef(ElementId a, PointRef b, PointRef c)
    {
        Key = a;
        Start = b;
        End = c;
    }
}
/// <summary>
/// Stateless PDF content writer for the save-graphics-state operator; writing emits it through the
/// OperandWriter and ignores the operands, and reading is delegated to OperatorFactory.wuo.
/// </summary>
internal sealed class DefaultOperator : IContentWriter
{
    public DefaultOperator()
    {
    }
    public ContentOperator GetOperator() => ContentOperator.SaveState;
    public PdfOperatorCategory GetGlyphSource() => PdfOperatorCategory.SpecialGraphicsState;
    public int GetOffset() => 135;
    public void WriteEntry(OperandList a, OperandWriter b)
    {
        b.__n68f316d7deed21ed52e43557();
    }
    public OperatorResult ReadEntry(OperandList a)
    {
        return OperatorFactory.wuo(this, a);
    }
}
internal class MemoryItemSource : ContextType
{
    private readonly System.ReadOnlyMemory<ColorValue3> items;
    private readonly BlendSettings options;
    public MemoryItemSource(System.ReadOnlyMemory<ColorValue3> a) : this(a, new BlendSettings())
    {
    }
    /// <summary>
    /// Both arguments are checked by Guard before being stored; the one-argument overload supplies
    /// a new BlendSettings.
    /// </summary>
    public MemoryItemSource(System.ReadOnlyMemory<ColorValue3> a, BlendSettings b)
    {
        Guard.rqd(a.Length, 0, StringTable.GetLabel(-535579999));
        Guard.NotNull(b, StringTable.GetLabel(-535608852));
        items = a;
        options = b;
    }
    public BlendSettings Options
    {
        get
        {
            return options;
        }
    }
}
internal sealed class NamedValue : Expression
{
    private string name;
    public NamedValue(string a)
    {
        name = a;
    }
    public string GetName()
    {
        return name;
    }
    /// <summary>
    /// Builds the runtime type name, a label from StringTable, the name and a closing bracket.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder a = new System.Text.StringBuilder(64);
        a.Append(GetType().Name).Append(StringTable.GetLabel(-535622967));
        a.Append(name);
        a.Append(']');
        return a.ToString();
    }
}
internal sealed class LongValue : ValueBase<uint>
{
    public LongValue(ArraySourceFactory<uint> a) : base(a)
    {
    }
    public LongValue(ValueSource2 a) : base(a)
    {
    }
    private LongValue(LongValue a) : base(a)
    {
    }
    public override DataKind ValueType() => DataKind.Long;
    protected override string FormatText() => __nd3bfda5b48ee5c2cd89bf8c2().ToString(System.Globalization.CultureInfo.InvariantCulture);
    /// <summary>
    /// The base class gets the first chance to take the value. Otherwise only a non-negative int is
    /// accepted and stored as uint, for example 5 becomes 5u; -1, or any other type, returns false.
    /// </summary>
    public override bool __ne4b571595a759992b48eeed1(object a)
    {
        if (base.__ne4b571595a759992b48eeed1(a))
        {
            return true;
        }
        if (a is int a2)
        {
            if (a2 >= 0L)
            {
                __n0bd2bb87ba89b3f79a30373a((uint) a2);
                return true;
            }
            return false;
        }
        return false;
    }
    public override IRecordNode Clone() => new LongValue(this);
}
internal sealed class RationalValue : RationalBase<Rational>
{
    public RationalValue(ArraySourceFactory<Rational[]> a) : base(a)
    {
    }
    public RationalValue(ValueSource2 a) : base(a)
    {
    }
    private RationalValue(RationalValue a) : base(a)
    {
    }
    public override DataKind ValueType() => DataKind.Rational;
    /// <summary>
    /// A Fraction array is applied all-or-nothing through SetFractions. A single Fraction always
    /// reports true, even when it is skipped; any other type falls through to false.
    /// </summary>
    public override bool __ne4b571595a759992b48eeed1(object a)
    {
        if (base.__ne4b571595a759992b48eeed1(a))
        {
            return true;
        }
        if (a is Fraction[] a2)
        {
            return SetFractions(a2);
        }
        else if (a is Fraction a3)
        {
            if (a3.GetNumerator() >= 0 && a3.GetDenominator() >= 0)
            {
                // Ignore invalid rational numbers.
                __n0bd2bb87ba89b3f79a30373a(new[] { new Rational((uint) a3.GetNumerator(), (uint) a3.GetDenominator()) });
            }

            return true;
        }

        return false;
    }
    public override IRecordNode Clone() => new RationalValue(this);
    /// <summary>
    /// Rejects the whole array if any numerator or denominator is negative, so nothing is stored
    /// partly. An empty array passes the check and stores an empty Rational array.
    /// </summary>
    private bool SetFractions(Fraction[] a)
    {
        if (System.Array.FindIndex(a, e => e.GetNumerator() < 0 || e.GetDenominator() < 0) > -1)
        {
            return false;
        }

        Rational[] b = new Rational[a.Length];

        for (int c = 0; c < a.Length; c++)
        {
            Fraction d = a[c];
            b[c] = new Rational((uint) d.GetNumerator(), (uint) d.GetDenominator());
        }

        __n0bd2bb87ba89b3f79a30373a(b);
        return true;
    }
}
internal sealed class FormulaCellValue : FormulaReference
{
    /// <summary>
    /// Only the three-argument constructor sets this, so Owner returns null for values made with
    /// two arguments.
    /// </summary>
    private readonly GemBox.Spreadsheet.ExcelFile formulaContext;
    internal readonly string Formula;
    internal FormulaCellValue(GemBox.Spreadsheet.ExcelFile a, string b) : base(a)
    {
        Formula = b;
    }
    internal FormulaCellValue(GemBox.Spreadsheet.ExcelFile a, string b, GemBox.Spreadsheet.ExcelFile c) : this(a, b)
    {
        formulaContext = c;
    }
    public override NameKind Target() => NameKind.ConstantOrFormula;
    public override object Value() => Formula;
    internal override GemBox.Spreadsheet.ExcelFile Owner() => formulaContext;
    /// <summary>
    /// Equality and GetHashCode both use only File and Formula, keeping equal instances hashed
    /// alike; formulaContext plays no part.
    /// </summary>
    public override bool Equals(object a)
    {
        var b = a as FormulaCellValue;
        return b != null && EqualsCore(b);
    }
    private bool EqualsCore(FormulaCellValue a)
    {
        return this == a || a != null && File == a.File && System.Object.Equals(Formula, a.Formula);
    }
    public override int GetHashCode()
    {
        return HashBuilder.Combine(HashCodeExtensions.SafeHashCode(File), HashCodeExtensions.SafeHashCode(Formula));
    }
    public override GemBox.Spreadsheet.CellRange Range() => null;
    public override string __n2424047c07da8e709cddbe82(IFormulaWriter a) => a.WriteOperator(this);
    public override string Format(IFormulaWriter a, GemBox.Spreadsheet.ExcelCell b) => a.WriteOperator(this);
}
/// <summary>
/// Enumerating yields the chain's blocks in link order; writing replaces its contents through a
/// single cached ChainWriteStream.
/// </summary>
internal sealed class SectorChain : System.Collections.Generic.IEnumerable<Block>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private RootStorage storage;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int startSector;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IO.MemoryStream writeStream;
    public SectorChain(RootStorage a, int b)
    {
        storage = a;
        startSector = b;
    }
    public SectorChain(RootStorage a)
    {
        storage = a;
        // -2 here means the chain has no sector yet; enumeration throws until a write gives it a
        // start sector.
        startSector = -2;
    }
    public int GetStartSector()
    {
        return startSector;
    }
    public System.Collections.Generic.IEnumerator<Block> GetEnumerator()
    {
        return GetChainEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetChainEnumerator();
    }
    public System.Collections.Generic.IEnumerator<Block> GetChainEnumerator()
    {
        if (startSector == -2)
        {
            throw new System.InvalidOperationException(StringTable.GetLabel(-535708296));
        }
        return new SectorChain.ChainEnumerator(this, startSector);
    }
    /// <summary>
    /// Closing the stream is what trims leftover sectors and ends the chain after the written data.
    /// </summary>
    public void WriteBytes(byte[] a)
    {
        System.IO.Stream b = OpenWriteStream();
        b.Write(a, 0, a.Length);
        b.Close();
    }
    public System.IO.Stream OpenWriteStream()
    {
        if (writeStream == null)
        {
            writeStream = new ChainWriteStream(this);
        }
        return writeStream;
    }
    public void ReleaseChain()
    {
        ChainTracker a = storage.__n77a805fe78afa5599e12d8dd();
        ReleaseChainWith(a);
    }
    /// <summary>
    /// Each sector's successor is read before its link is overwritten with -1; reversing these two
    /// calls would lose the rest of the chain. The chain ends up empty, with startSector -2.
    /// </summary>
    internal void ReleaseChainWith(ChainTracker a)
    {
        int b = startSector;
        while (b != -2)
        {
            int c = b;
            a.pec(c);
            b = storage.__n78d791500c7cfb98ed3159ba(c);
            storage.__nd159b1ab4784eafcf1b5c680(c, -1);
        }
        startSector = -2;
    }
    internal sealed class ChainWriteStream : System.IO.MemoryStream
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Block currentBlock;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ChainTracker tracker;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int previousSector;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int nextSector;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private byte[] singleByte = new byte[1];
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private SectorChain owner;
        /// <summary>
        /// Writing starts at the chain's existing first sector, so old sectors are overwritten
        /// before new ones are allocated.
        /// </summary>
        protected internal ChainWriteStream(SectorChain a)
        {
            owner = a;
            tracker = a.storage.__n77a805fe78afa5599e12d8dd();
            previousSector = -2;
            nextSector = a.startSector;
        }
        /// <summary>
        /// Keeps the current block while its aguv() returns true. Otherwise it takes the next old
        /// sector, or, once those are used up (-2), allocates one, links the previous sector to it
        /// and marks it as the end with -2.
        /// </summary>
        protected void AdvanceSector()
        {
            if (currentBlock != null && currentBlock.aguv())
            {
                return;
            }
            int a = nextSector;
            if (a == -2)
            {
                a = owner.storage.__n0871a4c196d1a3053a2389d8();
                tracker.pec(a);
                nextSector = -2;
                if (previousSector != -2)
                {
                    owner.storage.__nd159b1ab4784eafcf1b5c680(previousSector, a);
                }
                owner.storage.__nd159b1ab4784eafcf1b5c680(a, -2);
                // The first sector allocated for an empty chain becomes its start sector.
                if (owner.startSector == -2)
                {
                    owner.startSector = a;
                }
            }
            else
            {
                tracker.pec(a);
                nextSector = owner.storage.__n78d791500c7cfb98ed3159ba(a);
            }
            // previousSector is updated last so the next allocation links from this sector.
            currentBlock = owner.storage.__nac68fa4d5e0bfc1986d1f3c6(a);
            previousSector = a;
        }
        public void WriteByte(int a)
        {
            // The one-byte buffer is reused across calls instead of allocating per byte.
            singleByte[0] = (byte)a;
            Write(singleByte, 0, singleByte.Length);
        }
        public override void Write(byte[] a, int b, int c)
        {
            // The b + c < 0 test catches offset plus count overflowing int.
            if (b < 0 || b > a.Length || c < 0 || b + c > a.Length || b + c < 0)
            {
                throw new System.IndexOutOfRangeException();
            }
            if (c == 0)
            {
                return;
            }
            // Each pass writes at most currentBlock.aguu() bytes. Example: with 1000 bytes and a
            // first block reporting 512, it writes 512 and then 488 into the next sector.
            do
            {
                AdvanceSector();
                int d = System.Math.Min(currentBlock.aguu(), c);
                currentBlock.agvh(a, b, d);
                b += d;
                c -= d;
            } while (c > 0);
        }
        /// <summary>
        /// Old sectors from nextSector on were not reused, so they are released through the same
        /// tracker; the last written sector is then marked as the end with -2.
        /// </summary>
        public override void Close()
        {
            SectorChain a = new SectorChain(owner.storage, nextSector);
            a.ReleaseChainWith(tracker);
            owner.storage.__nd159b1ab4784eafcf1b5c680(previousSector, -2);
            base.Close();
        }
    }
    internal sealed class ChainEnumerator : System.Collections.Generic.IEnumerator<Block>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ChainTracker tracker;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int currentSector;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Block current;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private SectorChain owner;
        /// <summary>
        /// An IOException while getting the tracker is rethrown as a plain Exception carrying only
        /// its message.
        /// </summary>
        public ChainEnumerator(SectorChain a, int b)
        {
            owner = a;
            currentSector = b;
            try
            {
                tracker = a.storage.__n77a805fe78afa5599e12d8dd();
            }
            catch (System.IO.IOException e)
            {
                throw new System.Exception(e.Message);
            }
        }
        public bool HasSector()
        {
            if (currentSector == -2)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the block and advances like MoveNext, but it does not change Current and throws
        /// once the chain has ended.
        /// </summary>
        public Block ReadNext()
        {
            if (currentSector == -2)
            {
                throw new System.IndexOutOfRangeException(StringTable.GetLabel(-535708402));
            }
            try
            {
                tracker.pec(currentSector);
                Block b = owner.storage.__n7374936692ca196c0fdf9f7e(currentSector);
                currentSector = owner.storage.__n78d791500c7cfb98ed3159ba(currentSector);
                return b;
            }
            catch (System.IO.IOException c)
            {
                throw new ChainException(c.Message);
            }
        }
        public void ResetChain()
        {
            throw new System.NotImplementedException(StringTable.GetLabel(-535708326));
        }
        // Properties
        public Block Current
        {
            get
            {
                return current;
            }
        }
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return current;
            }
        }
        // Implemented methods
        void System.Collections.IEnumerator.Reset()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Current holds the block read by the latest successful MoveNext; reaching -2 returns
        /// false without changing it.
        /// </summary>
        bool System.Collections.IEnumerator.MoveNext()
        {
            if (currentSector == -2)
            {
                return false;
            }
            try
            {
                // Get next index in queue.
                tracker.pec(currentSector);
                current = owner.storage.__n7374936692ca196c0fdf9f7e(currentSector);
                // The successor is read after the block, and an IOException from either call
                // becomes a ChainException.
                currentSector = owner.storage.__n78d791500c7cfb98ed3159ba(currentSector);
                return true;
            }
            catch (System.IO.IOException c)
            {
                throw new ChainException(c.Message);
            }
        }
        public void Dispose()
        {
        }
    }
}

/*
 * Holds several small helpers for rendering and serialization: service registration, a lowercased
 * name/value pair, a list of items read until an end marker, a numeric operand function, a base
 * for layout metrics, a soft-hyphen inserter and a byte-word rotator. The largest piece,
 * SoftHyphenator, works as a visitor. It walks a chain of scene containers and copies the text of
 * accepted runs into one buffer, recording where each run starts. It then asks a hyphenator for
 * the buffer's culture for break positions and maps them back past removed pattern matches.
 * Finally it splits the affected runs to insert hyphen runs. Each InsertSoftHyphens call resets
 * the buffer, run list, culture and context, so one instance cannot serve overlapping passes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Binds a primary and a fallback service, both keyed by SignatureProviderFactory.GetInstance(),
/// and then adds a PNG detector, using a separate Binder() call on the context for each step.
/// </summary>
internal sealed class ServiceRegistrar : ServiceRegistrarBase
{
    public ServiceRegistrar()
    {
    }

    public void Register(RenderContext2 a)
    {
        a.Binder().Bind(SignatureProviderFactory.GetInstance(), new ServiceA());
        a.Binder().BindFallback(SignatureProviderFactory.GetInstance(), new ServiceB());
        a.Binder().BindDetector(new PngDetector());
    }
}

internal sealed class NormalizedName
{
    private readonly string name;

    private readonly string value;

    private readonly bool flagged;

    public NormalizedName(string n, string v) : this(n, v, false)
    {
    }

    public NormalizedName(string n, string v, bool i)
    {
        name = n.ToLowerInvariant();
        // The name is lowercased first because PreservedNames is compared ordinally. Values of
        // preserved names keep their case and all other values are lowercased. A null n throws,
        // and a null v throws unless the name is preserved.
        value = PreservedNames.Contains(LowerName()) ? v : v.ToLowerInvariant();
        flagged = i;
    }

    /// <summary>
    /// The case-sensitive ordinal lookup works because the constructor lowercases the name before
    /// checking it.
    /// </summary>
    private static readonly HashSet<string> PreservedNames = new HashSet<string>(StringComparer.Ordinal)
    {
        StringTable.Get(-1060905437),
        StringTable.Get(-1060905462),
        StringTable.Get(-1060878709),
        StringTable.Get(-1060905448)
    };

    public string LowerName()
    {
        return name;
    }

    public string CanonicalValue()
    {
        return value;
    }

    public bool IsFlagged()
    {
        return flagged;
    }

    /// <summary>
    /// Returns a System.String that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        // The text is what DeclarationWriter writes for this instance with no options, so ToString
        // shows the serialized declaration form.
        using (var num = new StringWriter())
        {
            (new DeclarationWriter(num, WriterOptions.None)).WriteDeclaration(this);
            return num.ToString();
        }
    }
}

internal sealed class ItemList2 : CloneableBase<ItemList2>
{
    private IList<ListItem> items = new List<ListItem>();

    public ItemList2()
    {
    }

    /// <summary>
    /// Read stops at this marker, which has an empty name and the value 15; matching goes through
    /// MarkerComparer.
    /// </summary>
    private static readonly FieldDescriptor<ushort>.Descriptor EndMarker = new FieldDescriptor<ushort>.Descriptor(string.Empty, 15);

    public IList<ListItem> GetItems()
    {
        return items;
    }

    public void SetItems(IList<ListItem> value)
    {
        items = value;
    }

    /// <summary>
    /// Builds two items, each named from a parsed footer record string and given a font value; the
    /// extra locals are only aliases of the same list and objects.
    /// </summary>
    public static ItemList2 CreateDefault()
    {
        var d = new ItemList2();
        var d1 = d;
        var a = new List<ListItem>();
        var a1 = a;
        var sans = new ListItem
        {
            Name = FooterRecord.Parse(StringTable.Get(-1061034913))
        };
        sans.SetFont(ValueFactory.Create(StringTable.Get(-1061034580)));
        a1.Add(sans);
        var serif = a;
        var serif1 = new ListItem
        {
            Name = FooterRecord.Parse(StringTable.Get(-1061034551))
        };
        serif1.SetFont(ValueFactory.Create(StringTable.Get(-1061034530)));
        serif.Add(serif1);
        d1.SetItems(a);
        return d;
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A copy of the current instance.
    /// </returns>
    public override ItemList2 DeepCopy()
    {
        var a = new ItemList2();
        // The copy gets a new List filled through each item's own DeepCopy, so it never shares
        // this instance's list object.
        a.SetItems(GetItems().Select(item => item.DeepCopy()).ToList());
        return a;
    }

    public override void Read(ExtendedBinaryReader reader)
    {
        // Each pass reads one marker and stops at the first marker that matches EndMarker; any
        // other marker is followed by an item. Items are appended to the current list, so reading
        // into a non-empty instance adds to it, and a read-only list set through SetItems would
        // throw.
        while (!MarkerComparer.Matches(reader.ReadMarker(), EndMarker))
        {
            GetItems().Add(CloneableBase<ListItem>.ReadFrom(reader));
        }
    }

    public override void Write(RecordWriter a)
    {
        // Writes each item in list order and writes no EndMarker itself.
        foreach (var val in GetItems())
        {
            val.Write(a);
        }
    }
}

internal sealed class NumberFunction : ColorFunctionBase
{
    public NumberFunction()
    {
    }

    public ColorSpace5 Kind => ColorSpace5.Numeric;

    public GraphicsState GraphicsState => GraphicsState.GeneralGraphicsState;

    public int Code => 135;

    public void Emit(ContentOperandList a, OperandSink b)
    {
        // The cast throws if operand 0 is not a NumericValue, so the operand check in Evaluate is
        // what rejects other kinds.
        b.PushNumber(((NumericValue)a[0]).GetDouble());
    }

    public ErrorInfo Evaluate(ContentOperandList a)
    {
        return OperatorFactory.CheckOperands(this, a, ValueKind.Number);
    }
}

internal abstract class LayoutMetrics
{
    public int Left;

    public int Top;

    public int Right;

    public int Bottom;

    public LayoutAnchor Anchor;

    public int Offset;

    public int Spacing;

    public int HeightScale;

    public int WidthScale;

    public int Order;

    public int Phase;

    public int Count;

    public abstract int GetKind();

    public abstract object GetValue();

    public abstract void SetValue(object value);

    /// <summary>
    /// Scale, Ratio and DecayRate start at 1, while all integer fields start at 0.
    /// </summary>
    public float Scale = 1f;

    public double Ratio = 1d;

    public double DecayRate = 1d;

    protected LayoutMetrics()
    {
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
    {
        var kindText = string.Empty;
        // Kind 2 and any kind not listed leave kindText empty.
        switch (GetKind())
        {
            case 0:
                kindText = StringTable.Get(-1060660442);
                break;
            case 1:
                kindText = StringTable.Get(-1060660430);
                break;
            case 3:
                kindText = StringTable.Get(-1060660474);
                break;
            case 4:
                kindText = StringTable.Get(-1060660460);
                break;
        }
        // The fields appear in the order Left, Top, Bottom, Right, not in declaration order.
        return StringTable.Get(-1060648639) + Left + StringTable.Get(-1060652280) + Top + StringTable.Get(-1060671170) + Bottom + StringTable.Get(-1060705800) + Right + StringTable.Get(-1060671220) + Offset + StringTable.Get(-1060652272) + Spacing + StringTable.Get(-1060671232) + HeightScale + StringTable.Get(-1060660088) + WidthScale + StringTable.Get(-1060671211) + Scale + StringTable.Get(-1060671134) + Ratio + StringTable.Get(-1060671159) + DecayRate + StringTable.Get(-1060660065) + kindText + StringTable.Get(-1060671141) + Order + StringTable.Get(-1060670812) + Phase + StringTable.Get(-1060670793) + Count;
    }
}

internal sealed partial class SoftHyphenator
{
    private readonly Func<CultureInfo, Hyphenator> hyphenatorFactory;

    private readonly Dictionary<CultureInfo, Hyphenator> hyphenators;

    /// <summary>
    /// Holds the concatenated text of the current pass; hyphen positions and the offsets in src
    /// index into it.
    /// </summary>
    private readonly StringBuilder Buffer;

    private readonly List<int> hyphenPositions;

    private readonly List<int> removedPositions;

    private readonly double leftHyphenMin;

    private readonly double rightHyphenMin;

    private readonly bool lowerCaseOnly;

    private FormatContext context;

    private CultureInfo culture;

    /// <summary>
    /// The culture cache and position lists exist only when a factory is given. The parameterless
    /// constructor leaves them null, and HasHyphenator keeps InsertSoftHyphens from touching them.
    /// </summary>
    public SoftHyphenator(Func<CultureInfo, Hyphenator> a, int b, double c, bool d)
    {
        Buffer = new StringBuilder();
        src = new List<KeyValuePair<int, TextRun2>>();
        hyphenatorFactory = a;
        if (hyphenatorFactory is not null)
        {
            hyphenators = new Dictionary<CultureInfo, Hyphenator>();
            hyphenPositions = new List<int>();
            removedPositions = new List<int>();
        }

        leftHyphenMin = b;
        rightHyphenMin = c;
        lowerCaseOnly = d;
    }

    public SoftHyphenator()
    {
        Buffer = new StringBuilder();
        src = new List<KeyValuePair<int, TextRun2>>();
        rightHyphenMin = 18d;
    }

    private static readonly Regex RemovedPattern = RegexFactory.CreateRegex(StringTable.Get(-1060879659), RegexOptions.None);

    private static readonly char[] Hyphens = new char[] { '-', '\u00AD' };

    /// <summary>
    /// Adds the non-breaking hyphen, which IsNearHyphen treats as a hyphen but the final check in
    /// InsertSoftHyphens does not count.
    /// </summary>
    private static readonly char[] AllHyphens = new char[] { '-', '\u00AD', '‑' };

    public double GetLeftHyphenMin()
    {
        return leftHyphenMin;
    }

    public double GetRightHyphenMin()
    {
        return rightHyphenMin;
    }

    private bool HasHyphenator()
    {
        return hyphenatorFactory is not null;
    }

    /// <summary>
    /// Visits containers from a until one refuses this visitor or the chain ends. When c is true,
    /// hyphenation is skipped and only the check for an existing hyphen runs. The result tells
    /// whether the buffer now holds a '-' or a soft hyphen.
    /// </summary>
    public bool InsertSoftHyphens(SceneContainer a, FormatContext b, bool c)
    {
        context = b;
        Buffer.Length = 0;
        src.Clear();
        culture = null;
        while (a is not null && a.Accept(this))
        {
            a = a.FindNextContainer();
        }

        context = null;
        if (HasHyphenator() && !c)
        {
            removedPositions.Clear();
            int q;
            var s = Buffer.ToString();
            // Matches are stripped before hyphenating, and RemoveMatch records their indexes so
            // positions can be mapped back onto the buffer.
            s = RemovedPattern.Replace(s, RemoveMatch);
            int num;
            int i;
            int q1;
            var hyphenator = GetHyphenator(culture);
            if (hyphenator is not null)
            {
                // With lowerCaseOnly set, text that has no lowercase letter is left unhyphenated.
                if (!lowerCaseOnly || s.Any(char.IsLower))
                {
                    if (src.Count > 0)
                    {
                        hyphenPositions.Clear();
                        hyphenator.Hyphenate(s, hyphenPositions);
                        ShiftPositions(hyphenPositions, removedPositions);
                        q = src.Count - 1;
                        TextRun2 g;
                        var z = src[q];
                        // Positions are handled from last to first, so inserting into the buffer
                        // never moves a position still to come, and the run index q only has to
                        // move backward.
                        for (num = hyphenPositions.Count - 1; num >= 0; num--)
                        {
                            i = hyphenPositions[num];
                            if (!IsNearHyphen(i))
                            {
                                Buffer.Insert(i, '\u00AD');
                                // Steps back to the last run that starts at or before i, stopping
                                // at run 0.
                                while (i < z.Key && q > 0)
                                {
                                    q--;
                                    z = src[q];
                                }

                                q1 = i - z.Key;
                                g = z.Value;
                                // Splits only when the offset lies inside the run's text.
                                // Positions that fall in text appended by TryAppendText have no
                                // src entry, so they land past the preceding run's end and are
                                // skipped.
                                if (q1 >= 0 && q1 < g.GetText().Length)
                                {
                                    InsertHyphenRun(g, q1);
                                }
                            }
                        }
                    }
                }
            }
        }

        return Buffer.ToString().IndexOfAny(Hyphens) >= 0;
    }

    /// <summary>
    /// Adds 1 to every position, then adds 1 more for each removed index at or before it. Example:
    /// [2, 5] becomes [3, 6], and a removal at 4 then gives [3, 7].
    /// </summary>
    private static void ShiftPositions(List<int> a, List<int> b)
    {
        int i, t, q, y;
        for (i = 0; i < a.Count; i++)
        {
            List<int> positions = a;
            q = i;
            y = positions[q] + 1;
            positions[q] = y;
        }

        var s = 0;
        for (t = 0; t < b.Count; t++)
        {
            ShiftPositions(a, b[t], ref s);
        }
    }

    /// <summary>
    /// c keeps the last index found below b, so the next removal, recorded further right, starts
    /// scanning from there.
    /// </summary>
    private static void ShiftPositions(List<int> a, int b, ref int c)
    {
        for (var i = c; i < a.Count; i++)
        {
            var r = a[i];
            if (r >= b)
            {
                a[i] = r + 1;
            }
            else
            {
                c = i;
            }
        }
    }

    /// <summary>
    /// A null culture means the pass mixed cultures or had none, and null is returned. Otherwise
    /// the factory runs once per culture and its result is cached, even when that result is null.
    /// </summary>
    private Hyphenator GetHyphenator(CultureInfo a)
    {
        if (a is null)
        {
            return null;
        }

        Hyphenator num;
        if (!hyphenators.TryGetValue(a, out num))
        {
            hyphenators.Add(a, num = hyphenatorFactory(a));
        }

        return num;
    }

    /// <summary>
    /// A position is rejected when the character there, or a neighbour within the bounds checked,
    /// is any kind of hyphen, so no soft hyphen is added beside an existing one.
    /// </summary>
    private bool IsNearHyphen(int a)
    {
        if (Array.IndexOf(AllHyphens, Buffer[a]) >= 0)
        {
            return true;
        }

        if (a > 1 && Array.IndexOf(AllHyphens, Buffer[a - 1]) >= 0)
        {
            return true;
        }

        if (a < Buffer.Length - 2 && Array.IndexOf(AllHyphens, Buffer[a + 1]) >= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// At offset 0 a hyphen run, whose text comes from the string table, goes before a with a start
    /// mark of a's shape. Otherwise a is split at b into three runs: a keeps the prefix, then the
    /// hyphen run, then a new run with the rest. Example: "hyphen" split at 2 gives "hy", the
    /// hyphen run and "phen".
    /// </summary>
    private static void InsertHyphenRun(TextRun2 a, int b)
    {
        if (b == 0)
        {
            DrawingContainer f = a.GetContainer();
            TextRun2 g = a;
            var h = StringTable.Get(-1060879838);
            var i = false;
            IShapeNode j = a.GetShape();
            IShapeNode k;
            if (j == null)
            {
                k = null;
            }
            else
            {
                k = MarkFactory.CreateStart(j);
            }

            f.InsertBefore(g, new TextRun2(h, i, k));
            return;
        }

        // An offset equal to the text length puts the hyphen run after a, carrying an end mark of
        // a's shape.
        if (b == a.GetText().Length)
        {
            DrawingContainer l = a.GetContainer();
            TextRun2 m = a;
            var n = StringTable.Get(-1060879838);
            var o = false;
            IShapeNode p = a.GetShape();
            IShapeNode q;
            if (p == null)
            {
                q = null;
            }
            else
            {
                q = MarkFactory.CreateEnd(p);
            }

            l.InsertAfter(m, new TextRun2(n, o, q));
            return;
        }

        string c = a.GetText().Substring(0, b);
        var d = a.GetText().Substring(b);
        a.SetText(c);
        var r = StringTable.Get(-1060879838);
        var s = false;
        IShapeNode t = a.GetShape();
        IShapeNode u;
        if (t == null)
        {
            u = null;
        }
        else
        {
            // The hyphen run's shape is the start mark of the slice from b, so it sits where the
            // prefix stops; the tail run then takes that same slice, and only afterwards is a's
            // own shape cut to its first b units.
            u = MarkFactory.CreateStart(MarkFactory.SliceFrom(t, b));
        }

        TextRun2 e = new TextRun2(r, s, u);
        a.GetContainer().InsertAfter(a, e);
        DrawingContainer v = a.GetContainer();
        TextRun2 w = e;
        var x = d;
        var y = false;
        IShapeNode tail = a.GetShape();
        IShapeNode z;
        if (tail == null)
        {
            z = null;
        }
        else
        {
            z = MarkFactory.SliceFrom(tail, b);
        }

        v.InsertAfter(w, new TextRun2(x, y, z));
        a.SetShape(a.GetShape()?.Slice(0, b));
    }

    /// <param name="a">Run to add.</param>
    /// <returns>
    ///   <c>true</c> if the run has been appended; otherwise, <c>false</c>.
    /// </returns>
    internal bool TryAppendWord(TextRun2 a)
    {
        // A boundary run ends the word only after something has been buffered, so a leading
        // boundary run is still added. Each accepted run is stored with its start offset in
        // Buffer, which InsertSoftHyphens uses to find the run for a position.
        if (Buffer.Length > 0 && a.IsBoundary())
        {
            return false;
        }

        if (context.IsExcluded(a))
        {
            return false;
        }

        UpdateCulture(a);
        src.Add(new KeyValuePair<int, TextRun2>(Buffer.Length, a));
        Buffer.Append(a.GetText());
        return true;
    }

    internal bool TryAppendText(FormulaResolverBase a)
    {
        // The resolved text is added without a boundary or exclusion check and without an src
        // entry, and this method always reports success.
        string b = context.ResolveText(a);
        UpdateCulture(a);
        Buffer.Append(b);
        return true;
    }

    internal static bool IsBreakable(BreakRule a)
    {
        return a.AllowsBreak();
    }

    /// <summary>
    /// The first piece of a pass sets the culture. Any later piece whose CultureInfo is a different
    /// reference clears it to null, and it then stays null for the pass, so a pass with mixed
    /// cultures gets no hyphenator.
    /// </summary>
    private void UpdateCulture(SceneContainer a)
    {
        if (Buffer.Length == 0)
        {
            culture = GetCulture(a);
            return;
        }

        if ((object) GetCulture(a) != (object) culture)
        {
            culture = null;
        }
    }

    private static CultureInfo GetCulture(SceneContainer a)
    {
        // The culture comes from the font only when the container's content is FormattedText; any
        // other content gives null.
        var m = a.GetContainer().GetContent() as External.Rendering.DocumentObjectModel.FormattedText;
        if (m == null)
        {
            return null;
        }

        return m.Font.GetCulture();
    }

    private string RemoveMatch(Match a)
    {
        removedPositions.Add(a.Index);
        return string.Empty;
    }
}

/// <summary>
/// Transform rotates each 4-byte word of source left by 8 bits into destination, in platform byte
/// order and without bounds checks. Example: 0x11223344 becomes 0x22334411. Trailing bytes beyond a
/// multiple of 4 are not written, and destination must hold at least as many whole words as source.
/// </summary>
internal readonly struct WordRotator : IShuffleSource, IBlockCipher
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public byte GetBlockSize()
    {
        return ByteOps.ShuffleMask.Create(2, 1, 0, 3);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Transform(ReadOnlySpan<byte> source, Span<byte> destination)
    {
        int i;
        uint word;
        ref uint b = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(source));
        ref uint a = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(destination));
        {
            var count = source.Length / 4;
            i = 0;
            for (; i < count; i++)
            {
                word = Unsafe.Add(ref b, i);
                Unsafe.Add(ref a, i) = (word << 8) | (word >> 24);
            }
        }
    }
}

/*
 * TRACE is defined so the Trace calls in the tree printer are compiled in. The types here share no
 * state with each other and each leans on base classes and helpers whose code lies elsewhere. They
 * cover histogram clipping for a block-based thresholding buffer, row access and disposal for a
 * pixel buffer, a row decoder that turns three-byte colour triplets into pixels, a colour-marked
 * tree printer, a ring-shaped doubly linked list with a version-checked enumerator, and an EMF
 * record holding bounds and points. They also include a ref struct that processes one 8x8 block
 * per call. The ring list carries the most state: a head reference, a count and a version counter
 * that its enumerator checks on every step.
 */
#define TRACE
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using External.Emf.Enums;

internal abstract partial class ThresholdBufferBase<T0> : han<T0>
    where T0 : unmanaged, fcs<T0>
{
    /// <summary>
    /// MaximumBlockSize is stored twice. akkg is what GetSampleCount returns and what the remainder
    /// loop in LimitAndRedistribute walks, while akkf is the divisor for the even share; here both
    /// get the same value.
    /// </summary>
    protected ThresholdBufferBase(gxh Image, int MaximumBlockSize, bool IsAdaptive, int AdaptRange, fya<T0> Encoder, iip Resizer) : base(Image, Encoder, Resizer)
    {
        gvr.awpt(MaximumBlockSize, 0, ewe.ankn(1033613461));
        gvr.awpt(AdaptRange, 1, ewe.ankn(1033613455));
        akkg = MaximumBlockSize;
        akkf = MaximumBlockSize;
        akkh = IsAdaptive;
        akki = AdaptRange;
    }

    public int GetSampleCount()
    {
        return akkg;
    }

    public bool IsEnabled()
    {
        return akkh;
    }

    public int GetMaxLevel()
    {
        return akki;
    }

    /// <summary>
    /// Builds a running sum over histogram[0..maxIndex] inclusive and writes it minus the first
    /// non-zero running sum, then returns that first value. For example, [0,0,3,1,2] with maxIndex
    /// 4 gives sums 0,0,3,4,6 and output 0,0,0,1,3, and the method returns 3. Both refs must cover
    /// maxIndex+1 entries, because Unsafe.Add does no bounds checks.
    /// </summary>
    public int ComputeCumulativeOffset(ref int output, ref int histogram, int maxIndex)
    {
        int num = 0;
        int num2 = 0;
        bool flag = false;
        for (int i = 0; i <= maxIndex; i++)
        {
            num += Unsafe.Add(ref histogram, i);
            // The flag latches the first non-zero sum once, so later bins keep subtracting that
            // value rather than a moving one.
            if (!flag && num != 0)
            {
                num2 = num;
                flag = true;
            }

            // Bins before the first non-zero sum compute 0 - 0; Math.Max keeps every output at
            // zero or above.
            Unsafe.Add(ref output, i) = Math.Max(0, num - num2);
        }

        return num2;
    }

    /// <summary>
    /// Clips every bin to limit and gives the clipped excess back so the histogram total is
    /// unchanged. Example with 4 bins and a sample count of 4, limit 5, [9,2,7,1]: the excess is 6
    /// and the bins become [5,2,5,1]. The even share floor(6/4)=1 gives [6,3,6,2]. The remainder 2
    /// is spread with stride 4/2=2 to bins 0 and 2, giving [7,3,7,2], which still totals 19.
    /// </summary>
    public void LimitAndRedistribute(Span<int> histogram, int limit)
    {
        ref int arg = ref MemoryMarshal.GetReference(histogram);
        int num = 0;
        for (int i = 0; i < histogram.Length; i++)
        {
            ref int val = ref Unsafe.Add(ref arg, i);
            if (val > limit)
            {
                num += val - limit;
                val = limit;
            }
        }

        // The even share goes to every bin in the span, and it is zero when nothing was clipped.
        int num2 = ((num > 0) ? ((int)MathF.Floor(num / akkf)) : 0);
        if (num2 > 0)
        {
            for (int i = 0; i < histogram.Length; i++)
            {
                ref int val = ref Unsafe.Add(ref arg, i);
                val += num2;
            }
        }

        // The leftover after the even share. While akkf and akkg are equal, it is smaller than the
        // sample count, so the stride loop below places all of it.
        int num3 = num - num2 * GetSampleCount();
        if (num3 != 0)
        {
            // The stride spaces single increments across the first GetSampleCount bins, starting
            // at bin 0. The span must hold at least that many bins, because indexing goes through
            // Unsafe.Add.
            int num4 = Math.Max(GetSampleCount() / num3, 1);
            for (int num5 = 0; num5 < GetSampleCount() && num3 > 0; num3--)
            {
                ref int val = ref Unsafe.Add(ref arg, num5);
                val++;
                num5 += num4;
            }
        }
    }

    /// <summary>
    /// Expands the pixel to a Vector4 and reads one component of it by index through ffd.aovj.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetVectorComponent(T0 pixel, int component)
    {
        Vector4 vector = pixel.__n3d3706eb833bcc07b0a403c4();
        return ffd.aovj(ref vector, component);
    }
}
internal sealed partial class BoolSettingHolder<T0> : dbm<T0>
    where T0 : unmanaged, fcs<T0>
{
    public BoolSettingHolder(bool IsBackground)
    {
        akmo = IsBackground;
    }
}
internal sealed partial class PixelBuffer<T0> : np, IDisposable where T0 : unmanaged, fcs<T0>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public gxh OwnerContext => akwy;

    public int GetWidth()
    {
        return akwz;
    }

    public int GetHeight()
    {
        return akxa;
    }

    public ReadOnlyMemory<T0> GetData()
    {
        return akxb;
    }

    /// <summary>
    /// Exposes the underlying byte row buffer; GetRow and GetReadOnlyRow slice single rows out of
    /// this same buffer.
    /// </summary>
    adp<byte> np.__nff2421e01b74a927e6a579f2()
    {
        return akwv;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ReadOnlySpan<byte> GetReadOnlyRow(int row)
    {
        return GetRow(row);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Span<byte> GetRow(int row)
    {
        return akwv.ptf(row);
    }

    /// <summary>
    /// akwx makes Dispose idempotent, so a second call does nothing.
    /// </summary>
    public void Dispose()
    {
        if (!akwx)
        {
            akwx = true;
            akwv.Dispose();
            ((IDisposable)akww).Dispose();
            // After disposal the row buffer is null, so a later GetRow call throws
            // NullReferenceException.
            akwv = null;
            akww = null;
        }
    }
}
internal sealed partial class TransformGroupElement : fyy<ry>
{
    public TransformGroupElement(ry FormData)
        : base(FormData)
    {
    }

    /// <summary>
    /// The load arguments are copied into a capture object so that its alaj method, used as the
    /// per-element selector, can see all of them.
    /// </summary>
    protected override void LoadChildren(bhi ContentSource, cob StyleableElementComposedStyle, all TextFormat, gvt Options, bool ContentIsSvg)
    {
        DrawCapture capture = new DrawCapture();
        capture.alae = ContentSource;
        capture.alaf = StyleableElementComposedStyle;
        capture.alag = TextFormat;
        capture.alah = Options;
        capture.alai = ContentIsSvg;
        // Only fln children are kept, in document order, and the list replaces any earlier alad.
        alad = bioe().Elements.OfType<fln>().Select(new Func<fln, cxz>(capture.alaj)).ToList();
    }

    protected override void RenderChildren(cin Canvas, bhi PropertyValueTreeNodeOrAttributeChild, cob StyleableElementComposedStyle)
    {
        atap(Canvas, true, true);
        // Push comes before both PrependTransform calls so that the Pop after the children
        // discards them and they don't reach later drawing.
        Canvas.Push();
        Matrix3x2 m = aeap();
        // An identity matrix would change nothing, so it is skipped.
        if (!m.IsIdentity)
        {
            Canvas.PrependTransform(m);
        }

        Canvas.PrependTransform(fel.aosb(aeak().awqi(), aeak().awqj()));
        foreach (cxz child in alad)
        {
            child.adzo(Canvas, PropertyValueTreeNodeOrAttributeChild, StyleableElementComposedStyle);
        }

        Canvas.Pop();
    }

    private sealed partial class DrawCapture
    {
    }
}
internal sealed partial class BrushContext<T0> : isv<T0> where T0 : unmanaged, fcs<T0>
{
    public BrushContext(gxh SourceImage, bnt Mapping, die? Swatch)
    {
        alal = SourceImage;
        alam = Mapping;
        alan = Swatch;
    }
}
internal sealed partial class ColorDecoder<T0> : isv<T0> where T0 : unmanaged, fcs<T0>
{
    /// <summary>
    /// One converter per closed generic type, created once and reused by every DecodeRows call.
    /// </summary>
    static ColorDecoder()
    {
        alku = new dw();
    }

    /// <summary>
    /// Reads three bytes per pixel from VideoBits and fills Count rows starting at From, each over
    /// Size pixels from column Position. The input is packed with no row padding, so it must hold
    /// 3*Size*Count bytes.
    /// </summary>
    public override void DecodeRows(ReadOnlySpan<byte> VideoBits, adp<T0> Buffer, int Position, int From, int Size, int Count)
    {
        // The byte offset runs on across rows, not per row.
        int num = 0;
        T0 val = default(T0);
        for (int i = From; i < From + Count; i++)
        {
            Span<T0> span = Buffer.ptf(i).Slice(Position, Size);
            for (int j = 0; j < span.Length; j++)
            {
                // Lightness is scaled from 0..255 to 0..100; for example, byte 255 gives 100 and
                // byte 128 gives about 50.2.
                float lightness = (float)(VideoBits[num] & 0xFF) * 100f * (1f / 255f);
                // The second and third bytes are read as signed, so 0xC0 becomes -64 and the range
                // is -128..127.
                dsm labColor = new dsm(lightness, (sbyte)VideoBits[num + 1], (sbyte)VideoBits[num + 2]);
                jcg rgb = alku.jyu(in labColor);
                // Alpha is always set to 1.
                val.__n3d3706eb833bcc07b0a403c4(new Vector4(rgb.bjcb, rgb.bjcc, rgb.bjcd, 1f));
                span[j] = val;
                num += 3;
            }
        }
    }
}
internal sealed partial class RedBlackTreePrinter
{
    /// <summary>
    /// Prints the first-accessor subtree, then the node, then the second-accessor subtree, with
    /// each level indented alrd steps deeper. Each child is checked before recursing, so the null
    /// marker line prints only when the method is called with a null node.
    /// </summary>
    private static void PrintSubtree(ees node, int indent)
    {
        if (node == null)
        {
            Trace.WriteLine(ewe.ankn(1033492938));
            return;
        }

        if (node.__n926c8f84b04705fb8e102aab() != null)
        {
            PrintSubtree(node.__n926c8f84b04705fb8e102aab(), indent + alrd);
        }

        // The indent is written as repeated Trace.Write calls, so the node text that follows lands
        // on the same line.
        for (int i = 0; i < indent; i++)
        {
            Trace.Write(ewe.ankn(1033597252));
        }

        // BLACK nodes and all other nodes are wrapped in different marker strings, which makes
        // node colours visible in the trace.
        if (node.__n4ff9f074d1fa40c0a0578dd7() == dii.BLACK)
        {
            Trace.WriteLine(ewe.ankn(1033597252) + node.ToString() + ewe.ankn(1033597252));
        }
        else
        {
            Trace.WriteLine(ewe.ankn(1033492985) + node.ToString() + ewe.ankn(1033492961));
        }

        if (node.__nd2b0cd91eef0e16500686531() != null)
        {
            PrintSubtree(node.__nd2b0cd91eef0e16500686531(), indent + alrd);
        }
    }
}
internal sealed partial class FormatMatchCheck : dcz
{
    /// <summary>
    /// Stores ComposedStyle.abtd as the template offset. A negative offset returns a fixed message
    /// at once and leaves FormattedString untouched. Otherwise, FormattedString is set only when
    /// the render context yields a non-null aqqu(), and the method returns null.
    /// </summary>
    protected override string GetSuggestionMessage(bool Start, cob ComposedStyle, bzu CounterStyle, ref fmy RenderContext, ref string TemplateString, ref string FormattedString, ref int TemplateStringOffset)
    {
        TemplateStringOffset = ComposedStyle.abtd;
        if (TemplateStringOffset < 0)
        {
            return ewe.ankn(1033493234);
        }

        if (RenderContext?.aqqu() != null)
        {
            FormattedString = FormatMatchAt(this, RenderContext.aqqt(), afby());
        }

        return null;
    }

    /// <summary>
    /// Returns null for level -1. Otherwise it picks the item whose ajfj().ayod() is closest to
    /// level without exceeding it, taking the first in enumeration order on a tie. For example,
    /// with level 3 and items at depths 1 and 3, the pass with i=0 matches depth 3. Items deeper
    /// than level give a negative difference and never match.
    /// </summary>
    internal static string FormatMatchAt(ddv element, int level, string format)
    {
        if (level == -1)
        {
            return null;
        }

        // Each pass re-enumerates aluh(element), so up to level+1 full scans can run.
        for (int i = 0; i <= level; i++)
        {
            foreach (ebj item in aluh(element))
            {
                if (item.ajfk() != null && level - item.ajfj().ayod() == i)
                {
                    return sk.miy(item.ajfk().aqsi()[item.ajfk().aqsl()], item.ajfk().aqsk(), format);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Climbs through element.afho() links until a link is the very list held by its cpa container.
    /// It then returns that list and the current element's index in it, or null and -1 when the
    /// chain ends.
    /// </summary>
    private static jdk FindOwnerList(ddv element, out int index)
    {
        for (btl link = element.afho(); link != null; link = element.afho())
        {
            cpa container = link.yas() as cpa;
            // Reference identity is used, so a container matches only when the link is its own
            // list object.
            if (container != null && (object)link == (object)container.__n5fdb5230892d0852e533d0a3())
            {
                index = container.__n5fdb5230892d0852e533d0a3().IndexOf((dcr)(object)element);
                return container.__n5fdb5230892d0852e533d0a3();
            }

            element = link.yas();
        }

        index = -1;
        return null;
    }
}
internal abstract class ContainerNode : gdd
{
    protected ContainerNode()
    {
    }

    /// <summary>
    /// Defaults to false; derived nodes can override it.
    /// </summary>
    public virtual bool IsContainer()
    {
        return false;
    }

    /// <summary>
    /// From each node it tries node.bjhp() and then descends through the first children until it
    /// finds a ContainerNode. If none is found, it moves to the parent and tries again, returning
    /// null once there is no gdd parent.
    /// </summary>
    public ContainerNode FindNextElement()
    {
        gdd node = this;
        while (true)
        {
            // Each non-ContainerNode on the descent path is cast to fms; if one isn't, the cast
            // throws InvalidCastException.
            for (gdd child = node.bjhp(); child != null; child = ((fms)(object)child).Elements.First)
            {
                if (child is ContainerNode result)
                {
                    return result;
                }
            }

            if (!(node.atzm().vwg() is gdd parent))
            {
                break;
            }

            node = parent;
        }

        return null;
    }

    /// <summary>
    /// This mirrors FindNextElement using bjho() and descent through the last children, so it finds
    /// the nearest container reached from the previous side.
    /// </summary>
    public ContainerNode FindPreviousElement()
    {
        gdd node = this;
        while (true)
        {
            gdd sibling = node.bjho();
            if (sibling != null)
            {
                ContainerNode result = sibling as ContainerNode;
                while (sibling != null && result == null)
                {
                    sibling = ((fms)(object)sibling).Elements.Last;
                    result = sibling as ContainerNode;
                }

                if (result != null)
                {
                    return result;
                }
            }

            if (!(node.atzm().vwg() is gdd parent))
            {
                break;
            }

            node = parent;
        }

        return null;
    }

    /// <summary>
    /// Starts at this node's parent, not at the node itself, and stops at the first non-gdd parent,
    /// which could not be a T anyway.
    /// </summary>
    public T FindAncestor<T>() where T : gdd, fms
    {
        fms current = atzm().vwg();
        while (current is gdd node)
        {
            if (current is T result)
            {
                return result;
            }

            current = node.atzm().vwg();
        }

        return null;
    }
}
internal abstract partial class CircularList<T0> : hsa<T0>, gdh where T0 : jdg<T0>
{
    /// <summary>
    /// Items are linked in a ring through bjhn (next) and bjhm (previous). alyv is the head, alyw
    /// the count, and alyx a version number that every insert and removal increments.
    /// </summary>
    private protected CircularList()
    {
    }

    public int GetCount()
    {
        return alyw;
    }

    [SpecialName]
    private protected sealed override int GetCountCore()
    {
        return GetCount();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 First => alyv;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected sealed override T0 FirstCore => First;

    /// <summary>
    /// In a ring, the head's previous item is the tail.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 Last
    {
        get
        {
            jdg<T0> first = alyv;
            if (first == null)
            {
                return null;
            }

            return first.bjhm;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected sealed override T0 LastCore => Last;

    /// <summary>
    /// Inserting before the head places the item at the tail, because the ring wraps around.
    /// </summary>
    public void AddLast(T0 item)
    {
        if ((object)alyv == null)
        {
            InitializeWith(item);
            return;
        }

        InsertBefore(alyv, item);
    }

    public void Add(T0 item)
    {
        AddLast(item);
    }

    private protected sealed override void AddCore(T0 arg)
    {
        AddLast(arg);
    }

    /// <summary>
    /// Inserting before the anchor's successor places the item directly after the anchor: with
    /// A,B,C, calling it with A and X gives A,X,B,C.
    /// </summary>
    public void InsertAfterNext(T0 anchor, T0 item)
    {
        InsertBefore(anchor.bjhn, item);
    }

    /// <summary>
    /// This links the item in as the tail, then moves the head onto it.
    /// </summary>
    public void AddFirst(T0 item)
    {
        if ((object)alyv == null)
        {
            InitializeWith(item);
            return;
        }

        InsertBefore(alyv, item);
        alyv = item;
    }

    /// <summary>
    /// The item goes directly before the anchor, and it becomes head if the anchor was head: with
    /// A,B,C, calling it with A and X gives X,A,B,C.
    /// </summary>
    public void InsertAfter(T0 anchor, T0 item)
    {
        InsertBefore(anchor, item);
        if ((object)anchor == (object)alyv)
        {
            alyv = item;
        }
    }

    /// <summary>
    /// Collection-interface Remove and Clear always throw; items leave the list only through
    /// RemoveNode.
    /// </summary>
    private bool RemoveItem(T0 item)
    {
        throw new NotSupportedException();
    }

    private protected sealed override bool RemoveCore(T0 arg)
    {
        return RemoveItem(arg);
    }

    private void RemoveLastItem()
    {
        RemoveNode(((jdg<T0>)alyv).bjhm);
    }

    private void RemoveFirstItem()
    {
        RemoveNode(alyv);
    }

    private void ClearItems()
    {
        throw new NotSupportedException();
    }

    private protected sealed override void ClearCore()
    {
        ClearItems();
    }

    /// <summary>
    /// An ownership test rather than a scan: it relies on the item's afho() reporting the list that
    /// holds it.
    /// </summary>
    public bool ContainsItem(T0 item)
    {
        if (item != null)
        {
            return (object)((ddv)(object)item).afho() == this;
        }

        return false;
    }

    private protected sealed override bool ContainsCore(T0 arg)
    {
        return ContainsItem(arg);
    }

    /// <summary>
    /// Walks once around the ring from the head. The array needs Count free slots from index on, or
    /// an index exception is thrown.
    /// </summary>
    public void CopyItemsTo(T0[] array, int index)
    {
        T0 val = alyv;
        if ((object)val != null)
        {
            do
            {
                array[index++] = val;
                val = val.bjhn;
            }
            while ((object)val != (object)alyv);
        }
    }

    private protected sealed override void __n8c3f1ed40af896432493929f(T0[] arg0, int arg1)
    {
        CopyItemsTo(arg0, arg1);
    }

    /// <summary>
    /// Any array that isn't a T0[] fails this cast with InvalidCastException.
    /// </summary>
    private protected sealed override void __n015ae308dc8ccd2de174cad7(Array arg0, int arg1)
    {
        CopyItemsTo((T0[])(object)arg0, arg1);
    }

    public CircularListEnumerator GetEnumerator()
    {
        return new CircularListEnumerator(this);
    }

    private protected sealed override IEnumerator<T0> __nc8c3b52178d6f527f9eac1b6()
    {
        return GetEnumerator();
    }

    private protected sealed override IEnumerator __n45ba1ab41a8e094e26823e3d()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// A single item is its own next and previous, which is the state RemoveNode checks to detect
    /// the last item.
    /// </summary>
    private void InitializeWith(T0 item)
    {
        __n6061759bd875f1df7231579f(item);
        item.bjhn = item;
        item.bjhm = item;
        alyv = item;
        alyw++;
        alyx++;
    }

    /// <summary>
    /// Order matters here: the old predecessor's next link must be rewritten before anchor.bjhm is
    /// overwritten, or the old predecessor is lost.
    /// </summary>
    private void InsertBefore(T0 anchor, T0 item)
    {
        __n6061759bd875f1df7231579f(item);
        item.bjhn = anchor;
        item.bjhm = anchor.bjhm;
        anchor.bjhm.bjhn = item;
        anchor.bjhm = item;
        alyw++;
        alyx++;
    }

    /// <summary>
    /// The node must belong to this list; this is not checked.
    /// </summary>
    internal void RemoveNode(T0 node)
    {
        // A node linked to itself is the only item, so the list becomes empty.
        if ((object)node.bjhn == (object)node)
        {
            alyv = null;
        }
        else
        {
            node.bjhn.bjhm = node.bjhm;
            node.bjhm.bjhn = node.bjhn;
            // Removing the head moves it to the next item so that First and Last stay valid.
            if ((object)alyv == (object)node)
            {
                alyv = node.bjhn;
            }
        }

        DetachNode(node);
        alyw--;
        alyx++;
    }

    private void DetachNode(T0 node)
    {
        __n632281f6ce68a0fcf6d32ec2(node);
        node.bjhm = null;
        node.bjhn = null;
    }

    /// <summary>
    /// Returns null for an empty list; otherwise it returns the link that the head item reports
    /// through afhp().
    /// </summary>
    public gdh GetFirstLink()
    {
        if (GetCount() <= 0)
        {
            return null;
        }

        return ((ddv)(object)First).afhp();
    }

    public gdh GetLastLink()
    {
        if (GetCount() <= 0)
        {
            return null;
        }

        return ((ddv)(object)Last).afhp();
    }

    [SpecialName]
    public object GetFirstItemAsObject()
    {
        return GetFirstLink()?.GetFirstItemAsObject();
    }

    /// <summary>
    /// Returns null when the list is empty; otherwise it asks the first or last item's link with
    /// the same flag.
    /// </summary>
    public object GetItemAsObject(bool last)
    {
        if (GetCount() == 0)
        {
            return null;
        }

        if (!last)
        {
            return GetFirstLink().GetItemAsObject(false);
        }

        return GetLastLink().GetItemAsObject(true);
    }

    public partial struct CircularListEnumerator : IEnumerator<T0>, IEnumerator, IDisposable
    {
        /// <summary>
        /// Snapshots the version and the start node. Current stays null until the first MoveNext.
        /// </summary>
        internal CircularListEnumerator(CircularList<T0> list)
        {
            alzt = list;
            alzu = list.alyx;
            alzv = list.alyv;
            alzw = null;
        }

        public T0 Current => alzw;

        /// <summary>
        /// Throws if the list changed since the enumerator was created. With A,B,C it yields A,
        /// then B, then C; the next step wraps to the head, so the following call returns false.
        /// </summary>
        public bool MoveNext()
        {
            if (alzu != alzt.alyx)
            {
                throw new InvalidOperationException();
            }

            if ((object)alzv == null)
            {
                return false;
            }

            alzw = alzv;
            alzv = alzv.bjhn;
            // Reaching the head again ends the pass; the version check guarantees the head hasn't
            // moved.
            if ((object)alzv == (object)alzt.alyv)
            {
                alzv = null;
            }

            return true;
        }

        public void Dispose()
        {
        }

        object IEnumerator.Current => Current;

        /// <summary>
        /// Restarts from the current head, but only while the list is unchanged.
        /// </summary>
        void IEnumerator.Reset()
        {
            if (alzu != alzt.alyx)
            {
                throw new InvalidOperationException();
            }

            alzw = null;
            alzv = alzt.alyv;
        }
    }
}
internal sealed partial class EmfPayloadRecord : eha
{
    /// <summary>
    /// DiffPoints is the point count, and GetCount returns it.
    /// </summary>
    private EmfPayloadRecord(EmfRecordType RecordType, uint RecordSize, ccf Bounds, uint DiffPoints, IReadOnlyList<atw> AbsPoints)
        : base(RecordType, RecordSize)
    {
        ambl = Bounds;
        ambm = DiffPoints;
        ambn = AbsPoints;
    }

    /// <summary>
    /// The copy shares the same point list reference; Clone relies on this.
    /// </summary>
    protected EmfPayloadRecord(EmfPayloadRecord Other)
        : base(Other)
    {
        ambl = Other.ambl;
        ambm = Other.ambm;
        ambn = Other.ambn;
    }

    [SpecialName]
    protected override Type GetRuntimeType()
    {
        return typeof(EmfPayloadRecord);
    }

    public ccf GetBounds()
    {
        return ambl;
    }

    public uint GetCount()
    {
        return ambm;
    }

    public IReadOnlyList<atw> GetItems()
    {
        return ambn;
    }

    /// <summary>
    /// Reads the bounds, then the point count, then that many points.
    /// </summary>
    public static EmfPayloadRecord Read(Stream Source, EmfRecordType RecordType, uint RecordSize)
    {
        ccf bounds = ccf.zlj(Source);
        uint num = cfy.aafc(Source);
        // Rejects a count larger than RecordSize/4, or, on seekable streams, larger than the
        // remaining bytes divided by 4, before any array is allocated. For example, a RecordSize
        // of 40 allows at most 10 points. Math.Max keeps the remaining length from going negative
        // when the position is past the end.
        if (num > RecordSize / 4 || (Source.CanSeek && num > (ulong)Math.Max(0L, Source.Length - Source.Position) / 4))
        {
            throw new InvalidDataException();
        }

        atw[] array = new atw[num];
        for (int i = 0; i < num; i++)
        {
            array[i] = atw.swg(Source);
        }

        return new EmfPayloadRecord(RecordType, RecordSize, bounds, num, array);
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(ewe.ankn(1033594475));
        stringBuilder.Append(ewe.ankn(1033596021));
        // A space goes before the closing brace only when some fields were written.
        if (AppendFields(stringBuilder))
        {
            stringBuilder.Append(' ');
        }

        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// A separator is added only when the base wrote fields of its own. This override always
    /// returns true.
    /// </summary>
    protected override bool AppendFields(StringBuilder a)
    {
        if (base.AppendFields(a))
        {
            a.Append(ewe.ankn(1033597614));
        }

        a.Append(ewe.ankn(1033596167));
        a.Append(GetBounds().ToString());
        a.Append(ewe.ankn(1033594375));
        a.Append(GetCount().ToString());
        a.Append(ewe.ankn(1033594420));
        a.Append(GetItems());
        return true;
    }

    public static bool operator !=(EmfPayloadRecord L, EmfPayloadRecord R)
    {
        return !(L == R);
    }

    /// <summary>
    /// Reference equality covers the case where both sides are null; a null left side with a
    /// non-null right side is unequal.
    /// </summary>
    public static bool operator ==(EmfPayloadRecord L, EmfPayloadRecord R)
    {
        if (!object.ReferenceEquals(L, R))
        {
            return L?.Equals(R) ?? false;
        }

        return true;
    }

    /// <summary>
    /// Hashes the fields in the same order that Equals compares them.
    /// </summary>
    public override int GetHashCode()
    {
        return ((base.GetHashCode() * -1521134295 + EqualityComparer<ccf>.Default.GetHashCode(ambl)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(ambm)) * -1521134295 + EqualityComparer<IReadOnlyList<atw>>.Default.GetHashCode(ambn);
    }

    public override bool Equals(object a)
    {
        return Equals(a as EmfPayloadRecord);
    }

    /// <summary>
    /// Routes through Equals(object), so only another EmfPayloadRecord can compare equal.
    /// </summary>
    public sealed override bool Equals(eha a)
    {
        return ((object)this).Equals((object)a);
    }

    /// <summary>
    /// The point list is compared with EqualityComparer.Default, which for arrays means reference
    /// equality. Records read separately with the same points are unequal, while clones are equal.
    /// </summary>
    public bool Equals(EmfPayloadRecord Input)
    {
        if ((object)this == Input)
        {
            return true;
        }

        if (base.Equals((eha)Input) && EqualityComparer<ccf>.Default.Equals(ambl, Input.ambl) && EqualityComparer<uint>.Default.Equals(ambm, Input.ambm))
        {
            return EqualityComparer<IReadOnlyList<atw>>.Default.Equals(ambn, Input.ambn);
        }

        return false;
    }

    public override eha Clone()
    {
        return new EmfPayloadRecord(this);
    }
}
[bnx("RefStructs")]
internal ref partial struct ComputePass<T0> where T0 : unmanaged, fcs<T0>
{
    /// <summary>
    /// All buffers are allocated once here and reused by every Execute call.
    /// </summary>
    public ComputePass(bpx<T0> EncodedPic)
    {
        ambx = default(hjq);
        amby = default(hjq);
        ambz = default(hjq);
        // 64 entries hold one block of the 8x8 size that GetBlockSize returns.
        amcb = new T0[64].AsSpan();
        amcc = MemoryMarshal.Cast<byte, dqx>(new byte[192 + jej.bjmp()].AsSpan());
        amcd = new gwk(EncodedPic.aszz(), EncodedPic.ataa());
        amce = haz.axvl((fyx)EncodedPic);
        // amca is built only when jej.bjmo() is false, which is the only case in which Execute
        // uses it.
        if (!jej.bjmo())
        {
            amca = cfd.aacg();
        }
        else
        {
            amca = default(cfd);
        }
    }

    private static gwk GetBlockSize()
    {
        return new gwk(8, 8);
    }

    /// <summary>
    /// Copies the 8x8 block at (x, y) into amcb, limited by amcd, and converts it into amcc. It
    /// then passes the three hjq fields by ref, so their state carries over from one call to the
    /// next.
    /// </summary>
    public void Execute(int x, int y, ref ddq<T0> source)
    {
        ala<T0>.rfz(source, amcb, new gtr(x, y), GetBlockSize(), amcd);
        ayd<T0>.bnmy.__n5b3260016b11c85e90eb84bc(amce, amcb, amcc);
        // This test must match the constructor's choice; otherwise the default amca would be used.
        if (jej.bjmo())
        {
            jej.bjmo(amcc, ref ambx, ref amby, ref ambz);
        }
        else
        {
            amca.aacg(amcc, ref ambx, ref amby, ref ambz);
        }
    }
}

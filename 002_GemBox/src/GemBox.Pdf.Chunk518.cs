/*
 * Holds several independent internal helpers used by the PDF library. An XML child-node enumerator
 * walks one nesting level of a peekable reader. A 16-byte header validator and a bit-field decoder
 * interpret binary data. A form-field wrapper stores parent, name and kids in a backing
 * PdfDictionary. A rectangle type does bottom-left geometry, and a pooled growable list of
 * unmanaged values lives on the stack. An attribute-driven name table for TagKind values, a sorted
 * list of cross-reference object-number ranges and a plain name/target/items holder complete the
 * set.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GemBox.Collections;
using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

/// <summary>
/// Enumerates only the direct children of the node the reader is on when the enumerator is built.
/// Deeper descendants are read past and skipped, and the first node above the child level is pushed
/// back so the caller sees it next.
/// </summary>
internal struct ObjectEnumerator : System.Collections.Generic.IEnumerator<XmlNodeReader>, System.Collections.IEnumerator, System.IDisposable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly XmlPeekReader
    reader;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly
    int
    childDepth;
    /// <summary>
    /// Child depth is fixed once from the reader's depth at construction, so the reader must
    /// already be positioned on the parent node.
    /// </summary>
    internal ObjectEnumerator(XmlPeekReader reader) {this.
    reader = reader;
    this.
    childDepth = this.
    reader.
    GetDepth() + 1;}
    /// <summary>
    /// Each access wraps the shared reader in a new XmlNodeReader, so every Current value reads
    /// from the reader's live position rather than holding a snapshot.
    /// </summary>
    public XmlNodeReader Current {
        get {
            return new XmlNodeReader(this.reader);
        }
    }
    /// <summary>
    /// Zero means a direct child, a positive value means a deeper descendant and a negative value
    /// means the walk has left the parent.
    /// </summary>
    private int GetRelativeDepth() {return this.
    reader.
    GetDepth() - this.
    childDepth;}
    /// <summary>
    /// Keeps reading until it finds a content node at child depth. Nodes at child depth that are
    /// not content nodes, and any deeper nodes, are passed over without stopping.
    /// </summary>
    public bool MoveNext() {
        while (this.reader.ReadNext())
        {
            int relativeDepth = this.GetRelativeDepth();
            if (relativeDepth == 0)
            {
                if (this.reader.IsContentNode())
                {
                    return true;
                }
            }
            else if (relativeDepth < 0)
            {
                // Unreading the node that ended the children leaves it for the outer reader, which
                // would otherwise lose the parent's closing or next sibling node.
                this.reader.UnreadNode();
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// Drains any remaining children so the reader ends just before the first node above child
    /// depth, even when enumeration stopped early. If the input ends first, nothing is unread.
    /// </summary>
    public void Dispose() {
        while (this.reader.ReadNext()) {
            if (this.GetRelativeDepth() < 0) {
                this.reader.UnreadNode();
                return;
            }
        }
        }
    public void Reset() {throw new System.NotSupportedException();}
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    object System.Collections.IEnumerator.Current {
        get {
            return this.Current;
        }
    }
}
/// <summary>
/// Accepts a block only if its fixed 16-byte header passes field checks, and returns the shared
/// instance from SingletonFactory on success or null on failure.
/// </summary>
internal sealed class HeaderValidator : IBlockDecoder {
    public HeaderValidator() {}
    [System.Runtime.CompilerServices.SpecialName]
    public int GetHeaderLength() {return 16;}
    public INamedResource DecodeBlock(System.ReadOnlySpan<byte> data) {
        if (!this.IsValidHeader(data)) {return null;}return SingletonFactory.GetInstance();}
    /// <summary>
    /// Shorter input is rejected outright. Byte 1 selects a mode and must be 0 or 1, and byte 2
    /// must be accepted by VersionCheck.IsSupported.
    /// </summary>
    private bool IsValidHeader(System.ReadOnlySpan<byte> data) {
        if (data.Length >= this.GetHeaderLength()) {
            if (data[1] != 0 && data[1] != 1) {return false;}
            if (!VersionCheck.IsSupported((ColorKey)data[2])) {return false;}
            // In mode 0, bytes 3 through 7 must all be zero. In mode 1 they are not checked.
            if (data[1] == 0 && (data[3] != 0 || data[4] != 0 || data[5] != 0 || data[6] != 0 || data[7] != 0)) {return false;}
            // Because && binds tighter than ||, this rejects the header when bytes 12 and 13 are
            // both zero or when bytes 14 and 15 are both zero. For example, 12=0, 13=5, 14=0, 15=0
            // fails on the second pair.
            if (data[12] == 0 && data[13] == 0 || data[14] == 0 && data[15] == 0) {return false;}
            return true;
        }
        return false;
    }
}
internal sealed class FlagsDecoder : KeyedIndexBase {
    public FlagsDecoder() {}
    /// <summary>
    /// Splits the low 16 bits of value into named fields, each stored in decodedFields. The raw
    /// integer is also kept in rawValue.
    /// </summary>
    public override void SetPosition(int value) {
        this.rawValue = value;
        this.decodedFields[ResourceStrings.ResolveString(1898387169)] = value & 1;
        this.decodedFields[ResourceStrings.ResolveString(1898387223)] = (value >> 1) & 1;
        // Two-bit fields are masked with 3 and single-bit fields with 1. For example, value 0b1100
        // gives 3 here, and the field at bits 4 and 5 is 0.
        this.decodedFields[ResourceStrings.ResolveString(1898387207)] = (value >> 2) & 3;
        this.decodedFields[ResourceStrings.ResolveString(1898387244)] = (value >> 4) & 3;
        this.decodedFields[ResourceStrings.ResolveString(1898387293)] = (value >> 6) & 1;
        this.decodedFields[ResourceStrings.ResolveString(1898387278)] = (value >> 7) & 3;
        this.decodedFields[ResourceStrings.ResolveString(1898387327)] = (value >> 9) & 1;
        // Bits 10 to 14 form a five-bit two's-complement number. When bit 4 of it is set, OR-ing
        // with -16 sign-extends it, so 0x1F becomes -1 and 0x10 becomes -16, while 0x0F stays 15.
        var offset = (value >> 10) & 0x1f;
        if ((offset & 16) != 0) {offset |= -16;}
        this.decodedFields[ResourceStrings.ResolveString(1898387306)] = offset;
        this.decodedFields[ResourceStrings.ResolveString(1898387349)] = (value >> 15) & 1;
        // When Jbig2SegmentReader.DebugEnabled is set, the decoded field table is written to the
        // console after every SetPosition.
        if (Jbig2SegmentReader.DebugEnabled) {
                System.Console.WriteLine(this.decodedFields);
        }
    }
}
internal sealed partial class PdfFormField : GemBox.Pdf.PdfObject, IOperationState, IFieldContainer {
    /// <summary>
    /// Descriptor for the parent entry. It is typed as a dictionary and marked
    /// PdfRequirement.Indirect, so the parent is written as a reference to another object.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

    private static readonly PdfEntryDescriptor parentEntry
            = new PdfEntryDescriptor(
                ResourceStrings.ResolveString(1898149069),
                PdfObjectType2.Dictionary,
                440,
                GemBox.Pdf.PdfVersion.PDF_1_0,
                PdfRequirement.Indirect);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor
    nameEntry = new PdfEntryDescriptor(
        ResourceStrings.ResolveString(1898417257),
        PdfObjectType2.String,
        441,
        GemBox.Pdf.PdfVersion.PDF_1_0,
        PdfRequirement.Optional);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor
    kidsEntry = new PdfEntryDescriptor(
        ResourceStrings.ResolveString(1898149285),
        PdfObjectType2.Array,
        441,
        GemBox.Pdf.PdfVersion.PDF_1_0,
        PdfRequirement.Optional);

    /// <summary>
    /// Cached wrapper over the kids array. GetKids creates it on first use and reuses it after
    /// that.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FormFieldCollection
    kids;
    /// <summary>
    /// Setting the dictionary's State to this links the raw dictionary back to its wrapper, so code
    /// holding only the dictionary can reach the field object.
    /// </summary>
    private PdfFormField(GemBox.Pdf.Objects.PdfDictionary dictionary) {
        this.mhe = dictionary; this.mhe.State = this;
    }
	/// <summary>
	/// Registers a factory with PdfBasicCollection so that dictionaries of this kind can be turned
	/// into PdfFormField instances through the private constructor.
	/// </summary>
	static PdfFormField() {
        GemBox.Pdf.Objects.PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfFormField>(new System.Func<
            GemBox.Pdf.Objects.PdfDictionary,
            PdfFormField>(PdfFormField.Factory.Instance.Create)
        ));}
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal override GemBox.Pdf.Objects.PdfBasicCollection Source {
        get {
            return this.mhe;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override GemBox.Pdf.Objects.PdfDictionary GetDictionary() {
        return this.mhe;
    }
    /// <summary>
    /// Finds the owning document through the containing dictionary's State. It returns null when
    /// the dictionary has no container.
    /// </summary>
    internal GemBox.Pdf.PdfDocument GetDocument() {
        return (GemBox.Pdf.PdfDocument)this.mhe.ContainingDictionary?.State;
    }
    /// <summary>
    /// A new field is created with an empty kids array, so GetKids works on it at once.
    /// </summary>
    internal static PdfFormField CreateEmpty() {
        var field = new PdfFormField(GemBox.Pdf.Objects.PdfDictionary.Create());
        field.Initialize();return field;
    }
    internal override void Initialize() {this.SetKids(GemBox.Pdf.Objects.PdfArray.Create());}
    /// <summary>
    /// The collection is backed by the kids entry through ObjectBackedArrayProperty, so changes to
    /// it act on the underlying dictionary entry.
    /// </summary>
    public FormFieldCollection GetKids() {
        if (this.kids == null) {
            this.kids = new FormFieldCollection(this, ObjectBackedArrayProperty.Create((GemBox.Pdf.PdfObject)this, kidsEntry));
        }
        return this.kids;
    }
    /// <summary>
    /// Finds the collection this field belongs to. It first tries the kids of whatever mhl()
    /// returns, and then the document form's field tree if that tree contains this field. It
    /// returns null when neither applies.
    /// </summary>
    internal FormFieldCollection ResolveFieldList() {
        if (this.mhl() != null) {return this.mhl().GetKids();}
        var form = this.GetDocument()?.Form;
        if (form != null && form.GetFieldTree().Contains(this)) {return form.GetFieldTree();}
        return null;
    }
    /// <summary>
    /// A null collection clears the parent entry. Otherwise the entry is set to the dictionary of
    /// the form field that owns the collection.
    /// </summary>
    internal void SetParentField(FormFieldCollection collection) {this.SetParentEntry(collection?.GetFormDictionary());}
    private void SetParentEntry(PdfFormField parent) {this.mhe.SetEntry(PdfFormField.parentEntry, ((parent != null) ? parent.GetDictionary() : null));}
    /// <summary>
    /// Returns null when the name entry is absent.
    /// </summary>
    internal string GetFieldName() {return ((GemBox.Pdf.Objects.PdfString)this.mhe.GetEntry(PdfFormField.nameEntry))?.ToString();}
    internal void SetFieldName(string name) {this.mhe.SetEntry(PdfFormField.nameEntry, GemBox.Pdf.Objects.PdfString.CreateText(name));}
    internal void SetKids(GemBox.Pdf.Objects.PdfArray array) {this.mhe.SetEntry(PdfFormField.kidsEntry, array);}
    PdfFormField IFieldContainer.GetField() {return this;}
    /// <summary>
    /// Returns null and IsForm returns false, so callers can tell a field from the interactive form
    /// itself.
    /// </summary>
    GemBox.Pdf.Forms.PdfInteractiveForm IFieldContainer.GetForm() {return null;}
    /// <summary>
    /// The IOperationState members map onto field operations. State is the containing field list,
    /// setting state re-parents the field, and the key is the field's name.
    /// </summary>
    FormFieldCollection IOperationState.GetState() {return this.ResolveFieldList();}
    void IOperationState.SetState(FormFieldCollection collection) {this.SetParentField(collection);}
    string IOperationState.GetKey() {return this.GetFieldName();}
    bool IOperationState.IsForm() {return false;}
    GemBox.Pdf.Objects.PdfDictionary IOperationState.GetDictionary() {return this.mhe;}
    [System.Serializable]
    private sealed class Factory {
        public static readonly PdfFormField.Factory Instance = new PdfFormField.Factory();
        public Factory() {}
        internal PdfFormField Create(GemBox.Pdf.Objects.PdfDictionary dictionary) {
                return new PdfFormField(dictionary);
        }
    }
}
/// <summary>
/// An axis-aligned rectangle stored as its bottom-left corner plus width and height. Its top is
/// bottom + height and its right edge is left + width.
/// </summary>
internal sealed class Rectangle2 : BoundingBoxBase {
    private double
    left;
    private double
    bottom;
    private double
    width;
    private double
    height;
    internal Rectangle2(double
    left, double
    bottom, double
    width, double
    height) {this.SetLeft(left);this.SetBottom(bottom);this.SetWidth(width);this.SetHeight(height);}
    internal
    Rectangle2(Rectangle2 other) : this(other.GetLeft(), other.GetBottom(), other.GetWidth(), other.GetHeight()) {}
    /// <summary>
    /// Returns a copy with a new bottom and height, keeping left and width, or null if the new top
    /// would rise above the current top. A tolerance of 0.001 absorbs rounding: with bottom 10 and
    /// height 20, a new top of 30.0005 is accepted and 30.002 is rejected.
    /// </summary>
    internal override
    Rectangle2 TryResize(double newBottom, double newHeight) {
        if ((newBottom + newHeight) > (this.GetBottom() + this.GetHeight() + 0.001))
        return null;
        return new Rectangle2(this.GetLeft(), newBottom, this.GetWidth(), newHeight);
    }
    /// <summary>
    /// Uses the same test and tolerance as TryResize without building a rectangle.
    /// </summary>
    internal override bool CanResize(double newBottom, double newHeight) {return (newBottom + newHeight) <= this.GetBottom() + this.GetHeight() + 0.001;}
    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetLeft() {
        return this.left;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLeft(double
    value) {this.left = value;}
    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetBottom() {
        return this.bottom;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetBottom(double
    value) {this.bottom = value;}
    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetWidth() {
        return this.width;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetWidth(double
    value) {this.width = value;}
    [System.Runtime.CompilerServices.SpecialName]
    internal override double GetHeight() {
        return this.height;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetHeight(double
    value) {
        this.height = value;
    }
    /// <summary>
    /// With a null argument the same instance is returned, not a copy. Otherwise a copy is grown,
    /// so this rectangle is left unchanged.
    /// </summary>
    internal override BoundingBoxBase Union(BoundingBoxBase other) {
        if (other == null)
        {
            return this;
        }
        var result = new Rectangle2(this);
        result.ExpandToInclude(other);
        return result;
    }
    /// <summary>
    /// Grows this rectangle in place to the smallest box covering both. For example, (0,0,10,10)
    /// with (5,5,10,10) has right and top edges of 15, and gives (0,0,15,15).
    /// </summary>
    internal override void ExpandToInclude(BoundingBoxBase other) {
        if (other == null) {
            return;
        }
        var minBottom = Math.Min(
            this.GetBottom(),
            other.GetBottom());
        var minLeft = Math.Min(
            this.GetLeft(),
            other.GetLeft());
        var maxRight = Math.Max(
            this.GetLeft() + this.GetWidth(),
            other.GetLeft() + other.GetWidth());
        var maxTop = Math.Max(
            this.GetBottom() + this.GetHeight(),
            other.GetBottom() + other.GetHeight());
        this.SetBounds(minLeft, minBottom, maxRight - minLeft, maxTop - minBottom);
    }
    internal override BoundingBoxBase WithInsetBottom(double amount) {
        var result = new Rectangle2(this);
        result.InsetBottom(amount);
        return result;
    }
    /// <summary>
    /// Raises the bottom by the full amount but never lets the height go below zero. With height 5
    /// and amount 8, the bottom moves up 8 and the height becomes 0.
    /// </summary>
    internal override void InsetBottom(double amount) {
        this.SetBounds(
            this.GetLeft(),
            this.GetBottom() + amount,
            this.GetWidth(),
            Math.Max(this.GetHeight() - amount, 0d));
    }
    /// <summary>
    /// The source's X and Y become left and bottom.
    /// </summary>
    internal static Rectangle2 FromSource(PreciseRect source) {
        return new Rectangle2(
            source.GetX(),
            source.GetY(),
            source.GetWidth(),
            source.GetHeight());
    }
    internal void SetBounds(double left, double bottom, double width, double height) {
        this.SetLeft(left);
        this.SetBottom(bottom);
        this.SetWidth(width);
        this.SetHeight(height);
    }
}
/// <summary>
/// A growable list of unmanaged values on top of a pooled buffer. ReleaseBuffer must be called to
/// return the buffer, because this ref struct has no Dispose.
/// </summary>
internal ref struct SpanList<T0> where T0 : unmanaged {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PooledBuffer3<T0> buffer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Span<T0> span;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool
    released;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int
    count;
    /// <summary>
    /// A capacity below 1 is replaced with 4, so the first Add never has to grow an empty buffer.
    /// </summary>
    public SpanList(int
    capacity) {
        if (capacity < 1) {
            capacity = 4;
        }
        this.buffer = new PooledBuffer3<T0>(capacity);
        this.span = this.buffer.GetSpan();
        this.released = false;
        this.SetCount(0);
    }
    public readonly int
    Count() {
        return this.count;
    }
    private void SetCount(int
    value) {
        this.count = value;
    }
    [System.Runtime.CompilerServices.IndexerName("Item")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public
    T0 this[int
        index] {
        get {
            // The unsigned cast makes negative indexes fail the same bound check, since -1 becomes
            // a large unsigned number.
            if ((uint)index >= (uint)this.Count()) {SpanList<
            T0>.ThrowIndexOutOfRange();
            }
            return this.span[index];
        }
        set {
            // Any index at or past Count, including a negative one, appends the value at the end
            // instead of storing it at that index.
            if ((uint)index >= (uint)this.Count()) {this.Add(value);
            return;
            }
            this.span[index] = value;
        }
    }
    /// <summary>
    /// Stores in place while the span has room. Otherwise it rents a buffer of twice the span
    /// length, or 4 if the span is empty, copies the elements, returns the old buffer and then
    /// stores.
    /// </summary>
    public void Add(T0 item) {
        ref var span = ref this.span;
        var index = (uint)this.Count();
        if (index < (uint)this.span.Length) {this.SetCount((int)index + 1);
        span[(int)index] = item;
        return;
        }
        var newCapacity = this.span.Length == 0 ? 4 : this.span.Length * 2;
        // Doubling past int.MaxValue wraps to a negative number, which the unsigned cast turns
        // huge. A span of 1.5 billion elements therefore doubles to an overflowed value and is
        // capped at 2147483591.
        if ((uint)newCapacity > 2147483591U) {
            newCapacity = 2147483591;
        }
        var developerArray = new PooledBuffer3<T0>(newCapacity);
        var span2 = developerArray.GetSpan();
        this.span.CopyTo(span2);
        this.buffer.Dispose();
        this.buffer = developerArray;
        this.span = span2;
        ref var span3 = ref this.span;
        index = (uint)this.Count();
        this.SetCount((int)index + 1);
        span3[(int)index] = item;
    }
    /// <summary>
    /// Removes from the front by slicing the span forward, so the buffer start is skipped rather
    /// than shifted. The usable length shrinks by one until Clear restores the full buffer.
    /// </summary>
    public T0 TakeFirst() {
        var newCount = this.Count() - 1;
        if (newCount < 0) {SpanList<T0>.ThrowEmpty();}
        var result = this.span[0];
        this.span = this.span.Slice(1);
        this.SetCount(newCount);
        return result;
    }
    /// <summary>
    /// Only the count shrinks. The removed value stays in the buffer until it is overwritten.
    /// </summary>
    public T0 RemoveLast() {
        var newCount = this.Count() - 1;
        if (newCount < 0) {SpanList<T0>.ThrowEmpty();}
        this.SetCount(newCount);
        return this.span[newCount];
    }
    /// <summary>
    /// Resetting the span undoes any slicing done by TakeFirst.
    /// </summary>
    public void Clear() {
        this.SetCount(0);
        this.span = this.buffer.GetSpan();
    }
    /// <summary>
    /// The released flag makes repeated calls harmless, so the pooled buffer is returned only once.
    /// </summary>
    public void ReleaseBuffer() {
        if (this.released) {return;}
        this.buffer.Dispose();
        this.released = true;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void ThrowIndexOutOfRange() {
        throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898426532));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void ThrowEmpty() {
        throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898426648));
    }
}
[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
internal sealed class EnumNameAttribute : System.Attribute {
    /// <summary>
    /// Shared table filled once in the static constructor, mapping each attribute's value to its
    /// name.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly
    System.Collections.Generic.Dictionary<object, string>
    names;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly
	object value;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string
    name;
    /// <summary>
    /// Reads EnumNameAttribute instances from the fields of TagKind. A field may carry several of
    /// them, and a later attribute with an equal value replaces the earlier name.
    /// </summary>
    static EnumNameAttribute() {
        names = new System.Collections.Generic.Dictionary<
        object, string>();
        var fields = typeof(TagKind).GetFields();
        foreach (System.Reflection.FieldInfo fieldInfo in fields)
        {
            foreach (EnumNameAttribute attribute in
            System.Reflection.CustomAttributeExtensions.GetCustomAttributes<EnumNameAttribute>((System.Reflection.MemberInfo)fieldInfo, false))
                {
                    names[attribute.GetValue()] = attribute.GetName();
                }
            }
        }
    public EnumNameAttribute(object
    value, string
    name) {
        this.value = value;
        this.name = name;
    }
    public
	object GetValue() {return this.value;}
    public string GetName() {return this.name;}
    /// <summary>
    /// Looks up only by value, using the boxed object's Equals, so the value must have the same
    /// type as the one stored in the attribute. It returns null when no name is registered, and
    /// enumType takes no part in the lookup.
    /// </summary>
    public static string GetNameFor(EnumType enumType, object
    value) {
        string result;
        if (!EnumNameAttribute.names.TryGetValue(value, out result)) {
            return null;
        }
        return result;
    }
}
[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<ObjectRange>))]
internal sealed class ObjectRangeList : System.Collections.Generic.IEnumerable<ObjectRange>, System.Collections.IEnumerable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ObjectRange[] ranges;
    /// <summary>
    /// Merges the caller's list in place, which reorders and trims it, and then keeps an array
    /// copy.
    /// </summary>
    internal ObjectRangeList(System.Collections.Generic.List<
    ObjectRange> ranges, bool allowOverlap, int size) {
        ObjectRangeList.MergeRanges(ranges, allowOverlap, size);
        this.ranges = ranges.ToArray();
    }
    /// <summary>
    /// Sorts the caller's entries by object number and groups consecutive numbers into ranges. For
    /// example, numbers 0,1,2,5,6 give a range from index 0 of length 3 and one from index 3 of
    /// length 2.
    /// </summary>
    internal ObjectRangeList(System.Collections.Generic.List<
    XrefEntry> entries) {
        System.Collections.Generic.List<
        ObjectRange> list = new System.Collections.Generic.List<ObjectRange>();
        if (0 < entries.Count) {
            entries.Sort(XrefEntry.ObjectNumberOrder);
            var start = 0;
            var length = 1;
            var index = 1;
            var previous = entries[0].ObjectNumber();
            while (index < entries.Count) {
                var current = entries[index].ObjectNumber();
                // Only a step of exactly 1 extends the current range. A repeated number or a gap
                // starts a new range.
                if (1 == current - previous) {
                    length++;
                } else {
                    list.Add(new ObjectRange(entries, start, length));
                    start = index;
                    length = 1;
                }
                index++;
                previous = current;
            }
            list.Add(new ObjectRange(entries, start, length));
            this.ranges = list.ToArray();
            return;
        }
        // With no entries, a single empty range is stored, so the array always has at least one
        // element.
        list.Add(new ObjectRange(entries, 0, 0));
        this.ranges = list.ToArray();
    }
    public int Count {
        get {
            return this.ranges.Length;
        }
    }
    /// <summary>
    /// Uses the last range, whose first object number plus count gives one past the highest number.
    /// For example, a last range starting at 10 with 5 objects gives 15. At least one range must
    /// exist.
    /// </summary>
    internal int GetTotalObjectCount() {
        var developerPdfObjectReferenceProxy = this.ranges[this.ranges.Length - 1];
        return developerPdfObjectReferenceProxy.FirstObjectNumber + developerPdfObjectReferenceProxy.Count;
    }
    [System.Runtime.CompilerServices.IndexerName("Item")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal ObjectRange this[int
    index] {
        get {
            return this.ranges[index];
        }
    }
    /// <summary>
    /// On success, offset is the position within the range: object 13 in a range starting at 10
    /// gives offset 3. On failure, the range is null and the offset is -1.
    /// </summary>
    internal bool TryFindRange(int
    objectNumber, out ObjectRange
    range, out int
    offset) {
        var index = ListSearch.FindIndex(this.ranges, objectNumber);
        if (index >= 0) { range = this.ranges[index]; offset = objectNumber - range.FirstObjectNumber; return true; }
        range = null;
        const int notFound = -1;
        offset = notFound;
        return false;
    }
    /// <summary>
    /// Ranges are inserted in list order, so a range already in the map wins over later ones that
    /// overlap it. The sorted values then replace the list's contents in ascending order.
    /// </summary>
    private static void MergeRanges(System.Collections.Generic.List<
    ObjectRange> ranges, bool allowOverlap, int size) {
        var dictionary = new System.Collections.Generic.SortedDictionary<ObjectRangeList.ObjectNumberSpan, ObjectRange>();
        var list = ranges;
        foreach (ObjectRange developerPdfObjectReferenceProxy in list)
        {
            ObjectRangeList.InsertRange(dictionary, developerPdfObjectReferenceProxy, allowOverlap, size);
        }
        ranges.Clear();
        ranges.AddRange(dictionary.Values);
    }
    /// <summary>
    /// Because spans compare equal whenever they overlap, the lookup finds any existing range that
    /// overlaps the new one. Without overlap the range is simply added.
    /// </summary>
    private static void InsertRange(System.Collections.Generic.IDictionary<ObjectRangeList.ObjectNumberSpan, ObjectRange> spans, ObjectRange range, bool allowOverlap, int size) {
        var span = new ObjectRangeList.ObjectNumberSpan(range);
        ObjectRange developerPdfObjectReferenceProxy;
        if (!spans.TryGetValue(
new ObjectRangeList.ObjectNumberSpan(range),
    out developerPdfObjectReferenceProxy
)) {spans.Add(span, range); return;}
        if (!allowOverlap) {
            // When overlap is not allowed, any overlap fails parsing with a PdfParseException.
            throw new PdfParseException(ResourceStrings.ResolveString(1898132114), 48);
        }
        var existingSpan = new ObjectRangeList.ObjectNumberSpan(developerPdfObjectReferenceProxy);
        // Only the parts of the new range that fall outside the existing one are kept. New 5..24
        // over existing 10..19 gives before 5, inserting 5..9, and after 5, inserting 20..24. The
        // middle is dropped.
        var before = existingSpan.first - span.first;
        var after = span.last - existingSpan.last;
        if (before > 0) {
            // The pieces are inserted recursively, so they are checked again against any other
            // ranges they overlap.
            ObjectRangeList.InsertRange(spans, range.TakeLeading(before), allowOverlap, size);
        }
        if (after > 0) {
            ObjectRangeList.InsertRange(spans, range.TakeTrailing(after, size), allowOverlap, size);
        }
    }
    /// <summary>
    /// Each range adds into a three-slot counts array. The running total and widest values are
    /// threaded through by reference, but only the counts are returned.
    /// </summary>
    internal int[] ComputeStatistics() {
        var counts = new int[3];
        long total = 0L;
        ushort widest = 0;
        var index = 0;
        while (index < this.ranges.Length) {
            this.ranges[index].AccumulateStatistics(counts, ref total, ref widest); index++;}
        return counts;
    }
    public System.Collections.Generic.IEnumerator<ObjectRange> GetEnumerator() {
        return ((System.Collections.Generic.IEnumerable<
        ObjectRange>)this.ranges).GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this.ranges.GetEnumerator();
    }
    /// <summary>
    /// An inclusive object-number interval whose comparison treats every overlapping pair as equal.
    /// This makes the sorted dictionary act as an interval lookup as long as the stored spans stay
    /// disjoint.
    /// </summary>
    private struct ObjectNumberSpan : System.IComparable<ObjectRangeList.ObjectNumberSpan> {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly int
        first;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public readonly int
        last;
        /// <summary>
        /// The last number is first + count - 1, so a range of count 0 gives last = first - 1.
        /// </summary>
        public ObjectNumberSpan(ObjectRange range) : this(range.FirstObjectNumber, range.FirstObjectNumber + range.Count - 1) {}
        public ObjectNumberSpan(int
        first, int
        last) {
            this.first = first;
            this.last = last;
        }
        /// <summary>
        /// Returns -1 or 1 only when the spans are fully apart. Touching spans such as 5..9 and
        /// 9..12 overlap and compare as 0.
        /// </summary>
        public int CompareTo(ObjectRangeList.ObjectNumberSpan other) {
                if (this.last < other.first)
                {
                    return -1;
                }
                if (other.last < this.first)
                {
                    return 1;
                }
                return 0;
        }
        public override string ToString() {
            return FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898132076), new
                object[]
                    {
                        this.first, this.last
                    });
        }
    }
}
/// <summary>
/// Holds a name, a target value and a fixed items array. The name and target can be replaced later,
/// while the array reference is stored as given.
/// </summary>
internal sealed class FieldDescriptor {
    private string
    name;
    private PdfValue
    target;
    private readonly FontGlyphData[]
    items;
    public FieldDescriptor(string
    name, PdfValue
    target, FontGlyphData[]
    items) {
        this.SetName(name);
        this.SetTarget(target);
        this.items = items;
    }
    public string GetName() {
        return this.name;
    }
    public void SetName(string
    value) {
        this.name = value;
    }
    public PdfValue GetTarget() {
        return this.target;
    }
    public void SetTarget(PdfValue
    value) {
        this.target = value;
    }
    public FontGlyphData[] GetItems() {
        return this.items;
    }
}

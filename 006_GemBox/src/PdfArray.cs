using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GemBox.Pdf.Objects;

[DebuggerTypeProxy(typeof(PdfArrayDebugView))]
internal sealed class PdfArray : DataSource2, IList<Operand>, ICollection<Operand>, IEnumerable<Operand>, IEnumerable, IList, ICollection, IReadOnlyList<Operand>, IReadOnlyCollection<Operand>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Operand[] items;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int count;

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfArray"/> class.
    /// </summary>
    private PdfArray()
    {
        this.items = Array.Empty<Operand>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfArray"/> class.
    /// </summary>
    /// <param name="capacity">The initial capacity of an array.</param>
    private PdfArray(int a)
    {
        this.items = a == 0 ? Array.Empty<Operand>() : new Operand[a];
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfArray"/> class.
    /// </summary>
    /// <param name="capacity">The initial capacity of an array.</param>
    /// <param name="value">The object value to fill an array with.</param>
    private PdfArray(int a, NumberBase b)
    {
        this.items = a == 0 ? Array.Empty<Operand>() : new Operand[a];
        for (int a0 = 0; a0 < a; a0++) this.items[a0] = b;
    }

    /// <summary>
    /// Gets an array that is always empty.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfArray Empty = CreateEmpty();

    /// <summary>
    /// Creates an array that is always empty.
    /// </summary>
    private static PdfArray CreateEmpty()
    {
        PdfArray a = new PdfArray();
        // The shared Empty instance is read-only, so every mutator throws on it.
        a.MakeReadOnly();
        return a;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PdfArray"/> class.
    /// </summary>
    public static PdfArray Create()
    {
        return new PdfArray();
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PdfArray"/> class with a specified initial capacity.
    /// </summary>
    /// <param name="capacity">The initial capacity of an array.</param>
    public static PdfArray Create(int a)
    {
        // A capacity of zero is allowed and allocates nothing.
        if (a < 0) throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864731573), a, ResourceStrings.GetString(-1864961970));
        return new PdfArray(a);
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PdfArray"/> class with objects from the specified collection.
    /// </summary>
    /// <param name="list">The collection to wrap or copy.</param>
    public static PdfArray Create<T>(IEnumerable<T> a) where T : Operand
    {
        ArgumentValidator.NotNull(a, ResourceStrings.GetString(-1865257814));
        PdfArray b = new PdfArray();

        ICollection<T> c = a as ICollection<T>;
        if (c != null)
        {
            int d = c.Count;
            // An empty source still gives a new, writable array, never the shared Empty.
            if (d == 0) return b;

            // Every item is validated before any state changes, so a stream in the input throws
            // with the new array still empty.
            foreach (T a0 in a)
            {
                b.ValidateItem(a0);
            }

            b.items = new Operand[d];

            // Only when T is exactly Operand can the storage be handed to the generic CopyTo as
            // T[]. Other T go through the non-generic CopyTo or a manual loop, relying on array
            // covariance.
            if (typeof (T) == typeof (Operand)) c.CopyTo((T[]) (object) b.items, 0);
            else
            {
                ICollection a0 = a as ICollection;
                if (a0 != null) a0.CopyTo(b.items, 0);
                else
                {
                    int a1 = 0;
                    foreach (T a2 in a)
                    {
                        b.items[a1++] = a2;
                    }
                }
            }

            // Count is set before items are attached, so attach handlers see a full array. The
            // source is enumerated up to three times.
            b.count = d;

            foreach (T a0 in a)
            {
                b.AttachItem(a0);
            }
        }
        else
        {
            // A plain sequence of unknown length goes through Add, item by item.
            foreach (T a0 in a)
            {
                b.Add(a0);
            }
            b.OnItemsChanged();
        }

        return b;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PdfArray"/> class with objects from the specified collection.
    /// </summary>
    /// <param name="list">The collection to wrap or copy.</param>
    public static PdfArray Create<T>(T[] a) where T : Operand
    {
        return Create(a as IEnumerable<T>);
    }

    /// <summary>
    /// Determines whether this instance and all his elements are of the same type, and the corresponding PDF object type. 
    /// If this instance is empty, <c>null</c> is returned.
    /// </summary>
    private PdfObjectType? GetCommonType()
    {
        // Returns null when the array is empty or holds more than one kind. ToString then falls
        // back to a generic name.
        if (this.count == 0) return null;

        PdfObjectType? a = this.items[0].ObjectKind();

        for (int a0 = 1; a0 < this.count; a0++)
        {
            if (this.items[a0].ObjectKind() != a) return null;
        }

        return a;
    }

    public override PdfObjectType ObjectKind()
    {
        return PdfObjectType.Array;
    }

    /// <summary>
    /// Gets the number of elements contained in the document object.
    /// </summary>
    /// <returns>The number of elements contained in the document object.</returns>
    public int Count
    {
        get { return this.count; }
    }

    /// <summary>
    /// Sets the number of elements contained in the document object.
    /// If value is less than current count, array is truncated.
    /// If value is greater than current count, array is filled with <see cref="PdfNull.Value"/> objects.
    /// </summary>
    internal void SetCount(int a)
    {
        while (a < this.count) this.RemoveAt(this.count - 1);
        while (a > this.count) this.Add(Operand.CreateNull());
    }

    private protected override int GetCount()
    {
        return this.Count;
    }

    internal int Capacity()
    {
        return this.items.Length;
    }

    /// <summary>
    /// Sets the capacity to the specified number of elements.
    /// </summary>
    internal void SetCapacity(int a)
    {
        // Expects a to be at least Count. A capacity of 0 switches back to the shared empty array.
        if (a != this.items.Length)
        {
            if (a > 0)
            {
                Operand[] b = new Operand[a];
                if (this.count > 0)
                    Array.Copy(this.items, 0, b, 0, this.count);
                this.items = b;
            }
            else
            {
                this.items = Array.Empty<Operand>();
            }
        }
    }

    /// <summary>
    /// Gets or sets the element at the specified index.
    /// </summary>
    /// <param name="index">Zero-based index of the element to get or set.</param>
    /// <returns>The element at the specified index.</returns>
    public Operand this[int a]
    {
        get
        {
            // The unsigned compare also rejects negative indices, which wrap to values above any
            // count.
            if ((uint) a >= (uint) this.count)
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864731472), a, ResourceStrings.GetString(-1864731483));
            return this.items[a];
        }
        set
        {
            if ((uint) a >= (uint) this.count)
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864731431), a, ResourceStrings.GetString(-1864731483));
            this.SetItemCore(a, value);
        }
    }

    /// <summary>
    /// Sets the element at the specified index doing the fastest cleanup.
    /// </summary>
    private void SetItemCore(int a, Operand b)
    {
        // The new item is validated before the old one is detached, so a rejected item leaves the
        // slot untouched. The old item is detached before the new one is attached.
        this.ThrowIfReadOnly();
        this.ValidateItem(b);
        this.DetachItem(this.items[a]);
        this.items[a] = b;
        this.AttachItem(b);
        this.OnChanged();
    }

    private protected override IEnumerator<Operand> GetEnumeratorCore(bool a)
    {
        return new Enumerator2(this);
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PdfArray"/> class with clones of elements of this instance.
    /// </summary>
    /// <param name="selector">A transform function to apply to each element.</param>
    /// <returns>A new instance of the <see cref="PdfArray"/> class with clones of elements of this instance.</returns>
    public PdfArray Project(Func<IndirectObject, Operand> a)
    {
        // The clone is given exactly Count capacity. Each clone is stored and attached to the new
        // array, never to this one.
        PdfArray b = new PdfArray(this.count);
        for (int c = 0; c < this.count; c++)
        {
            Operand d = b.CloneItem(this.items[c], a);
            b.items[b.count++] = d;
            b.AttachItem(d);
        }

        return b;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PdfArray"/> class with clones of elements of this instance.
    /// </summary>
    /// <param name="cloneStreams"><c>true</c> to clone <see cref="PdfStream"/>; otherwise, <c>false</c>.</param>
    /// <returns>A new instance of the <see cref="PdfArray"/> class with clones of elements of this instance.</returns>
    public PdfArray Project(bool a)
    {
        // With true, the Identity projection returns each indirect object as it is, so the clone
        // shares those references. With false, the clone projection from ContainerObject is used.
        return this.Project(a ? PdfArray.DelegateCache.IdentityProjection ?? (PdfArray.DelegateCache.IdentityProjection = new Func<IndirectObject, Operand>(PdfArray.DelegateCache.Instance.Identity)) : ContainerObject.GetCloneProjection());
    }

    private protected override ContainerObject CloneCore(Func<IndirectObject, Operand> a)
    {
        return this.Project(a);
    }

    private protected override void ValidateItem([NotNull]Operand a)
    {
        base.ValidateItem(a);

        if (a.ObjectKind() == PdfObjectType.Stream)
            throw new ArgumentException(ResourceStrings.GetString(-1864731442), ResourceStrings.GetString(-1864733833));
    }

    /// <summary>
    /// Increases the current capacity to at least the specified number of elements.
    /// </summary>
    private void EnsureCapacity(int a)
    {
        if (this.items.Length < a)
        {
            // Capacity grows 0 → 4 → 8 → 16 and so on, but never below the requested size.
            int b = this.items.Length == 0 ? 4 : this.items.Length * 2;
            if ((uint) b > 2146435071) b = 2146435071;  // Maximum array length

            if (b < a) b = a;

            this.SetCapacity(b);
        }
    }

    /// <summary>
    /// Inserts an object into this <see cref="PdfArray"/> at specified index.
    /// </summary>
    /// <param name="index">The zero-based index to insert an element at.</param>
    /// <param name="item">The <see cref="IPdfObject"/> to insert.</param>
    /// <remarks><see cref="IPdfObject"/> must not be <see cref="PdfStream"/>.</remarks>
    public void Insert(int a, Operand b)
    {
        this.ThrowIfReadOnly();
        // Index == Count is allowed and appends.
        if ((uint) a > (uint) this.count)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864733828), a, ResourceStrings.GetString(-1864731483));
        this.ValidateItem(b);
        // The storage grows only when it is full. Items after the index are then shifted one slot
        // right.
        if (this.count == this.items.Length) this.EnsureCapacity(this.count + 1);
        if (a < this.count) Array.Copy(this.items, a, this.items, a + 1, this.count - a);
        this.items[a] = b;
        this.count++;
        this.AttachItem(b);
        this.OnChanged();
    }

    /// <summary>
    /// Adds an <see cref="IPdfObject"/> to the end of this <see cref="PdfArray"/>.
    /// </summary>
    /// <param name="item">The <see cref="IPdfObject"/> to add.</param>
    /// <remarks><see cref="IPdfObject"/> must not be <see cref="PdfStream"/>.</remarks>
    public void Add(Operand a)
    {
        this.ThrowIfReadOnly();
        this.ValidateItem(a);
        if (this.count == this.items.Length) this.EnsureCapacity(this.count + 1);
        this.items[this.count++] = a;
        this.AttachItem(a);
        this.OnChanged();
    }

    /// <summary>
    /// Removes an element at the specified index.
    /// </summary>
    /// <param name="index">Zero-based index of an element to remove.</param>
    public void RemoveAt(int a)
    {
        this.ThrowIfReadOnly();
        if ((uint) a >= (uint) this.count)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864733855), a, ResourceStrings.GetString(-1864731483));
        this.DetachItem(this.items[a]);
        this.count--;
        if (a < this.count) Array.Copy(this.items, a + 1, this.items, a, this.count - a);
        // The vacated last slot is cleared so the array holds no reference to the removed item.
        this.items[this.count] = null;
        this.OnChanged();
    }

    /// <summary>
    /// Tries to remove the first occurrence of an object.
    /// </summary>
    /// <param name="item">The <see cref="IPdfObject"/> to remove from this <see cref="PdfArray"/>.</param>
    public bool Remove(Operand a)
    {
        int a0 = this.IndexOf(a);
        if (a0 >= 0)
        {
            this.RemoveAt(a0);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes all objects from this <see cref="PdfArray"/>.
    /// </summary>
    public void Clear()
    {
        this.ThrowIfReadOnly();
        if (this.count > 0)
        {
            for (int a = 0; a < this.count; a++)
            {
                this.DetachItem(this.items[a]);
            }

            Array.Clear(this.items, 0, this.count);

            this.count = 0;
        }
        // OnChanged is raised even when the array was already empty.
        this.OnChanged();
    }

    /// <summary>
    /// Gets the zero-based index of the first occurrence of a specific object.
    /// </summary>
    /// <param name="item">The <see cref="IPdfObject"/> whose index is to be found.</param>
    /// <returns>Zero-based index of the first occurrence of a specific object.
    /// <para>If the object is not found, -1 is returned.</para></returns>
    /// <remarks><paramref name="item"/> is found using the <see cref="Object.Equals(Object)"/> method.</remarks>
    public int IndexOf(Operand a)
    {
        // A container whose Container is some other object can't be an element here, so the scan
        // is skipped. Equality follows Array.IndexOf over the used part only.
        return a == null || (a.IsContainerObject() && a.IsContainer() && (object) ((ContainerObject) a).Container != this)
            ? -1
            : Array.IndexOf(this.items, a, 0, this.count);
    }

    /// <summary>
    /// Gets a value indicating whether an object is in this <see cref="PdfArray"/> or not.
    /// </summary>
    /// <param name="item">The <see cref="IPdfObject"/> to locate in this <see cref="PdfArray"/>.</param>
    public bool Contains(Operand a)
    {
        return this.count != 0 && this.IndexOf(a) != -1;
    }

    /// <summary>
    /// Copies elements of the current <see cref="PdfArray"/> to a specified array.
    /// </summary>
    /// <param name="array">An one-dimensional array that is the destination of the elements
    /// copied from current <see cref="PdfArray"/>.</param>
    /// <param name="index">The starting index in the destination array.</param>
    public void CopyTo(Operand[] a, int b)
    {
        // Only the Count used slots are copied, not the spare capacity.
        Array.Copy(this.items, 0, a, b, this.count);
    }

    private protected override void CopyTo3(Array a, int b)
    {
        Array.Copy(this.items, 0, a, b, this.count);
    }

    /// <summary>
    /// Returns an enumerator that iterates through the <see cref="PdfArray"/>.
    /// </summary>
    public Enumerator2 GetItemEnumerator()
    {
        return new Enumerator2(this);
    }

    private protected override IEnumerator GetBoxedEnumerator()
    {
        return new Enumerator2(this);
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    public override string ToString()
    {
        PdfObjectType? a = GetCommonType();
        string b = a.HasValue ? ArrayAccessor.GetDisplayName(a.GetValueOrDefault()) : null;
        return (b ?? ResourceStrings.GetString(-1865398359)) + ResourceStrings.GetString(-1865222408) + this.Count.ToString() + ResourceStrings.GetString(-1865222878);
    }

    /// <summary>
    /// Eliminates reserved (but unused) space of this <see cref="PdfArray"/>.
    /// </summary>
    internal void TrimExcess()
    {
        // Trims only when less than 90% of capacity is used. For a capacity of 10, a count of 8
        // trims and 9 does not. A count of 0 gives the shared empty array.
        if (this.count < (int) (this.items.Length * 0.9))
            this.SetCapacity(this.count);
    }

    /// <summary>
    /// Inserts elements of a collection into this <see cref="PdfArray"/> at specified index.
    /// </summary>
    /// <param name="index">The zero-based index to insert an element at.</param>
    /// <param name="collection">The instance of <see cref="IEnumerable"/> with <see cref="IPdfObject"/> elements.</param>
    /// <remarks>Elements must not be <see cref="PdfStream"/>.</remarks>
    internal void InsertRange<T>(int a, IEnumerable<T> b) where T : Operand
    {
        this.ThrowIfReadOnly();

        ICollection<T> c = b as ICollection<T>;
        if (c != null)
        {
            int d = c.Count;
            if (d > 0)
            {
                foreach (T a0 in b)
                {
                    this.ValidateItem(a0);
                }

                this.EnsureCapacity(this.count + d);

                if (a < this.count)
                    Array.Copy(this.items, a, this.items, a + d, this.count - a);

                if ((object) this == c)
                {
                    // Inserting the array into itself: the tail has already moved right by d,
                    // which equals the original count. The prefix [0, a) is copied to [a, 2a),
                    // then the moved tail from a + d to [2a, ...). For example, [x, y, z] with a =
                    // 1 gives [x, x, y, z, y, z].
                    Array.Copy(this.items, 0, this.items, a, a);
                    Array.Copy(this.items, a + d, this.items, a * 2, this.count - a);
                }
                else if (typeof(T) == typeof(Operand))
                    c.CopyTo((T[]) (object) this.items, a);
                else
                {
                    ICollection a0 = b as ICollection;
                    if (a0 != null)
                        a0.CopyTo(this.items, a);
                    else
                    {
                        foreach (T a1 in b)
                        {
                            this.items[a++] = a1;
                        }
                    }
                }

                this.count += d;

                foreach (T a0 in b)
                {
                    this.AttachItem(a0);
                }
                this.OnChanged();
            }
        }
        else if (a < this.count)
        {
            foreach (T a0 in b)
            {
                this.Insert(a++, a0);
            }
        }
        else
        {
            foreach (T a0 in b)
            {
                this.Add(a0);
            }
        }
    }

    /// <summary>
    /// Adds objects to the end of this <see cref="PdfArray"/>.
    /// </summary>
    /// <param name="item">The collection of <see cref="IPdfObject"/> to add.</param>
    /// <remarks>Elements must not be <see cref="PdfStream"/>.</remarks>
    internal void AddRange<T>(IEnumerable<T> a) where T : Operand
    {
        this.InsertRange(this.count, a);
    }

    /// <summary>
    /// Removes a part of this instance.
    /// </summary>
    internal void RemoveRange(int a, int b)
    {
        // Expects 0 <= a and a + b <= Count. The items are detached before the tail moves left,
        // and the freed tail slots are cleared.
        this.ThrowIfReadOnly();

        if (b > 0)
        {
            for (int c = a, d = a + b; c < d; c++)
            {
                this.DetachItem(this.items[c]);
            }

            this.count -= b;

            if (a < this.count) Array.Copy(this.items, a + b, this.items, a, this.count - a);
            Array.Clear(this.items, this.count, b);

            this.OnChanged();
        }
    }

    /// <summary>
    /// Gets the object value of element at the specified index, dereferences it if it is a <see cref="PdfIndirectObject"/> 
    /// and determines if it is a <see cref="PdfNull"/>.
    ///  If <paramref name="expectedType"/> is not <see cref="PdfObjectType.Unknown"/> and does not match element's type, 
    /// it tries to automatically convert the element specified at <paramref name="index"/> to expected type. 
    /// This way the returned object is always either expected type object or null (or exception is thrown).
    /// </summary>
    /// <param name="index">Zero-based index of the element specified.</param>
    /// <param name="expectedType">Expected <see cref="PdfObjectType"/>.</param>
    /// <returns>The object value of element at the specified index, or <c>null</c> if <paramref name="index"/> is out of range 
    /// or element is <c>null</c> or or <see cref="PdfNull"/>. Or may throw an exception if the element is not null.</returns>
    internal Operand ResolveAt(int a, RequirementWrapper b)
    {
        PdfRequirement c = b.ReadRequirement();

        if (a < 0 || a >= this.count)
        {
            if (ArrayAccessor.HasRequirement(c, PdfRequirement.Required))
                throw new FontEntry(ResourceStrings.GetString(-1864733800), b, this, a, null);
            return null;
        }

        Operand d = this.items[a];

        // A direct null and an indirect object that resolves to null both read as null, before any
        // requirement or type check.
        if (d.IsNull())
            return null;

        if (d.IsIndirect())
        {
            // Direct and Indirect requirements are checked on the stored form, before
            // dereferencing. A direct value where Indirect is required throws here.
            if (ArrayAccessor.HasRequirement(c, PdfRequirement.Direct))
                throw new FontEntry(ResourceStrings.GetString(-1864733866), b, this, a, d);

            Operand a0 = ((IndirectObject) d).GetValue();
            if (a0.IsNull())
                return null;

            d = a0;
        }
        else if (ArrayAccessor.HasRequirement(c, PdfRequirement.Indirect))
        {
            throw new FontEntry(ResourceStrings.GetString(-1864733775), b, this, a, d);
        }

        if (!ArrayAccessor.IsCompatible(b.ExpectedType(), d.ObjectKind()))
        {
            bool a0 = true;

            ResourceHolder2 a1 = Owner?.Document?.Reader?.Source.GetResourceHolder();
            // The fix-ups below only run when the owning document was read with
            // RepairCorruptedDocuments on. Otherwise any type mismatch throws.
            if (a1 != null && a1.HasSource() && a1.GetSource().GetSettings().RepairCorruptedDocuments)
            {
                // Corrections for broken documents
                if (d.ObjectKind() == PdfObjectType.Stream && ArrayAccessor.IsCompatible(b.ExpectedType(), PdfObjectType.Dictionary))
                {
                    DecodeContext2 a2 = (DecodeContext2) d;
                    PdfDictionary a3 = a2.GetDictionary().Map(DelegateCache.ResolvedIdentityProjection ?? (DelegateCache.ResolvedIdentityProjection = new Func<IndirectObject, Operand>(DelegateCache.Instance.IdentityResolved)), DelegateCache.NotReferencedPredicate ?? (DelegateCache.NotReferencedPredicate = new Func<Utf8Sequence, bool>(DelegateCache.Instance.IsUnreferenced)));
                    d = a3;

                    // If the copied dictionary is empty and the entry is optional, the element is
                    // removed and null is returned. Indices of the later elements drop by one.
                    if (a3.Count == 0 && !ArrayAccessor.HasRequirement(c, PdfRequirement.Required))
                    {
                        using (this.Lock())
                        {
                            d = null;
                            this.RemoveAt(a);
                        }
                    }
                    else
                    {
                        // With an Indirect requirement, the stream's own indirect object is given
                        // the dictionary as its value. Otherwise the slot gets a new indirect
                        // object holding the dictionary.
                        if (ArrayAccessor.HasRequirement(c, PdfRequirement.Indirect))
                        {
                            IndirectObject a4 = a2.GetIndirectObject();
                            using (a4.Lock())
                                a4.SetValue(d);
                        }
                        else
                            this.items[a] = IndirectObject.Create(d);
                    }

                    a0 = false;
                }
                else if (!ArrayAccessor.HasRequirement(c, PdfRequirement.Required))
                {
                    using (this.Lock())
                    {
                        d = null;
                        this[a] = Operand.CreateNull();
                        a0 = false;
                    }
                }
            }

            if (a0)
                throw new FontEntry(ErrorMessages2.TypeMismatchOnGet(ArrayAccessor.GetDisplayName(b.ExpectedType())), b, this, a, d);
        }

        return d;
    }

    /// <summary>
    /// Sets the object value of element at the specified index and cleans up this instance as specified.
    /// </summary>
    /// <param name="index">Zero-based index of the element specified.</param>
    /// <param name="expectedType">Expected <see cref="PdfObjectType"/>.</param>
    /// <param name="value">The object value to set.</param>
    /// <remarks>If <paramref name="value"/>is <c>null</c> element is set to <see cref="PdfNull.Value"/>. 
    /// If this instance's length is lower than <paramref name="index"/>, additional capacity filled with 
    /// <see cref="PdfNull.Value"/> will be reserved, until the desired index can be reached. If length is larger than 
    /// <paramref name="index"/> and object at <paramref name="index"/> is last element in this instance, trailing
    /// null elements are removed.</remarks>
    internal void AssignAt(int a, RequirementWrapper b, Operand c)
    {
        PdfRequirement d = b.WriteRequirement();
        if ((uint) a >= (uint) this.count)
        {
            this.AssignBeyondEnd(a, b, c);
            return;
        }

        if (c == null) c = Operand.CreateNull();

        if (c.IsIndirect())
        {
            if (ArrayAccessor.HasRequirement(d, PdfRequirement.Direct))
                throw new FontEntry(ResourceStrings.GetString(-1864733701), b, this, a, c);

            Operand a0 = ((IndirectObject) c).GetValue();
            if (!ArrayAccessor.IsCompatible(b.ExpectedType(), a0.ObjectKind()))
                throw new FontEntry(ErrorMessages2.TypeMismatchIndirect(ArrayAccessor.GetDisplayName(b.ExpectedType())), b, this, a, c);

            this[a] = c;
        }
        else
        {
            if (!ArrayAccessor.IsCompatible(b.ExpectedType(), c.ObjectKind()))
            {
                throw new FontEntry(ErrorMessages2.TypeMismatchDirect(ArrayAccessor.GetDisplayName(b.ExpectedType())), b, this, a, c);
            }

            // Streams are never stored directly, since ValidateItem rejects them. Like values that
            // must be indirect, they are stored through an indirect object. An indirect container
            // already holding the value is reused, and so is the current indirect slot when
            // SetExistingIndirect is set. Otherwise a new indirect object is created.
            if (ArrayAccessor.HasRequirement(d, PdfRequirement.Indirect) || c.ObjectKind() == PdfObjectType.Stream)
            {
                Operand a0 = c.IsContainerObject() ? ((ContainerObject) c).Container : null;
                if (a0 != null && a0.IsIndirect())
                    this[a] = a0;
                else if (ArrayAccessor.HasRequirement(d, PdfRequirement.SetExistingIndirect) && this.items[a].IsIndirect())
                    ((IndirectObject) this.items[a]).SetValue(c);
                else
                    this[a] = IndirectObject.Create(c);
            }
            else
                this[a] = c;
        }

        // Writing the last element of an optional entry drops the trailing nulls. For example,
        // writing null at index 2 of [a, null, b] leaves [a].
        if (!ArrayAccessor.HasRequirement(d, PdfRequirement.Required) && a == this.count - 1) this.TrimTrailingNulls();
    }

    /// <summary>
    /// Replaces the first slot holding this exact instance (reference equality) with a new indirect
    /// object that wraps it. Returns null when the instance isn't an element.
    /// </summary>
    internal override IndirectObject WrapIndirect(ContainerObject a)
    {
        IndirectObject b = null;
        for (int c = 0; c < this.count; c++)
        {
            if ((object) this.items[c] == a)
            {
                this.DetachItem(a);
                b = IndirectObject.Create(a);
                this.RegisterIndirect(b);
                this.items[c] = b;
                this.AttachItem(b);

                this.OnChanged();
                break;
            }
        }

        return b;
    }

    internal void DeleteAt(int a, RequirementWrapper b)
    {
        PdfRequirement c = b.WriteRequirement();
        // Deleting past the end does nothing unless the entry is required, in which case it
        // throws.
        if ((uint) a >= (uint) this.count)
        {
            if (ArrayAccessor.HasRequirement(c, PdfRequirement.Required))
                throw new FontEntry(ResourceStrings.GetString(-1864733745), b, this, a, null);
        }
        else
        {
            this.RemoveAt(a);
            // a == Count after the removal means the last element went, and any nulls now at the
            // end are trimmed too.
            if (!ArrayAccessor.HasRequirement(c, PdfRequirement.Required) && a == this.count) this.TrimTrailingNulls();
        }
    }

    private void TrimTrailingNulls()
    {
        // Lowers Count past every trailing null, clearing each slot. All-null arrays end up empty.
        while (this.count > 0 && ArrayAccessor.IsNullValue(this.items[this.count - 1]))
        {
            (this.items[--this.count]) = null;
        }
    }

    internal void InsertResolved(int a, RequirementWrapper b, Operand c)
    {
        PdfRequirement d = b.WriteRequirement();
        // Index == Count is an ordinary append. Only indices past that go to AssignBeyondEnd.
        if ((uint) a > (uint) this.count)
        {
            this.AssignBeyondEnd(a, b, c);
            return;
        }

        // Appending a null to an optional entry is a no-op, so no trailing null is ever added.
        if (!ArrayAccessor.HasRequirement(d, PdfRequirement.Required) && a == this.count)
        {
            if (c == null || c.IsNull()) return;
        }

        if (c.IsIndirect())
        {
            if (ArrayAccessor.HasRequirement(d, PdfRequirement.Direct))
                throw new FontEntry(ResourceStrings.GetString(-1864733701), b, this, a, c);

            Operand a0 = ((IndirectObject) c).GetValue();
            if (!ArrayAccessor.HasRequirement(d, PdfRequirement.Required) && a == this.count && a0.IsNull()) return;

            if (!ArrayAccessor.IsCompatible(b.ExpectedType(), a0.ObjectKind()))
                throw new FontEntry(ErrorMessages2.TypeMismatchIndirect(ArrayAccessor.GetDisplayName(b.ExpectedType())), b, this, a, c);
        }
        else
        {
            if (!ArrayAccessor.IsCompatible(b.ExpectedType(), c.ObjectKind()))
            {
                throw new FontEntry(ErrorMessages2.TypeMismatchDirect(ArrayAccessor.GetDisplayName(b.ExpectedType())), b, this, a, c);
            }

            if (ArrayAccessor.HasRequirement(d, PdfRequirement.Indirect) || c.ObjectKind() == PdfObjectType.Stream)
            {
                Operand a0 = c.IsContainerObject() ? ((ContainerObject) c).Container : null;
                c = a0 != null && a0.IsIndirect() ? a0 : IndirectObject.Create(c);
            }
        }

        this.Insert(a, c);
    }

    private void AssignBeyondEnd(int a, RequirementWrapper b, Operand c)
    {
        PdfRequirement d = b.WriteRequirement();
        // A required element can't lie past the end, so this throws. A null or null-valued
        // optional element is ignored, so the array is never padded just to hold a null.
        if (ArrayAccessor.HasRequirement(d, PdfRequirement.Required))
            throw new FontEntry(ResourceStrings.GetString(-1864733745), b, this, a, c);

        if (c == null || c.IsNull()) return;

        if (c.IsIndirect())
        {
            if (ArrayAccessor.HasRequirement(d, PdfRequirement.Direct))
                throw new FontEntry(ResourceStrings.GetString(-1864733701), b, this, a, c);

            Operand a0 = ((IndirectObject) c).GetValue();
            if (a0.IsNull()) return;

            if (!ArrayAccessor.IsCompatible(b.ExpectedType(), a0.ObjectKind()))
                throw new FontEntry(ErrorMessages2.TypeMismatchIndirect(ArrayAccessor.GetDisplayName(b.ExpectedType())), b, this, a, c);
        }
        else
        {
            if (!ArrayAccessor.IsCompatible(b.ExpectedType(), c.ObjectKind()))
            {
                throw new FontEntry(ErrorMessages2.TypeMismatchDirect(ArrayAccessor.GetDisplayName(b.ExpectedType())), b, this, a, c);
            }

            if (ArrayAccessor.HasRequirement(d, PdfRequirement.Indirect) || c.ObjectKind() == PdfObjectType.Stream)
            {
                Operand a0 = c.IsContainerObject() ? ((ContainerObject) c).Container : null;
                c = a0 != null && a0.IsIndirect() ? a0 : IndirectObject.Create(c);
            }
        }

        // Pads with nulls up to index a, then sets the value through the indexer. For example,
        // count 2 and a = 4 fills slots 2 and 3 with nulls, puts c at 4, and leaves count at 5.
        this.EnsureCapacity(a + 1);
        while (this.count <= a) this.items[this.count++] = Operand.CreateNull();
        this[a] = c;
    }

    /// <summary>
    /// Matching elements are overwritten with null rather than removed, so the indices of all other
    /// elements stay the same. Returns the number replaced.
    /// </summary>
    private protected override int RemoveAll(Predicate<Operand> a)
    {
        int b = 0;
        for (int c = 0; c < this.count; c++)
        {
            if (a(this.items[c]))
            {
                this.SetItemCore(c, Operand.CreateNull());
                ++b;
            }
        }

        return b;
    }

    /// <summary>
    /// Replacements are written straight into the slots. Only elements that were not replaced are
    /// searched recursively. The returned total includes nested replacements, but OnItemsChanged is
    /// raised only for direct ones and only when b is true.
    /// </summary>
    internal override int ReplaceRecursive(Func<Operand, Operand> a, bool b)
    {
        int c = 0;
        int d = 0;
        for (int e = 0; e < this.count; e++)
        {
            Operand f = this.items[e];
            Operand g = a(f);
            if ((object) g != f)
            {
                this.items[e] = g;
                ++c;
            }
            else if (f is DataSource2 h) d += h.ReplaceRecursive(a, b);
        }

        if (b && c > 0) this.OnItemsChanged();
        return c + d;
    }

    /// <summary>
    /// Returns the first element of the given kind, or null if there is none. The cast throws when
    /// the kind matches but the element isn't a T.
    /// </summary>
    internal T FirstOfKind<T>(PdfObjectType a) where T : Operand
    {
        for (int b = 0; b < this.count; b++)
        {
            Operand c = this.items[b];
            if (c.ObjectKind() == a) return (T) c;
        }

        return null;
    }

    /// <summary>
    /// Same as FirstOfKind, but searches from the end.
    /// </summary>
    internal T LastOfKind<T>(PdfObjectType a) where T : Operand
    {
        for (int b = this.count - 1; b >= 0; b--)
        {
            Operand c = this.items[b];
            if (c.ObjectKind() == a) return (T) c;
        }

        return null;
    }

    /// <summary>
    /// A read-only array is reported as fixed size, since its length can't change.
    /// </summary>
    bool IList.IsFixedSize
    {
        get { return this.IsReadOnly; }
    }

    object IList.this[int a]
    {
        get { return this[a]; }
        set { this[a] = (Operand) value; }
    }

    IEnumerator<Operand> IEnumerable<Operand>.GetEnumerator()
    {
        return new Enumerator2(this);
    }

    void IList.Insert(int a, object b)
    {
        this.Insert(a, (Operand) b);
    }

    int IList.Add(object a)
    {
        this.Add((Operand) a);
        // The item was appended, so its index is Count - 1.
        return this.Count - 1;
    }

    /// <summary>
    /// Values that aren't Operand are ignored rather than rejected.
    /// </summary>
    void IList.Remove(object a)
    {
        Operand a0 = a as Operand;
        if (a0 != null) this.Remove(a0);
    }

    int IList.IndexOf(object a)
    {
        Operand a0 = a as Operand;
        if (a0 == null) return -1;

        return this.IndexOf(a0);
    }

    bool IList.Contains(object a)
    {
        Operand a0 = a as Operand;
        if (a0 == null) return false;

        return this.Contains(a0);
    }

    /// <summary>
    /// Enumerates the elements of a <see cref="PdfArray"/>.
    /// </summary>
    public struct Enumerator2 : IEnumerator<Operand>, IEnumerator, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfArray array;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int version;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Operand current;

        internal Enumerator2(PdfArray a)
        {
            this.array = a;
            this.version = a.GetVersion();
            this.index = 0;
            this.current = null;
        }

        /// <summary>
        /// Gets the current element in the array.
        /// </summary>
        public Operand Current
        {
            get { return this.current; }
        }

        /// <summary>
        /// Moves to the next element in the document object.
        /// </summary>
        /// <returns><c>true</c> if the enumerator was successfully advanced to the next element; otherwise, <c>false</c>.</returns>
        public bool MoveNext()
        {
            PdfArray a = this.array;
            // The version snapshot detects any change made during enumeration. MoveNextRare throws
            // in that case.
            if (this.version == a.GetVersion() && (uint) this.index < (uint) a.count)
            {
                this.current = a.items[this.index];
                ++this.index;
                return true;
            }

            return this.MoveNextRare();
        }

        private bool MoveNextRare()
        {
            if (this.version != this.array.GetVersion())
                throw new InvalidOperationException(ResourceStrings.GetString(-1865088207));
            // Count + 1 marks the end. IEnumerator.Current treats it, and index 0, as having no
            // current element.
            this.index = this.array.count + 1;
            this.current = null;
            return false;
        }

        /// <summary>
        /// Releases all resources used by this enumerator.
        /// </summary>
        public void Dispose()
        {
        }

        object IEnumerator.Current
        {
            get
            {
                // Only the non-generic Current throws outside the enumeration. The generic Current
                // returns whatever was last stored, which is null before the first move and after
                // the end.
                if (this.index == 0 || this.index == this.array.count + 1)
                    throw new InvalidOperationException(ResourceStrings.GetString(-1865088131));
                return this.Current;
            }
        }

        void IEnumerator.Reset()
        {
            if (this.version != this.array.GetVersion())
                throw new InvalidOperationException(ResourceStrings.GetString(-1865088207));
            this.index = 0;
            this.current = null;
        }
    }

    [Serializable]
    private sealed class DelegateCache
    {
        /// <summary>
        /// Delegates are created on first use and then reused.
        /// </summary>
        public static Func<IndirectObject, Operand> IdentityProjection;
        public static Func<IndirectObject, Operand> ResolvedIdentityProjection;
        public static Func<Utf8Sequence, bool> NotReferencedPredicate;

        public static readonly PdfArray.DelegateCache Instance = new PdfArray.DelegateCache();

        public DelegateCache()
        {
        }

        internal Operand Identity(IndirectObject a)
        {
            return a;
        }

        internal Operand IdentityResolved(IndirectObject a)
        {
            return a;
        }

        internal bool IsUnreferenced(Utf8Sequence a)
        {
            // True when the key is none of the stream keys.
            return !DecodeContext2.GetStreamKeys().Any(delegate (PdfKeyDescriptor b)
            {
                return b.GetName().Equals(a);
            });
        }
    }
}

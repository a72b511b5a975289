namespace GemBox.Pdf;

using GemBox.Pdf.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

/// <summary>
/// Represents a collection of outlines linked together with next/previous relation.
/// </summary>
/// <threadsafety static="true" instance="false"/>
/// <filterpriority>2</filterpriority>
[ComVisible(false)]
public sealed partial class PdfOutlineCollection : PdfCollection<PdfOutline>
{
    /// <summary>
    /// Back-reference to the object whose dictionary stores the First, Last and Count entries;
    /// every structural change goes through it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfOutlineHolder holder;
    /// <summary>
    /// Cached number of items in the chain. Null means not yet counted, and CalculateCount fills it
    /// on first use. Incrementing or decrementing a null value leaves it null, so edits made before
    /// the first count need no special case.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int? count;
    /// <summary>
    /// Bumped on every structural change so that open enumerators can detect that the collection
    /// was modified.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int version;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo FirstProperty = new(PdfResourceStrings.ResolveString(1898123128), PdfObjectType.Dictionary, TypeFlags.PdfOutline, PdfVersion.PDF_1_0, PdfEntryRequirement.Indirect, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo LastProperty = new(PdfResourceStrings.ResolveString(1898108245), PdfObjectType.Dictionary, TypeFlags.PdfOutline, PdfVersion.PDF_1_0, PdfEntryRequirement.Indirect, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfPropertyInfo CountProperty = new(PdfResourceStrings.ResolveString(1898108232), PdfObjectType.Number, TypeFlags.PdfOutline, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

    /// <summary>
    /// Used for an existing holder. The holder's dictionary becomes the owner, which is where
    /// First, Last and Count are written.
    /// </summary>
    internal PdfOutlineCollection(PdfOutlineHolder holder) : base(null)
    {
        this.holder = holder;
        this.AssignOwner(this.holder.GetDictionary());
    }

    internal PdfOutlineCollection(PdfDictionary dictionary) : base(null)
    {
        holder = PdfOutlineFactory.CreateHolder(dictionary);
    }

    internal override PdfOutlineHolder GetOutlineHolder() => this.holder;
    internal override PdfBasicCollection? Source => this.holder.GetDictionary();
    internal override PdfDictionary? GetDictionary() => this.holder.GetDictionary();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfOutline? OwnerOutline => Source?.State as PdfOutline;

    private bool HasParentOutline()
    {
        return Source?.State is PdfOutline;
    }

    internal override PdfObjectRole GetState2() => this.GetFlagValue(false, PdfObjectRole.Outlines);

    internal override void SetState2(PdfObjectRole value) => this.SetFlagValue(value, false, PdfObjectRole.Outlines);

    /// <summary>
    /// Walks the Next chain once and caches the result. Later inserts and removes keep the cache in
    /// step, so the chain is only walked again after the cache is reset to null.
    /// </summary>
    private int CalculateCount()
    {
        if (this.count == null)
        {
            this.count = 0;

            for (PdfOutline? item = this.First; item != null; item = item.Next)
                this.count++;
        }

        return this.count.Value;
    }

    /// <summary>
    /// Gets the first outline in the collection.
    /// </summary>
    public PdfOutline? First
    {
        private set => this.SetEntry(FirstProperty, value?.GetDictionary());
    }

    /// <summary>
    /// Gets the last outline in the collection.
    /// </summary>
    public PdfOutline? Last
    {
        private set => this.SetEntry(LastProperty, value?.GetDictionary());
    }

    /// <summary>
    /// A zero count removes the entry instead of storing 0, which keeps an empty count out of the
    /// dictionary.
    /// </summary>
    internal void SetCount(int count)
    {
        this.SetEntry(CountProperty, count != 0 ? PdfInteger.Create(count) : null);
    }

    private protected override PdfOutline FromBasicObject(PdfBasicObject item)
    {
        throw new NotSupportedException();
    }

    private protected override PdfBasicObject ToBasicObject(PdfOutline item)
    {
        throw new NotSupportedException();
    }

    private protected override int GetCount()
    {
        return this.CalculateCount();
    }

    private protected override int GetVersion()
    {
        return this.version;
    }

    /// <summary>
    /// Reaching an item by index means walking from First, so the cost grows with the index. A loop
    /// of GetAt calls is quadratic.
    /// </summary>
    private protected override PdfOutline GetAt(int index)
    {
        if (index < 0 || index >= this.CalculateCount())
            throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898108284), index, PdfFormatter.FormatPairValues(0, this.CalculateCount() - 1));

        int i = 0;
        for (PdfOutline? result = this.First; result != null; result = result.Next)
        {
            if (i == index)
                return result;

            i++;
        }

        return null!; // This will never happen because array bounds are checked.
    }

    /// <summary>
    /// The index is checked before RemoveAt runs. A bad index therefore throws without removing
    /// anything.
    /// </summary>
    private protected override void SetAt(int index, PdfOutline outline)
    {
        if (index < 0 || index >= this.CalculateCount())
            throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898108279), index, PdfFormatter.FormatPairValues(0, this.CalculateCount() - 1));

        // Removing first makes the outline's slot free. After that, InsertAt at the same index
        // puts the new item back in the same position.
        this.RemoveAt(index);
        this.InsertAt(index, outline);
    }

    private protected override void Add(PdfOutline item)
    {
        CheckOutlineArgument(item, PdfResourceStrings.ResolveString(1898152431));
        this.InsertLast(item);
    }

    /// <summary>
    /// Index may equal Count, which appends. Valid indexes for a collection of 3 run from 0 to 3.
    /// </summary>
    private protected override void InsertAt(int index, PdfOutline outline)
    {
        if (index < 0 || index > this.CalculateCount())
            throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898108266), index, PdfFormatter.FormatPairValues(0, this.CalculateCount()));

        CheckOutlineArgument(outline, PdfResourceStrings.ResolveString(1898152431));

        // The head and tail cases go through InsertFirst and InsertLast, because only those update
        // the First and Last entries. Any other index links after the item at index - 1.
        if (index == 0)
            this.InsertFirst(outline);
        else if (index == this.Count)
            this.InsertLast(outline);
        else
            this.InsertAfter(this.GetAt(index - 1), outline);
    }

    private protected override void RemoveAt(int index)
    {
        this.RemoveOutline(this.GetAt(index));
    }

    private protected override void Clear()
    {
        this.ClearOutlines();
    }

    /// <summary>
    /// The owner check returns -1 at once for outlines held by another collection, or by none,
    /// without walking the chain.
    /// </summary>
    private protected override int IndexOf(PdfOutline? item)
    {
        if (item?.ParentCollection != this)
            return -1;

        int index = 0;
        PdfOutline? it = this.First;
        while (it != null)
        {
            if (ReferenceEquals(it, item))
                return index;

            it = it.Next;
            index++;
        }

        return -1;
    }

    /// <summary>
    /// Membership is read from the outline's own ParentCollection, so this check takes constant
    /// time.
    /// </summary>
    private protected override bool Contains(PdfOutline? item)
    {
        return item?.ParentCollection == this;
    }

    private protected override IEnumerator<PdfOutline> GetEnumeratorBase()
    {
        return this.GetEnumerator();
    }

    private protected override bool Remove(PdfOutline? item)
    {
        if (item?.ParentCollection != this)
            return false;

        this.RemoveOutline(item);
        return true;
    }

    /// <summary>
    /// Bounds are checked against Count before anything is written. A too-small array therefore
    /// leaves the array untouched.
    /// </summary>
    private protected override void CopyTo(PdfOutline[] array, int index)
    {
        PdfCollection.ValidateArrayBounds(array, index, this.Count);

        int i = 0;
        foreach (PdfOutline outline in this)
        {
            array[index + i] = outline;
            i++;
        }
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection of outlines.
    /// </summary>
    /// <returns>An <see cref="PdfOutlineCollection.Enumerator"/> for the collection of outlines.</returns>
    /// <filterpriority>2</filterpriority>
    public Enumerator GetEnumerator() => new(this);

    /// <summary>
    /// Adds a new outline to this document outline.
    /// </summary>
    /// <param name="outline">An outline from which the new outline will be added.</param>
    /// <param name="title">The title of the new outline.</param>
    /// <returns>The added outline.</returns>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="title"/> is <see langword="null"/>.</para>
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// <para><paramref name="outline"/> is not in this collection.</para>
    /// </exception>
    /// <filterpriority>2</filterpriority>
    public PdfOutline AddAfter(PdfOutline outline, string title)
    {
        // The new outline gets its title before insertion. A null title throws before the
        // collection is touched.
        PdfOutline newOutline = PdfOutline.CreateEmpty();
        newOutline.Title = title ?? throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898108317));
        this.AddAfter(outline, newOutline);
        return newOutline;
    }

    /// <summary>
    /// Adds a new outline to document outline.
    /// </summary>
    /// <param name="outline">An outline from which the new outline will be added.</param>
    /// <param name="newOutline">The outline of add.</param>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="outline"/> is <see langword="null"/>.</para>
    /// <para>-or-</para>
    /// <para><paramref name="newOutline"/> is <see langword="null"/>.</para>
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// <para><paramref name="outline"/> is not contained in this collection.</para>
    /// <para>-or-</para>
    /// <para><paramref name="newOutline"/> is already contained in a collection.</para>
    /// </exception>
    /// <filterpriority>2</filterpriority>
    public void AddAfter(PdfOutline outline, PdfOutline newOutline)
    {
        // The anchor must already belong to this collection, and newOutline must belong to none.
        // Both checks run before any link changes.
        this.CheckOutlineAddition(outline);
        CheckOutlineArgument(newOutline, PdfResourceStrings.ResolveString(1898108304));

        this.InsertAfter(outline, newOutline);
    }

    /// <summary>
    /// InsertAfterNoSet only relinks neighbours. Moving Last is needed only when the anchor was the
    /// tail.
    /// </summary>
    private void InsertAfter(PdfOutline outline, PdfOutline newOutline)
    {
        this.InsertAfterNoSet(outline, newOutline);

        if (ReferenceEquals(outline, this.Last))
            this.Last = newOutline;
    }

    /// <summary>
    /// Adds a new outline to this document outline.
    /// </summary>
    /// <param name="outline">An outline from which the new outline will be added.</param>
    /// <param name="title">The title of the new outline.</param>
    /// <returns>The added outline.</returns>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="title"/> is <see langword="null"/>.</para>
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// <para><paramref name="outline"/> is not in this collection.</para>
    /// </exception>
    /// <filterpriority>2</filterpriority>
    public PdfOutline AddBefore(PdfOutline outline, string title)
    {
        PdfArgumentChecks.ThrowIfNull(title, PdfResourceStrings.ResolveString(1898341575));

        PdfOutline newOutline = PdfOutline.CreateEmpty();
        newOutline.Title = title ?? throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898108289));
        this.AddBefore(outline, newOutline);
        return newOutline;
    }

    /// <summary>
    /// Adds a new outline to document outline.
    /// </summary>
    /// <param name="outline">An outline from which the new outline will be added.</param>
    /// <param name="newOutline">The outline of add.</param>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="outline"/> is <see langword="null"/>.</para>
    /// <para>-or-</para>
    /// <para><paramref name="newOutline"/> is <see langword="null"/>.</para>
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// <para><paramref name="outline"/> is not contained in this collection.</para>
    /// <para>-or-</para>
    /// <para><paramref name="newOutline"/> is already contained in a collection.</para>
    /// </exception>
    /// <filterpriority>2</filterpriority>
    public void AddBefore(PdfOutline outline, PdfOutline newOutline)
    {
        this.CheckOutlineAddition(outline);
        CheckOutlineArgument(newOutline, PdfResourceStrings.ResolveString(1898108304));

        this.InsertBefore(outline, newOutline);
    }

    /// <summary>
    /// This mirrors InsertAfter. Only inserting before the current head moves First.
    /// </summary>
    private void InsertBefore(PdfOutline outline, PdfOutline newOutline)
    {
        this.InsertBeforeNoSet(outline, newOutline);

        if (ReferenceEquals(outline, this.First))
            this.First = newOutline;
    }

    /// <summary>
    /// Adds a new outline at top of the document outline.
    /// </summary>
    /// <param name="title">The title of the new outline.</param>
    /// <returns>The added outline.</returns>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="title"/> is <see langword="null"/>.</para>
    /// </exception>
    /// <filterpriority>2</filterpriority>
    public PdfOutline AddFirst(string title)
    {
        PdfOutline outline = PdfOutline.CreateEmpty();
        outline.Title = title ?? throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898108340));

        this.AddFirst(outline);

        return outline;
    }

    /// <summary>
    /// Adds a new outline at top of the document outline.
    /// </summary>
    /// <param name="outline">The new outline at top.</param>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="outline"/> is <see langword="null"/>.</para>
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// <para><paramref name="outline"/> is already contained in a collection.</para>
    /// </exception>
    /// <filterpriority>2</filterpriority>
    public void AddFirst(PdfOutline outline)
    {
        CheckOutlineArgument(outline, PdfResourceStrings.ResolveString(1898108335));

        this.InsertFirst(outline);
    }

    /// <summary>
    /// Copies the source chain to the front of this collection and keeps the source order. The
    /// first copy goes in as the new head, and each later copy is chained after the previous one
    /// without moving Last.
    /// </summary>
    internal void AppendOutlinesFrom(PdfOutlineCollection outlines, OutlineCopyContext context)
    {
        PdfOutline? firstOutline = outlines.First;
        PdfOutline? lastOutline = outlines.Last;

        PdfOutline? previousOutline = null;
        for (PdfOutline? outline = firstOutline; outline != null; outline = outline.Next)
        {
            if (previousOutline == null)
            {
                previousOutline = outline.CopyTo(context);
                this.InsertFirst(previousOutline);
            }
            else
            {
                PdfOutline nextOutline = outline.CopyTo(context);
                this.InsertAfterNoSet(previousOutline, nextOutline);
                previousOutline = nextOutline;
            }

            // Stops at the source's Last entry even if its Next chain runs further. Only the items
            // between First and Last are copied.
            if (ReferenceEquals(outline, lastOutline))
                break;
        }

        // When this collection was empty, AddItem made the first copy both First and Last, and the
        // later copies never moved Last. Last still equals First in that case, so it is moved to
        // the final copy. If the collection already had items, its old tail stays Last.
        if (previousOutline != null && ReferenceEquals(this.Last, this.First))
            this.Last = previousOutline;
    }

    /// <summary>
    /// On an empty collection AddItem sets both First and Last. Otherwise the new outline is linked
    /// before the current head and becomes First.
    /// </summary>
    private void InsertFirst(PdfOutline outline)
    {
        if (this.First == null)
        {
            this.AddItem(outline);
            return;
        }

        this.InsertBeforeNoSet(this.First, outline);
        this.First = outline;
    }

    /// <summary>
    /// Adds a new outline at the end of the document outline.
    /// </summary>
    /// <param name="title">The title of the new outline.</param>
    /// <returns>The added outline.</returns>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="title"/> is <see langword="null"/>.</para>
    /// </exception>
    /// <filterpriority>2</filterpriority>
    public PdfOutline AddLast(string title)
    {
        PdfOutline outline = PdfOutline.CreateEmpty();
        outline.Title = title ?? throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898108381));

        this.AddLast(outline);

        return outline;
    }

    /// <summary>
    /// Adds a new outline at end of the document outline.
    /// </summary>
    /// <param name="outline">The new outline at the end.</param>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="outline"/> is <see langword="null"/>.</para>
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// <para><paramref name="outline"/> is already contained in a collection.</para>
    /// </exception>
    /// <filterpriority>2</filterpriority>
    public void AddLast(PdfOutline outline)
    {
        CheckOutlineArgument(outline, PdfResourceStrings.ResolveString(1898108335));

        this.InsertLast(outline);
    }

    /// <summary>
    /// Unlike AppendOutlinesFrom, copies go to the end one at a time through InsertLast, so Last
    /// follows each addition.
    /// </summary>
    internal void AddOutlinesFrom(PdfOutlineCollection outlines, OutlineCopyContext context)
    {
        PdfOutline? firstOutline = outlines.First;
        PdfOutline? lastOutline = outlines.Last;

        for (PdfOutline? item = firstOutline; item != null; item = item.Next)
        {
            this.InsertLast(item.CopyTo(context));

            if (ReferenceEquals(item, lastOutline))
                break;
        }
    }

    private void InsertLast(PdfOutline outline)
    {
        if (this.Last == null)
        {
            this.AddItem(outline);
            return;
        }

        this.InsertAfterNoSet(this.Last, outline);
        this.Last = outline;
    }

    /// <summary>
    /// Removes outline at the top of the document outline.
    /// </summary>
    /// <exception cref="InvalidOperationException">
    /// <para>The collection doesn't contain any outlines.</para>
    /// </exception>
    /// <filterpriority>2</filterpriority>
    public void RemoveFirst()
    {
        if (this.First == null)
            throw new InvalidOperationException(PdfExceptionMessages.FormatValueRef(PdfResourceStrings.ResolveString(1898108368)));

        this.RemoveOutline(this.First);
    }

    /// <summary>
    /// Removes the outline at the end of the document outline.
    /// </summary>
    /// <exception cref="InvalidOperationException">
    /// <para>The collection doesn't contain any outlines.</para>
    /// </exception>
    /// <filterpriority>2</filterpriority>
    public void RemoveLast()
    {
        if (this.Last == null)
            throw new InvalidOperationException(PdfExceptionMessages.FormatValueRef(PdfResourceStrings.ResolveString(1898108368)));

        this.RemoveOutline(this.Last);
    }

    /// <summary>
    /// The new item's links are set before the neighbours are changed, because outline.Next is
    /// still read after newOutline.Next has been assigned. Changing outline.Next first would link
    /// newOutline to itself.
    /// </summary>
    private void InsertAfterNoSet(PdfOutline outline, PdfOutline newOutline)
    {
        newOutline.Previous = outline;
        newOutline.Next = outline.Next;

        if (outline.Next != null)
            outline.Next.Previous = newOutline;

        outline.Next = newOutline;

        // Marks ownership before the counts are adjusted, so the outline counts as contained from
        // here on.
        this.InitAddOutline(newOutline);
        this.UpdateOutlineDescendants(newOutline, +1);
        this.count++;
        this.version++;
    }

    /// <summary>
    /// This mirrors InsertAfterNoSet: the new item's links are taken from outline.Previous before
    /// outline.Previous is overwritten.
    /// </summary>
    private void InsertBeforeNoSet(PdfOutline outline, PdfOutline newOutline)
    {
        newOutline.Next = outline;
        newOutline.Previous = outline.Previous;

        if (outline.Previous != null)
            outline.Previous.Next = newOutline;

        outline.Previous = newOutline;

        this.InitAddOutline(newOutline);
        this.UpdateOutlineDescendants(newOutline, +1);
        this.count++;
        this.version++;
    }

    private void AddItem(PdfOutline outline)
    {
        this.First = this.Last = outline;

        this.InitAddOutline(outline);
        this.UpdateOutlineDescendants(outline, +1);
        this.count++;
        this.version++;
    }

    /// <summary>
    /// The neighbours are relinked while outline still has its Next and Previous. InitRemoveOutline
    /// clears them, so it must run afterwards.
    /// </summary>
    private void RemoveOutline(PdfOutline outline)
    {
        // A lone item has no neighbours, so the collection becomes empty.
        if (outline.Next == null && outline.Previous == null)
        {
            this.First = this.Last = null;
        }
        else
        {
            if (outline.Next != null)
                outline.Next.Previous = outline.Previous;

            if (outline.Previous != null)
                outline.Previous.Next = outline.Next;

            if (ReferenceEquals(this.First, outline))
                this.First = outline.Next;

            if (ReferenceEquals(this.Last, outline))
                this.Last = outline.Previous;
        }

        // The descendant count is read from the outline's own child collection, which stays
        // attached, so the amount subtracted matches the amount added when it was inserted.
        this.InitRemoveOutline(outline);
        this.UpdateOutlineDescendants(outline, -1);
        this.count--;
        this.version++;

        // An empty top-level collection drops its dictionary. A collection under a parent outline
        // keeps its dictionary, because that belongs to the parent outline.
        if (this.CalculateCount() == 0 && !this.HasParentOutline())
            this.holder.SetDictionary(null);
    }

    private void ClearOutlines()
    {
        // Next is saved before InitRemoveOutline, which sets it to null and would end the loop
        // early.
        for (PdfOutline? item = this.First; item != null;)
        {
            PdfOutline tempItem = item;

            item = item.Next;

            this.InitRemoveOutline(tempItem);
            this.UpdateOutlineDescendants(tempItem, -1);
        }

        this.First = this.Last = null;
        // The cache is set directly to 0 here, instead of being stepped down once per item.
        this.count = 0;
        this.version++;

        if (!this.HasParentOutline())
            this.holder.SetDictionary(null);
    }

    private void CheckOutlineAddition(PdfOutline outline)
    {
        PdfArgumentChecks.ThrowIfNull(outline, PdfResourceStrings.ResolveString(1898108335));
        // The anchor for AddBefore and AddAfter must be an item of this very collection. Belonging
        // to another collection throws.
        if (!ReferenceEquals(outline.ParentCollection, this))
            throw new InvalidOperationException(PdfExceptionMessages.FormatConflict(PdfResourceStrings.ResolveString(1898108411), PdfResourceStrings.ResolveString(1898108368)));
    }

    /// <summary>
    /// An outline can belong to only one collection at a time. Adding one that still has a
    /// ParentCollection throws, even when that collection is this one.
    /// </summary>
    private static void CheckOutlineArgument(PdfOutline? outline, string paramName)
    {
        if (outline == null)
            throw new ArgumentNullException(paramName);
        if (outline.ParentCollection != null)
            throw new InvalidOperationException(PdfExceptionMessages.FormatBounds(PdfResourceStrings.ResolveString(1898108411), PdfResourceStrings.ResolveString(1898108368)));
    }
    private void InitAddOutline(PdfOutline outline)
    {
        outline.ParentCollection = this;
    }

    private void InitRemoveOutline(PdfOutline outline)
    {
        outline.ParentCollection = null;
        outline.Previous = null;
        outline.Next = null;
    }

    /// <summary>
    /// An item counts as 1 plus its descendants' full count when that count is positive. A
    /// non-positive count adds nothing for the descendants. Example: 4 descendants and update -1
    /// give -5.
    /// </summary>
    private void UpdateOutlineDescendants(PdfOutline outline, int update)
    {
        int descCount = outline.Outlines.GetFullCount();
        this.AdjustCount((1 + (descCount > 0 ? descCount : 0)) * update);
    }

    /// <summary>
    /// Under a parent outline, the sign of the stored count is kept and only its size changes.
    /// Example: a stored -3 with update +2 becomes -5. A positive count becomes 5.
    /// </summary>
    internal void AdjustCount(int update)
    {
        if (this.HasParentOutline())
        {
            var isOpen = this.GetFullCount() >= 0;
            this.SetCount(this.GetFullCount() + update * (isOpen ? +1 : -1));

            // The change reaches the grandparent collection only while this level is open (its
            // count was not negative before the change). With a negative count, ancestors do not see it.
            if (isOpen)
                this.OwnerOutline?.ParentCollection?.AdjustCount(update);
        }
        else
            this.SetCount(this.GetFullCount() + update);
    }

    private void UpdateCount(int update)
    {
        if (this.count != null)
            this.count += update;
    }

    /// <summary>
    /// The presence of the First key is what marks a dictionary as holding outlines.
    /// </summary>
    internal static bool HasOutlinesKey(PdfDictionary collection)
    {
        return collection.ContainsKey(FirstProperty.GetPdfName());
    }

    /// <summary>
    /// Enumerates the elements of a <see cref="PdfOutlineCollection"/>.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <filterpriority>2</filterpriority>
    public struct Enumerator : IEnumerator<PdfOutline>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfOutlineCollection collection;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfOutline? currentOutline;
        /// <summary>
        /// A snapshot of the collection's version. MoveNext and Reset throw once the collection has
        /// changed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int version;
        /// <summary>
        /// 0 means before the first item, and Count + 1 means past the end. Between the two, the
        /// non-generic Current returns an item; at either end it throws.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int pos;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfOutline? current;

        internal Enumerator(PdfOutlineCollection collection)
        {
            this.collection = collection;
            this.currentOutline = collection.First;
            this.version = collection.GetVersion();
            this.pos = 0;
            this.current = null;
        }

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        /// <returns>The element in the collection at the current position of the enumerator.</returns>
        /// <filterpriority>2</filterpriority>
        public PdfOutline? Current => this.current;

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns><see langword="true"/> if the enumerator was successfully advanced to the next element; <see langword="false"/> if the enumerator has passed the end of the collection.</returns>
        /// <exception cref="InvalidOperationException">The collection was modified after the enumerator was created.</exception>
        /// <filterpriority>2</filterpriority>
        public bool MoveNext()
        {
            if (this.version != this.collection.GetVersion())
                throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152236));

            // At the end of the chain, pos is set to the past-end marker. A later call to
            // IEnumerator.Current then throws.
            if (this.currentOutline == null)
            {
                pos = this.collection.Count + 1;
                return false;
            }

            this.pos++;
            this.current = this.currentOutline;
            this.currentOutline = this.currentOutline.Next;
            return true;
        }

        /// <summary>
        /// Releases all resources used by this <see cref="PdfOutlineCollection.Enumerator"/> object.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current
        {
            get
            {
                if (this.pos == 0 || this.pos == this.collection.Count + 1)
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152296));

                return this.Current!;
            }
        }

        void IEnumerator.Reset()
        {
            if (this.version != this.collection.GetVersion())
                throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152236));

            this.current = null;
            this.currentOutline = this.collection.First;
            this.pos = 0;
        }
    }
}

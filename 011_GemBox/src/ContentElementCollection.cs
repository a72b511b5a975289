/*
 * Keeps the content elements of one element group in a circular doubly linked list, where
 * FirstElement.Previous is the last element, along with a count and a change counter. The add,
 * insert and attach methods build or check an element and splice it in through Link/LinkBefore or
 * AttachFirst/AttachBefore. Structural changes end in OnChanged, which invalidates the owner and
 * bumps the counter. ElementCursor walks one level and stops with an exception after an outside
 * change. DescendantEnumerator stacks cursors in frames to walk nested groups, and optionally
 * forms, depth first while building the combined matrix. The private run finders join neighbouring
 * text, marked-content and path elements into first/last pairs for EnumerateItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

/// <summary>
/// Represents a collection of page content elements.
/// </summary>
[DebuggerTypeProxy(typeof(GemBox.Pdf.Content.PdfContentElementCollectionDebugView))]
internal sealed class ContentElementCollection : ICollection<CloneResult>, ICollection
{
    #region Internals

    /// <summary>
    /// Head of the circular list; null when the collection is empty, and its Previous link is the
    /// last element, so both ends are reachable without a separate tail field.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CloneResult FirstElement;
    /// <summary>
    /// Kept in step by every link, attach and remove helper; ReplaceCore swaps one element for
    /// another and leaves it unchanged.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int count;
    /// <summary>
    /// Created on first request by ICollection.SyncRoot.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object syncRoot;
    /// <summary>
    /// Group that owns these children; its Container supplies the document used to validate and
    /// resolve added elements, and OnChanged invalidates it after each change.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ElementGroup Owner;
    /// <summary>
    /// Version number compared by ElementCursor to detect changes made outside the cursor; it wraps
    /// on overflow, and ResetVersion sets it back to 0.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int changeCount;

    #endregion

    #region Constructors

    internal ContentElementCollection(ElementGroup owner)
    {
        this.Owner = owner;
    }

    #endregion

    #region Properties

    public int Count => this.count;

    public ElementGroup GetOwner() => this.Owner;

    /// <summary>
    /// Gets the first element of the collection.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public CloneResult First => this.FirstElement;

    /// <summary>
    /// Gets the last element of the collection.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public CloneResult Last => this.FirstElement?.Previous;

    /// <summary>
    /// Walks from the first element with a cursor, so the cost grows with the index; for elements
    /// A, B, C and index 2, position is bumped twice and C is returned. The final null is reached
    /// only if the cursor yields fewer elements than Count.
    /// </summary>
    [IndexerName("ElementAt")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CloneResult this[int index]
    {
        get
        {
            if (index < 0 || index >= this.Count)
                throw new ArgumentOutOfRangeException(StringTable.GetString(-1061093568));

            int position = 0;
            var cursor = this.GetCursor();
            try
            {
                while (cursor.MoveNext())
                {
                    var element = cursor.Current;
                    if (position == index)
                        return element;
                    position++;
                }
            }
            finally
            {
                cursor.Dispose();
            }

            return null;
        }
    }

    /// <summary>
    /// Non-null only when the very last element is a path; a trailing marker or any other kind
    /// gives null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ShapePath LastPath
    {
        get
        {
            var last = this.Last;
            if (last == null || last.Kind() != PageElementKind.Path)
                return null;
            return (ShapePath)last;
        }
    }

    /// <summary>
    /// Looks back past marked-content markers for a trailing text object.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal TextObject LastText
    {
        get
        {
            // Markers are skipped, and the first non-marker element decides: text is returned, any
            // other kind gives null, and an all-marker or empty collection also gives null.
            for (var element = this.Last; element != null; element = element.PreviousSibling())
            {
                switch (element.Kind())
                {
                    case PageElementKind.Mark:
                        break;
                    case PageElementKind.Text:
                        return (TextObject)element;
                    default:
                        return null;
                }
            }

            return null;
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// A counter of 0 is treated by ElementCursor.MoveNext as a reset, so open cursors
    /// resynchronise instead of throwing.
    /// </summary>
    internal void ResetVersion()
    {
        this.changeCount = 0;
    }

    /// <summary>
    /// Appends a <paramref name="contentElement"/> to the end of the collection.
    /// </summary>
    /// <param name="contentElement">The content element to append.</param>
    /// <exception cref="ArgumentNullException"><paramref name="contentElement"/> is null.</exception>
    /// <exception cref="InvalidOperationException"><paramref name="contentElement"/> is already added to some page content or belongs to another document.</exception>
    public void Append(CloneResult contentElement)
    {
        // The element must be non-null, not attached anywhere and from the same document as the
        // owner.
        this.ValidateNewElement(contentElement);
        if (this.FirstElement == null)
        {
            this.AttachFirst(contentElement);
            return;
        }

        // In the circular list the slot before FirstElement is after the last element, so this
        // appends while FirstElement stays unchanged.
        this.AttachBefore(this.FirstElement, contentElement);
    }

    /// <summary>
    /// Inserts a <paramref name="contentElement"/> after the specified <paramref name="element"/> in the collection.
    /// </summary>
    /// <param name="element">The element to add the <paramref name="contentElement"/> after.</param>
    /// <param name="contentElement">The content element to insert.</param>
    public void InsertAfter(CloneResult element, CloneResult contentElement)
    {
        // When element is the last one, element.Next is FirstElement, so the new element lands at
        // the end and the head is kept.
        this.ValidateOwnElement(element);
        this.ValidateNewElement(contentElement);
        this.AttachBefore(element.Next, contentElement);
    }

    /// <summary>
    /// Inserts a <paramref name="contentElement"/> at the beginning of the collection.
    /// </summary>
    /// <param name="contentElement">The content element to add.</param>
    public void Prepend(CloneResult contentElement)
    {
        this.ValidateNewElement(contentElement);
        if (this.FirstElement == null)
        {
            this.AttachFirst(contentElement);
            return;
        }

        // Inserting before the head puts the element at the end of the ring, so moving the head to
        // it afterwards is what makes this a prepend.
        this.AttachBefore(this.FirstElement, contentElement);
        this.FirstElement = contentElement;
    }

    /// <summary>
    /// Inserts contentElement directly before element and lets it take the head position when
    /// element was first; element itself stays in the collection.
    /// </summary>
    public void ReplaceWith(CloneResult element, CloneResult contentElement)
    {
        this.ValidateOwnElement(element);
        this.ValidateNewElement(contentElement);
        this.AttachBefore(element, contentElement);
        if (element == this.FirstElement)
            this.FirstElement = contentElement;
    }

    /// <summary>
    /// With a null before the marker is appended at the end; otherwise it goes directly before that
    /// element and becomes the head if before was first.
    /// </summary>
    public Element6 AddStartMarker(ElementInfo info, CloneResult before)
    {
        if (before != null && before.Collection != this)
            throw new ArgumentException(MessageFormatter2.NotInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)), StringTable.GetString(-1061097315));

        // The marker is constructed with this collection, so it is linked with Link rather than
        // the Attach helpers that set the collection and container.
        var marker = new Element6(this, MarkerKind.Start);
        marker.Info = info;
        this.Link(marker, before);
        return marker;
    }

    /// <summary>
    /// Same placement rules as AddStartMarker, for a point marker that carries info.
    /// </summary>
    public Element6 AddPointMarker(ElementInfo info, CloneResult before)
    {
        if (before != null && before.Collection != this)
            throw new ArgumentException(MessageFormatter2.NotInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)), StringTable.GetString(-1061097328));

        var marker = new Element6(this, MarkerKind.Point);
        marker.Info = info;
        this.Link(marker, before);
        return marker;
    }

    /// <summary>
    /// End markers take no info; placement follows AddStartMarker.
    /// </summary>
    public Element6 AddEndMarker(CloneResult before)
    {
        if (before != null && before.Collection != this)
            throw new ArgumentException(MessageFormatter2.NotInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)), StringTable.GetString(-1061097237));

        var marker = new Element6(this, MarkerKind.End);
        this.Link(marker, before);
        return marker;
    }

    /// <summary>
    /// The new group starts with the default properties and an empty child collection.
    /// </summary>
    public ElementGroup AddGroup(CloneResult before)
    {
        if (before != null && before.Collection != this)
            throw new ArgumentException(MessageFormatter2.NotInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)), StringTable.GetString(-1061097218));

        var group = new ElementGroup(this, ColorSpace3.Default);
        this.Link(group, before);
        return group;
    }

    /// <summary>
    /// Rejects a foreign before element, empty text and a null font, then builds a text state with
    /// the font and checked size and interns the resulting properties in the document's layout
    /// context before linking.
    /// </summary>
    public TextObject AddText(TextContent text, FontBase font, double fontSize, CloneResult before)
    {
        if (before != null && before.Collection != this)
            throw new ArgumentException(MessageFormatter2.NotInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)), StringTable.GetString(-1061097231));
        if (text.IsEmpty())
            throw new ArgumentException(StringTable.GetString(-1061097276), StringTable.GetString(-1061097262));

        Guard2.NotNull(font, StringTable.GetString(-1060880537));
        // The font is rebound to the owner's document before it goes into the text state.
        font = font.WithSource(this.Owner.Container.Document);

        // Default text state and properties are cloned so the shared defaults are not changed by
        // the setters below.
        var textState = ConfigHost.Default.Clone(null);
        textState.SetFont(font);
        textState.SetFontSize(NumericValue.ValidateDouble(fontSize));

        var properties = ColorSpace3.Default.Clone(null);
        properties.SetTextState(textState);

        var textObject = new TextObject(this, this.Owner.Container.Document.LayoutContext.Intern(properties), text);
        this.Link(textObject, before);
        return textObject;
    }

    /// <summary>
    /// Creates a path with no segments and default properties.
    /// </summary>
    public ShapePath AddPath(CloneResult before)
    {
        if (before != null && before.Collection != this)
            throw new ArgumentException(MessageFormatter2.NotInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)), StringTable.GetString(-1061097435));

        var path = new ShapePath(this, ColorSpace3.Default, new List<PathSegment>());
        this.Link(path, before);
        return path;
    }

    /// <summary>
    /// The image is resolved against the owner's document before the element is built around it.
    /// </summary>
    public ImageElement AddImage(PdfImage image, CloneResult before)
    {
        if (before != null && before.Collection != this)
            throw new ArgumentException(MessageFormatter2.NotInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)), StringTable.GetString(-1061097416));

        Guard2.NotNull(image, StringTable.GetString(-1060737192));
        image = (PdfImage)image.ResolveChild(this.Owner.Container.Document);

        var imageElement = new ImageElement(this, ColorSpace3.Default, image);
        this.Link(imageElement, before);
        return imageElement;
    }

    /// <summary>
    /// The form is resolved against the owner's document, as images are in AddImage.
    /// </summary>
    public FormInstance AddForm(FormField form, CloneResult before)
    {
        if (before != null && before.Collection != this)
            throw new ArgumentException(MessageFormatter2.NotInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)), StringTable.GetString(-1061097421));

        Guard2.NotNull(form, StringTable.GetString(-1060917839));
        form = (FormField)form.ResolveChild(this.Owner.Container.Document);

        var formElement = new FormInstance(this, ColorSpace3.Default, form);
        this.Link(formElement, before);
        return formElement;
    }

    /// <summary>
    /// The annotation is matched against the owner's document before the shading element is built.
    /// </summary>
    public ShadingShape AddClip(PdfAnnotation annotation, CloneResult before)
    {
        if (before != null && before.Collection != this)
            throw new ArgumentException(MessageFormatter2.NotInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)), StringTable.GetString(-1061097466));

        Guard2.NotNull(annotation, StringTable.GetString(-1061097447));
        annotation = annotation.FindMatch(this.Owner.Container.Document);

        var shading = new ShadingShape(this, ColorSpace3.Default, annotation);
        this.Link(shading, before);
        return shading;
    }

    /// <summary>
    /// Adds a clone rather than the element itself, so the source element stays where it is.
    /// </summary>
    public CloneResult AddElement(CloneResult element, CloneResult before)
    {
        if (before != null && before.Collection != this)
            throw new ArgumentException(MessageFormatter2.NotInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)), StringTable.GetString(-1061097361));

        Guard2.NotNull(element, StringTable.GetString(-1060920986));
        var targetDocument = this.Owner.Container.Document;
        var sourceDocument = element.Container.Document;
        // A link between the documents is created only when the element comes from another
        // document; for the same document null is passed.
        var clone = element.CloneInto(this, targetDocument != sourceDocument ? targetDocument.CreateLink(sourceDocument) : null);
        this.Link(clone, before);
        return clone;
    }

    /// <summary>
    /// Typed wrapper that casts the clone returned by the non-generic overload back to the caller's
    /// type.
    /// </summary>
    public TPdfContentElement AddElement<TPdfContentElement>(TPdfContentElement element, CloneResult before) where TPdfContentElement : CloneResult
    {
        return (TPdfContentElement)this.AddElement((CloneResult)element, before);
    }

    /// <summary>
    /// Clones the element into this collection with the given mode and appends the clone at the
    /// end.
    /// </summary>
    internal void AttachElement(CloneResult element, AttachMode mode)
    {
        this.Link(element.CloneInto(this, mode));
    }

    /// <summary>
    /// ICollection.Add maps to Append, so the same validation applies.
    /// </summary>
    void ICollection<CloneResult>.Add(CloneResult element)
    {
        this.Append(element);
    }

    /// <summary>
    /// Removes a specific <paramref name="contentElement"/> from the collection.
    /// </summary>
    /// <param name="contentElement">The element to remove.</param>
    /// <returns><c>true</c> if the <paramref name="contentElement"/> was successfully removed from the collection; otherwise, <c>false</c>.</returns>
    public bool Remove(CloneResult contentElement)
    {
        // Membership is read from the element's Collection reference, so an element of another
        // collection or null gives false without walking the list.
        if (contentElement == null || contentElement.Collection != this)
            return false;
        this.RemoveCore(contentElement);
        return true;
    }

    /// <summary>
    /// Removes the last element from the collection.
    /// </summary>
    /// <exception cref="InvalidOperationException">The collection is empty.</exception>
    public void RemoveLast()
    {
        if (this.FirstElement == null)
            throw new InvalidOperationException(MessageFormatter2.EmptyCollection(StringTable.GetString(-1061097309)));
        // FirstElement.Previous is the last element of the ring.
        this.RemoveCore(this.FirstElement.Previous);
    }

    /// <summary>
    /// Removes the first element from the collection.
    /// </summary>
    /// <exception cref="InvalidOperationException">The collection is empty.</exception>
    public void RemoveFirst()
    {
        if (this.FirstElement == null)
            throw new InvalidOperationException(MessageFormatter2.EmptyCollection(StringTable.GetString(-1061097309)));
        this.RemoveCore(this.FirstElement);
    }

    /// <summary>
    /// Unlike ReplaceWith, this puts contentElement in element's place and detaches element, with
    /// the count unchanged.
    /// </summary>
    internal void ReplaceElement(CloneResult element, CloneResult contentElement)
    {
        this.ValidateOwnElement(element);
        this.ValidateNewElement(contentElement);
        this.ReplaceCore(element, contentElement);
    }

    /// <summary>
    /// Removes all elements from the collection.
    /// </summary>
    public void Clear()
    {
        // Empty collections are left untouched, so no change is recorded and no invalidation
        // happens.
        if (this.count > 0)
        {
            var element = this.FirstElement;
            while (element != null)
            {
                var lastElement = element;
                // The next sibling is read before Detach is called; the walk ends when NextSibling
                // returns null.
                element = element.NextSibling();
                lastElement.Detach();
            }

            this.FirstElement = null;
            this.count = 0;

            this.OnChanged();
        }
    }

    /// <summary>
    /// Determines whether the collection contains a specific element.
    /// </summary>
    /// <param name="contentElement">The element to return information about.</param>
    /// <returns><c>true</c> if the collection contains the element; otherwise, <c>false</c>.</returns>
    public bool Contains(CloneResult contentElement) => contentElement?.Collection == this;

    /// <summary>
    /// Copies elements in the collection to an array, starting at a particular array index.
    /// </summary>
    /// <param name="array">The one-dimensional array that is the destination of the elements copied from collection. The array must have zero-based indexing.</param>
    /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
    public void CopyTo(CloneResult[] array, int arrayIndex)
    {
        // Checks array and index against Count before any write.
        ListWrapperBase.ValidateCopyArguments(array, arrayIndex, this.Count);

        var element = this.FirstElement;
        if (element != null)
        {
            // Follows Next links around the ring once, stopping when the walk comes back to
            // FirstElement.
            do
            {
                array[arrayIndex++] = element;
                element = element.Next;
            }
            while (element != this.FirstElement);
        }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>An enumerator for the collection.</returns>
    public ElementCursor GetCursor() => new(this);

    /// <summary>
    /// Reads the shared static default flag at call time, so later SetDefaultFlag calls do not
    /// affect walkers already created.
    /// </summary>
    public DescendantEnumerable Descendants() => new(this, default(AffineTransform2), DescendantEnumerable.GetDefaultFlag());

    /// <summary>
    /// Same walk as above with an explicit choice of whether forms are entered.
    /// </summary>
    public DescendantEnumerable Descendants(bool applyForm) => new(this, default(AffineTransform2), applyForm);

    /// <summary>
    /// Starts from the given matrix with the shared default form flag.
    /// </summary>
    public DescendantEnumerable Descendants(AffineTransform2 startMatrix) => new(this, startMatrix, DescendantEnumerable.GetDefaultFlag());

    /// <summary>
    /// Both the starting matrix and the form flag are given by the caller.
    /// </summary>
    public DescendantEnumerable Descendants(AffineTransform2 startMatrix, bool applyForm) => new(this, startMatrix, applyForm);

    /// <summary>
    /// Moves the elements from <paramref name="start"/> through <paramref name="end"/> into a new group placed where <paramref name="start"/> was.
    /// </summary>
    public ElementGroup WrapRange(CloneResult start, CloneResult end)
    {
        // Both ends must belong to this collection; the walk also assumes end follows start.
        this.ValidateOwnElement(start);
        this.ValidateOwnElement(end);

        // The group is placed before start, so it holds start's position. Example: A B C D with
        // start B and end C gives A G B C D here, then B and C move into G, leaving A G D and G
        // holding B C.
        var group = this.AddGroup(start);
        var next = start.NextSibling();
        var current = start;
        // Start must be removed, and so detached, before Prepend accepts it, since Prepend rejects
        // an element that is still attached.
        this.Remove(start);
        group.Children().Prepend(start);

        // When start and end are the same element only start moves; otherwise each following
        // sibling is moved after the previous one until end has been moved.
        while (next != null && start != end)
        {
            var previous = current;
            current = next;
            next = current.NextSibling();
            this.Remove(current);
            group.Children().InsertAfter(previous, current);
            if (current == end)
                break;
        }

        return group;
    }

    #endregion

    #region Internal add methods

    /// <summary>
    /// With detached set the element is built for this collection but detached instead of linked,
    /// so it is not counted.
    /// </summary>
    internal TextObject AddText(TextContent text, ColorSpace3 properties, bool detached)
    {
        var textObject = new TextObject(this, properties, text);
        if (detached)
            textObject.Detach();
        else
            this.Link(textObject);
        return textObject;
    }

    internal TextObject InsertText(CloneResult element, TextContent text, ColorSpace3 properties)
    {
        this.ValidateOwnElement(element);
        var textObject = new TextObject(this, properties, text);
        // Linking before element.Next puts the text right after element; after the last element
        // that is before the head, so it becomes the new last.
        this.LinkBefore(element.Next, textObject);
        return textObject;
    }

    /// <summary>
    /// Path built from the given segments with default properties and only the fill rule set.
    /// </summary>
    internal ShapePath AddPath(List<PathSegment> segments, FillRule2 fillRule)
    {
        var path = new ShapePath(this, ColorSpace3.Default, segments) { FillRule = fillRule };
        this.Link(path);
        return path;
    }

    /// <summary>
    /// Path with caller-supplied properties, fill rule and both brushes, appended at the end.
    /// </summary>
    internal ShapePath AddPath(List<PathSegment> segments, ColorSpace3 properties, FillRule2 fillRule, FillMode fillBrush, FillMode strokeBrush)
    {
        var path = new ShapePath(this, properties, segments) { FillRule = fillRule, FillBrush = fillBrush, StrokeBrush = strokeBrush };
        this.Link(path);
        return path;
    }

    /// <summary>
    /// The imageMask flag goes into the element; detached works as in the internal AddText.
    /// </summary>
    internal ImageElement AddImage(PdfImage image, ColorSpace3 properties, bool imageMask, bool detached)
    {
        var imageElement = new ImageElement(this, properties, image) { imageMaskEnabled = imageMask };
        if (detached)
            imageElement.Detach();
        else
            this.Link(imageElement);
        return imageElement;
    }

    /// <summary>
    /// Form element built from caller-supplied properties and appended at the end.
    /// </summary>
    internal FormInstance AddForm(ContentObject2 form, ColorSpace3 properties)
    {
        var formElement = new FormInstance(this, properties, form);
        this.Link(formElement);
        return formElement;
    }

    /// <summary>
    /// Detached works as in the internal AddText.
    /// </summary>
    internal ShadingShape AddClip(PdfAnnotation annotation, ColorSpace3 properties, bool detached)
    {
        var shading = new ShadingShape(this, properties, annotation);
        if (detached)
            shading.Detach();
        else
            this.Link(shading);
        return shading;
    }

    /// <summary>
    /// Appended group with default properties.
    /// </summary>
    internal ElementGroup AddGroup()
    {
        var group = new ElementGroup(this, ColorSpace3.Default);
        this.Link(group);
        return group;
    }

    /// <summary>
    /// Appended group with caller-supplied properties.
    /// </summary>
    internal ElementGroup AddGroup(ColorSpace3 properties)
    {
        var group = new ElementGroup(this, properties);
        this.Link(group);
        return group;
    }

    /// <summary>
    /// Inserts a new empty group directly after element.
    /// </summary>
    internal ElementGroup InsertGroup(CloneResult element)
    {
        this.ValidateOwnElement(element);
        var group = new ElementGroup(this, ColorSpace3.Default);
        this.LinkBefore(element.Next, group);
        return group;
    }

    /// <summary>
    /// The group belongs to this collection but is detached and never linked or counted.
    /// </summary>
    internal ElementGroup AddDetachedGroup()
    {
        var group = new ElementGroup(this, ColorSpace3.Default);
        group.Detach();
        return group;
    }

    /// <summary>
    /// Appends a marker of the given kind without info.
    /// </summary>
    internal Element6 AddMarker(MarkerKind kind)
    {
        var marker = new Element6(this, kind);
        this.Link(marker);
        return marker;
    }

    /// <summary>
    /// Places the marker directly after element; element is taken as it is given.
    /// </summary>
    internal Element6 InsertMarker(CloneResult element, MarkerKind kind)
    {
        var marker = new Element6(this, kind);
        this.LinkBefore(element.Next, marker);
        return marker;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Appends to the ring. Example with A and B, where A is first and B is A.Previous: the new C
    /// gets Next A and Previous B, then B.Next and A.Previous point to C, so C becomes last.
    /// </summary>
    private void Link(CloneResult element)
    {
        if (this.FirstElement == null)
        {
            element.Next = element;
            element.Previous = element;
            this.FirstElement = element;
        }
        else
        {
            element.Next = this.FirstElement;
            element.Previous = this.FirstElement.Previous;
            this.FirstElement.Previous.Next = element;
            this.FirstElement.Previous = element;
        }

        ++this.count;
        this.OnChanged();
    }

    /// <summary>
    /// Splices element in before next without touching FirstElement; callers that insert before the
    /// head must move FirstElement themselves.
    /// </summary>
    private void LinkBefore(CloneResult next, CloneResult element)
    {
        element.Next = next;
        element.Previous = next.Previous;
        next.Previous.Next = element;
        next.Previous = element;

        ++this.count;
        this.OnChanged();
    }

    /// <summary>
    /// Shared by the public add methods: null appends; otherwise the head moves to element when
    /// before is the head, since LinkBefore alone would leave it at the end.
    /// </summary>
    private void Link(CloneResult element, CloneResult before)
    {
        if (before == null)
        {
            this.Link(element);
            return;
        }

        if (before == this.FirstElement)
            this.FirstElement = element;

        this.LinkBefore(before, element);
    }

    /// <summary>
    /// Accepts an element only when it is non-null, not attached to any collection and from the
    /// owner's document.
    /// </summary>
    private void ValidateNewElement(CloneResult element)
    {
        Guard2.NotNull(element, StringTable.GetString(-1060920986));
        if (element.IsAttached())
            throw new InvalidOperationException(MessageFormatter2.AlreadyInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)));
        if (element.Container.Document != this.Owner.Container.Document)
            throw new InvalidOperationException(MessageFormatter2.DifferentDocument(StringTable.GetString(-1061093541), StringTable.GetString(-1061097374), StringTable.GetString(-1061097309)));
    }

    /// <summary>
    /// Requires a non-null element that sits in this collection.
    /// </summary>
    private void ValidateOwnElement(CloneResult element)
    {
        Guard2.NotNull(element, StringTable.GetString(-1061097396));
        if (element.Collection != this)
            throw new InvalidOperationException(MessageFormatter2.NotInCollection(StringTable.GetString(-1061093541), StringTable.GetString(-1061097309)));
    }

    /// <summary>
    /// Used for elements built elsewhere: it sets their container and collection first, then makes
    /// a one-element ring.
    /// </summary>
    private void AttachFirst(CloneResult element)
    {
        element.SetContainer(this.Owner.Container);
        element.Collection = this;
        element.Next = element;
        element.Previous = element;
        this.FirstElement = element;

        ++this.count;
        this.OnChanged();
    }

    /// <summary>
    /// Same splice as LinkBefore, but also sets the container and collection of an element that was
    /// built elsewhere.
    /// </summary>
    private void AttachBefore(CloneResult next, CloneResult element)
    {
        element.SetContainer(this.Owner.Container);
        element.Collection = this;
        element.Next = next;
        element.Previous = next.Previous;
        next.Previous.Next = element;
        next.Previous = element;

        ++this.count;
        this.OnChanged();
    }

    /// <summary>
    /// A single element links to itself, so removing it empties the ring; otherwise neighbours are
    /// joined and the head moves on if it was removed.
    /// </summary>
    private void RemoveCore(CloneResult element)
    {
        if (element.Next == element)
        {
            this.FirstElement = null;
        }
        else
        {
            element.Next.Previous = element.Previous;
            element.Previous.Next = element.Next;
            if (this.FirstElement == element)
                this.FirstElement = element.Next;
        }

        // Detach runs after the links are rewired, so the neighbours are already correct.
        element.Detach();

        --this.count;
        this.OnChanged();
    }

    /// <summary>
    /// Puts contentElement into element's exact position, taking over its links and head role, then
    /// detaches element; the count stays the same.
    /// </summary>
    private void ReplaceCore(CloneResult element, CloneResult contentElement)
    {
        contentElement.SetContainer(this.Owner.Container);
        contentElement.Collection = this;

        if (element.Next == element)
        {
            contentElement.Next = contentElement;
            contentElement.Previous = contentElement;
            this.FirstElement = contentElement;
        }
        else
        {
            contentElement.Next = element.Next;
            contentElement.Previous = element.Previous;
            contentElement.Next.Previous = contentElement;
            contentElement.Previous.Next = contentElement;
            if (this.FirstElement == element)
                this.FirstElement = contentElement;
        }

        element.Detach();
        this.OnChanged();
    }

    /// <summary>
    /// Central change hook: the owner is invalidated on each structural change, and the counter
    /// lets open cursors notice the change.
    /// </summary>
    private void OnChanged()
    {
        this.Owner.Invalidate();
        // Wrapping at int.MaxValue avoids an OverflowException in a checked build.
        unchecked
        {
            this.changeCount += 1;
        }
    }

    #endregion

    #region Enumeration methods

    /// <summary>
    /// Flattens the tree depth first in document order; groups are not yielded, only the non-group
    /// elements inside them.
    /// </summary>
    internal IEnumerable<CloneResult> EnumerateElements()
    {
        for (var element = this.First; element != null; element = element.NextSibling())
        {
            if (element.Kind() != PageElementKind.Group)
            {
                yield return element;
                continue;
            }

            // Recurses into the group's own child collection.
            foreach (var child in ((ElementGroup)element).Children().EnumerateElements())
                yield return child;
        }
    }

    /// <summary>
    /// Mirror of EnumerateElements, walking each level from last to first.
    /// </summary>
    internal IEnumerable<CloneResult> EnumerateReverse()
    {
        for (var element = this.Last; element != null; element = element.PreviousSibling())
        {
            if (element.Kind() != PageElementKind.Group)
            {
                yield return element;
                continue;
            }

            foreach (var child in ((ElementGroup)element).Children().EnumerateReverse())
                yield return child;
        }
    }

    /// <summary>
    /// Enumerates the elements, joining neighbouring elements that can be processed together into one pair of first and last element.
    /// </summary>
    internal IEnumerable<ElementPair> EnumerateItems()
    {
        // Each case returns the last element of a run, and the shared NextSibling step at the
        // bottom moves past it.
        var element = this.FirstElement;
        while (element != null)
        {
            switch (element.Kind())
            {
                case PageElementKind.Text:
                    var textEnd = FindTextRunEnd((TextObject)element, null, 0);
                    yield return new ElementPair(element, textEnd);
                    element = textEnd;
                    break;
                case PageElementKind.Mark:
                    var markEnd = FindMarkedRunEnd((Element6)element);
                    yield return new ElementPair(element, markEnd);
                    element = markEnd;
                    break;
                case PageElementKind.Path:
                    // Paths with fill rule None yield no pair and are skipped.
                    if (((ShapePath)element).FillRule != FillRule2.None)
                    {
                        var pathEnd = FindPathRunEnd((ShapePath)element);
                        yield return new ElementPair(element, pathEnd);
                        element = pathEnd;
                    }
                    break;
                case PageElementKind.Group:
                    // Empty groups yield nothing; other groups form a pair that starts and ends
                    // with the group.
                    if (((ElementGroup)element).Children().Count > 0)
                        yield return new ElementPair(element, element);
                    break;
                default:
                    yield return new ElementPair(element, element);
                    break;
            }

            // After a run this moves past its last element; when that is the collection's last,
            // NextSibling returns null and the loop ends.
            element = element.NextSibling();
        }
    }

    /// <summary>
    /// Extends a text run while following siblings are text with the same stroked state, element
    /// transform and text matrix, and with clipping that never goes from on back to off. Nested
    /// marked content is tracked through depth, and marker is the innermost open start marker at
    /// depth 0.
    /// </summary>
    private static CloneResult FindTextRunEnd(TextObject text, Element6 marker, int depth)
    {
        // A positive starting depth means the run began inside a marker opened by the caller.
        bool markerIsOuter = depth > 0;
        bool stroked = text.Properties.GetTextState().IsStroked();
        bool clipSeen = GraphicsStateExtensions.IsClipEnabled(text);
        AffineTransform2 transform = text.Transform;
        AffineTransform2 textMatrix = text.Properties.GetTextParameters().TextMatrix;

        for (var element = text.NextSibling(); element != null; element = element.NextSibling())
        {
            switch (element.Kind())
            {
                case PageElementKind.Text:
                    var other = (TextObject)element;
                    // A change in stroked state ends the run before this text.
                    if (other.Properties.GetTextState().IsStroked() != stroked)
                        return GetRunEnd(element, marker, depth, markerIsOuter);

                    // Once a clipped text has joined the run, an unclipped one ends it; unclipped
                    // texts followed by clipped ones stay together.
                    if (!GraphicsStateExtensions.IsClipEnabled(other))
                    {
                        if (clipSeen)
                            return GetRunEnd(element, marker, depth, markerIsOuter);
                    }
                    else
                    {
                        clipSeen = true;
                    }

                    // Both the element transform and the text matrix must match the first text's
                    // values.
                    if (!transform.ValueEquals(ref other.Transform) || !textMatrix.ValueEquals(ref other.Properties.GetTextParameters().TextMatrix))
                        return GetRunEnd(element, marker, depth, markerIsOuter);
                    break;
                case PageElementKind.Mark:
                    var mark = (Element6)element;
                    switch (mark.GetMarkerKind())
                    {
                        case MarkerKind.Start:
                            // Only a start marker opened at depth 0 is recorded, and it counts as
                            // opened inside the run.
                            if (depth == 0)
                            {
                                marker = mark;
                                markerIsOuter = false;
                            }
                            depth++;
                            break;
                        case MarkerKind.End:
                            depth--;
                            // Closing back to depth 0 forgets the marker; an end marker that
                            // closes more than was opened ends the run just before it.
                            if (depth == 0)
                                marker = null;
                            else if (depth < 0)
                                return element.PreviousSibling();
                            break;
                    }
                    break;
                default:
                    return GetRunEnd(element, marker, depth, markerIsOuter);
            }
        }

        // When the siblings run out with no open marker, the run goes to the collection's last
        // element; otherwise the same rule as GetRunEnd applies.
        if (depth <= 0)
            return text.Collection.Last;

        return markerIsOuter ? marker : marker.PreviousSibling();
    }

    /// <summary>
    /// With no open marked content the run ends before the breaking element. Otherwise, for T1 T2
    /// start T3 path the run ends at T2, before the unclosed marker; a marker from the caller is
    /// returned itself.
    /// </summary>
    private static CloneResult GetRunEnd(CloneResult element, Element6 marker, int depth, bool markerIsOuter)
    {
        if (depth <= 0)
            return element.PreviousSibling();

        return markerIsOuter ? marker : marker.PreviousSibling();
    }

    /// <summary>
    /// Only a start marker can begin a marked run; other marker kinds form a run of one.
    /// </summary>
    private static CloneResult FindMarkedRunEnd(Element6 marker)
    {
        if (marker.GetMarkerKind() != MarkerKind.Start)
            return marker;

        int depth = 1;
        for (var element = marker.NextSibling(); element != null; element = element.NextSibling())
        {
            var kind = element.Kind();
            if (kind == PageElementKind.Text)
                return FindTextRunEnd((TextObject)element, marker, depth);
            if (kind != PageElementKind.Mark)
                return marker;

            switch (((Element6)element).GetMarkerKind())
            {
                case MarkerKind.Start:
                    depth++;
                    break;
                case MarkerKind.End:
                    depth--;
                    // If the markers close before any text is reached, or a non-marker comes
                    // first, the marker stands alone.
                    if (depth < 1)
                        return marker;
                    break;
            }
        }

        return marker;
    }

    /// <summary>
    /// Joins following paths for which MatchesShape holds, and stops at the first non-path or
    /// mismatching path.
    /// </summary>
    private static CloneResult FindPathRunEnd(ShapePath path)
    {
        var layoutContext = path.Container.Document.LayoutContext;
        // Graphics state is synced against the document's layout context, which may update
        // Properties by reference, before the shapes are compared.
        GraphicsStateExtensions.SyncState(path, ref path.Properties, layoutContext);

        for (var element = path.NextSibling(); element != null; element = element.NextSibling())
        {
            if (element.Kind() != PageElementKind.Path)
                return element.PreviousSibling();

            var other = (ShapePath)element;
            GraphicsStateExtensions.SyncState(other, ref other.Properties, layoutContext);
            if (!path.MatchesShape(other))
                return element.PreviousSibling();
        }

        return path.Collection.Last;
    }

    #endregion

    #region ICollection

    /// <summary>
    /// Always writable.
    /// </summary>
    bool ICollection<CloneResult>.IsReadOnly => false;

    /// <summary>
    /// Not synchronized; SyncRoot is provided for callers that lock externally.
    /// </summary>
    bool ICollection.IsSynchronized => false;

    object ICollection.SyncRoot
    {
        get
        {
            // CompareExchange stores the new object only when the field is still null, so
            // concurrent callers all get the same instance.
            if (this.syncRoot == null)
                Interlocked.CompareExchange<object>(ref this.syncRoot, new object(), null);
            return this.syncRoot;
        }
    }

    /// <summary>
    /// Non-generic copy: element arrays use the typed CopyTo, other arrays must be object[] at
    /// runtime.
    /// </summary>
    void ICollection.CopyTo(Array array, int arrayIndex)
    {
        ListWrapperBase.ValidateCopyArray(array, arrayIndex, this.Count);

        if (array is CloneResult[] contentElementArray)
        {
            this.CopyTo(contentElementArray, arrayIndex);
            return;
        }

        // Arrays that are not object[] at runtime, such as value-type arrays, are rejected.
        if (!(array is object[] objectArray))
            throw new ArgumentException(StringTable.GetString(-1061097381), StringTable.GetString(-1061096964));

        var element = this.FirstElement;

        try
        {
            if (element != null)
            {
                do
                {
                    objectArray[arrayIndex++] = element;
                    element = element.Next;
                }
                while (element != this.FirstElement);
            }
        }
        catch (ArrayTypeMismatchException)
        {
            // An array whose element type cannot hold these elements throws
            // ArrayTypeMismatchException on store, which is reported as an argument error.
            throw new ArgumentException(StringTable.GetString(-1061097381), StringTable.GetString(-1061096969));
        }
    }

    #endregion

    #region IEnumerable

    /// <summary>
    /// Returns the struct cursor boxed as the interface.
    /// </summary>
    IEnumerator<CloneResult> IEnumerable<CloneResult>.GetEnumerator() => this.GetCursor();

    /// <summary>
    /// Same cursor, for the non-generic interface.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() => this.GetCursor();

    #endregion

    #region Structs

    /// <summary>
    /// Represents a walk over all elements of the collection, including the elements of nested groups and, optionally, forms.
    /// </summary>
    public readonly struct DescendantEnumerable : IEnumerable<CloneResult>
    {
        /// <summary>
        /// Static, so one value is shared by every walker created through the default Descendants
        /// overloads.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static bool defaultApplyForm;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ContentElementCollection Source;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AffineTransform2 StartMatrix;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly bool ApplyForm;

        internal DescendantEnumerable(ContentElementCollection source, AffineTransform2 startMatrix, bool applyForm)
        {
            this.Source = source;
            this.StartMatrix = startMatrix;
            this.ApplyForm = applyForm;
        }

        /// <summary>
        /// Value read by the Descendants overloads that take no form flag.
        /// </summary>
        public static bool GetDefaultFlag() => defaultApplyForm;

        /// <summary>
        /// Changes the default for all later Descendants calls that omit the flag.
        /// </summary>
        public static void SetDefaultFlag(bool value)
        {
            defaultApplyForm = value;
        }

        /// <summary>
        /// Removes every element for which <paramref name="predicate"/> returns <c>true</c>.
        /// </summary>
        /// <returns>The number of removed elements.</returns>
        public int RemoveWhere(Func<CloneResult, AffineTransform2, bool> predicate, bool removeEmptyGroups)
        {
            // Each element, groups included, is offered to the predicate with the matrix of its
            // enclosing frame; removing a group also drops its subtree, because the walker does
            // not descend into removed elements.
            Guard2.NotNull(predicate, StringTable.GetString(-1061093520));
            var walker = new DescendantEnumerator(this, removeEmptyGroups);
            while (walker.MoveNext())
            {
                // Removal goes through the walker's cursor, which keeps the walk valid after its
                // own change.
                if (predicate(walker.Current, walker.GetCurrentMatrix()))
                    walker.RemoveCurrent();
            }
            return walker.removedTotal;
        }

        /// <summary>
        /// Removes every element for which <paramref name="predicate"/> returns <c>true</c>.
        /// </summary>
        /// <returns>The number of removed elements.</returns>
        public int RemoveWhere(Func<CloneResult, bool> predicate, bool removeEmptyGroups)
        {
            // Same walk as the overload above, without the matrix.
            Guard2.NotNull(predicate, StringTable.GetString(-1061093520));
            var walker = new DescendantEnumerator(this, removeEmptyGroups);
            while (walker.MoveNext())
            {
                if (predicate(walker.Current))
                    walker.RemoveCurrent();
            }
            return walker.removedTotal;
        }

        /// <summary>
        /// Walkers from foreach never remove empty groups.
        /// </summary>
        public DescendantEnumerator CreateWalker() => new(this, false);

        IEnumerator<CloneResult> IEnumerable<CloneResult>.GetEnumerator() => this.CreateWalker();

        IEnumerator IEnumerable.GetEnumerator() => this.CreateWalker();
    }

    /// <summary>
    /// Enumerates the elements of a <see cref="DescendantEnumerable"/>.
    /// </summary>
    public struct DescendantEnumerator : IEnumerator<CloneResult>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly DescendantEnumerable source;
        /// <summary>
        /// Innermost frame of the stack; each frame holds a cursor over one child collection and
        /// links back to its parent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DescendantFrame frame;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CloneResult current;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool removeEmptyGroups;
        /// <summary>
        /// Running total of elements removed through RemoveCurrent, returned by RemoveWhere.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int removedTotal;

        internal DescendantEnumerator(DescendantEnumerable source, bool removeEmptyGroups = false)
        {
            this.source = source;
            // The root frame walks the source collection and is resolved from the start, so its
            // matrix is StartMatrix as given.
            this.frame = new DescendantFrame(null, 0, this.source.Source.GetCursor(), this.source.StartMatrix, true);
            this.current = null;
            this.removeEmptyGroups = removeEmptyGroups;
            this.removedTotal = 0;
        }

        public CloneResult Current => this.current;

        public AffineTransform2 GetCurrentMatrix() => this.frame.GetMatrix();

        /// <summary>
        /// Pre-order walk: a group, or a form when ApplyForm is set, is yielded first, and the next
        /// call enters its children before moving on to its siblings.
        /// </summary>
        public bool MoveNext()
        {
            // current is null at the start and after RemoveCurrent, so a removed element is never
            // entered.
            if (this.current != null)
            {
                var kind = this.current.Kind();
                if (kind == PageElementKind.Form)
                {
                    if (this.source.ApplyForm)
                    {
                        var form = (FormInstance)this.current;
                        var matrix = form.Geometry2.GetMatrix();
                        matrix.PrependMatrix(in form.Transform);
                        // The form frame's local matrix is the form geometry matrix with the form
                        // transform prepended; it is combined with the parent's only when asked
                        // for.
                        this.frame = new DescendantFrame(this.frame, this.frame.Depth + 1, form.GetChildGroup().Children().GetCursor(), matrix, false);
                    }
                }
                else if (kind == PageElementKind.Group)
                {
                    var group = (ElementGroup)this.current;
                    // The group frame keeps the group's transform as its local matrix until
                    // GetMatrix resolves it.
                    this.frame = new DescendantFrame(this.frame, this.frame.Depth + 1, group.Children().GetCursor(), group.Transform, false);
                }
            }

            while (true)
            {
                // When the current level is exhausted the frame is popped and the parent cursor
                // resumes after the container.
                if (this.frame.Cursor.MoveNext())
                {
                    this.current = this.frame.Cursor.Current;
                    return true;
                }

                if (this.frame.Parent == null)
                    break;

                // Only frames that lost children are checked; if the container is now empty it is
                // removed, which counts for the parent frame, so emptiness can spread upward level
                // by level.
                if (this.removeEmptyGroups && this.frame.RemovedCount > 0)
                {
                    this.frame = this.frame.Parent;
                    // After popping, the parent cursor's Current is still the group or form whose
                    // children were walked.
                    var container = this.frame.Cursor.Current;
                    var children = container.Kind() == PageElementKind.Group ? ((ElementGroup)container).Children() : ((FormInstance)container).GetChildGroup().Children();
                    if (children.Count == 0)
                        this.RemoveCurrent();
                }
                else
                {
                    this.frame = this.frame.Parent;
                }
            }

            this.current = null;
            return false;
        }

        /// <summary>
        /// The collection may reject the element, and then no count changes; clearing current stops
        /// MoveNext from entering a removed group.
        /// </summary>
        internal void RemoveCurrent()
        {
            if (this.frame.Cursor.RemoveCurrent())
            {
                this.frame.RemovedCount++;
                this.removedTotal++;
                this.current = null;
            }
        }

        /// <summary>
        /// Holds no resources.
        /// </summary>
        public void Dispose()
        {
        }

        object IEnumerator.Current => this.current;

        /// <summary>
        /// Restarts from a fresh root frame; the form flag and empty-group setting are kept.
        /// </summary>
        void IEnumerator.Reset()
        {
            this.frame = new DescendantFrame(null, 0, this.source.Source.GetCursor(), this.source.StartMatrix, true);
            this.current = null;
            this.removedTotal = 0;
        }

        /// <summary>
        /// One level of the depth-first walk, holding its cursor, depth, parent frame and a matrix
        /// resolved on first use.
        /// </summary>
        internal sealed class DescendantFrame
        {
            internal readonly DescendantFrame Parent;
            internal readonly int Depth;
            /// <summary>
            /// Must stay a mutable field: the cursor is a struct, and MoveNext on a readonly field
            /// would advance a copy.
            /// </summary>
            internal ElementCursor Cursor;
            private AffineTransform2 matrix;
            private bool isResolved;
            /// <summary>
            /// Counts children removed at this level, so the walker knows whether to check for an
            /// empty container on the way up.
            /// </summary>
            internal int RemovedCount;

            internal DescendantFrame(DescendantFrame parent, int depth, ElementCursor cursor, AffineTransform2 matrix, bool isResolved)
            {
                this.Parent = parent;
                this.Depth = depth;
                this.Cursor = cursor;
                this.matrix = matrix;
                this.isResolved = isResolved;
            }

            /// <summary>
            /// Resolved once per frame: the parent's matrix, itself resolved on demand, is copied
            /// and this frame's local matrix is appended to it, then cached.
            /// </summary>
            public AffineTransform2 GetMatrix()
            {
                if (!this.isResolved)
                {
                    var localMatrix = this.matrix;
                    this.matrix = this.Parent.GetMatrix();
                    this.matrix.AppendMatrix(in localMatrix);
                    this.isResolved = true;
                }

                return this.matrix;
            }
        }
    }

    /// <summary>
    /// Enumerates the elements of a <see cref="ContentElementCollection"/>.
    /// </summary>
    public struct ElementCursor : IEnumerator<CloneResult>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ContentElementCollection collection;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int changeCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CloneResult next;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CloneResult current;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;

        /// <summary>
        /// Snapshot of the change counter and head; later changes made outside RemoveCurrent make
        /// MoveNext throw.
        /// </summary>
        internal ElementCursor(ContentElementCollection collection)
        {
            this.collection = collection;
            this.changeCount = collection.changeCount;
            this.next = collection.FirstElement;
            this.current = null;
            this.index = 0;
        }

        public CloneResult Current => this.current;

        public bool MoveNext()
        {
            // A collection counter of 0 means ResetVersion was called, so the cursor adopts it
            // instead of failing.
            if (this.changeCount != this.collection.changeCount)
            {
                if (this.collection.changeCount == 0)
                    this.changeCount = 0;
                else
                    throw new InvalidOperationException(StringTable.GetString(-1060961888));
            }

            if (this.next == null)
            {
                // Putting the index past the count lets the non-generic Current detect the end.
                this.index = this.collection.Count + 1;
                return false;
            }

            this.index++;
            this.current = this.next;
            this.next = this.next.Next;
            // The next element is read before the caller sees current, so removing current through
            // RemoveCurrent does not break the walk; arriving back at the head ends it.
            if (this.next == this.collection.FirstElement)
                this.next = null;
            return true;
        }

        internal bool RemoveCurrent()
        {
            if (this.collection.Remove(this.current))
            {
                // The cursor's own removal bumps the collection counter, so the snapshot is
                // refreshed to keep the next MoveNext from throwing.
                this.changeCount = this.collection.changeCount;
                this.index--;
                this.current = null;
                return true;
            }

            return false;
        }

        public void Dispose()
        {
        }

        object IEnumerator.Current
        {
            get
            {
                // Index 0 means before the first MoveNext, and Count + 1 means past the end.
                if (this.index == 0 || this.index == this.collection.Count + 1)
                    throw new InvalidOperationException(StringTable.GetString(-1060961796));
                return this.current;
            }
        }

        void IEnumerator.Reset()
        {
            // Reset is refused after an outside change.
            if (this.changeCount != this.collection.changeCount)
                throw new InvalidOperationException(StringTable.GetString(-1060961888));

            this.current = null;
            this.next = this.collection.FirstElement;
            this.index = 0;
        }
    }

    #endregion
}

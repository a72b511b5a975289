/*
 * Helpers that navigate, compare and edit a GemBox.Document element tree using each element's
 * Parent, its ParentCollection and the Content collections of content elements. Upward queries
 * follow the Parent chain, while downward queries recurse depth-first through child collections,
 * so a child is visited before its own descendants. Document order comes from comparing root-first
 * paths of collection indexes. Range enumeration picks a start and an end element from a
 * ContentRange's two positions, then walks forward through siblings and ancestors' later siblings
 * until it reaches the end element. Editing helpers move, replace or insert elements, and
 * ElementListAdapter exposes an ElementCollection as an IList<Element>.
 */
using GemBox.Document;
using GemBox.Document.Tables;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal static class ElementTreeExtensions
{
    /// <summary>
    /// Follows Parent level times: level 0 returns the element itself and level 2 its grandparent.
    /// Keep level at most the value GetDepth gives for the element, or the loop reads Parent of
    /// null.
    /// </summary>
    internal static Element GetAncestorAt(Element element, int level)
    {
        for (int i = 0; i < level; i++)
        {
            element = element.Parent;
        }

        return element;
    }

    /// <summary>
    /// Counts Parent links up to the root, so a root gives 0 and an element whose parent has no
    /// parent gives 1.
    /// </summary>
    internal static int GetDepth(Element element)
    {
        int depth = 0;
        while ((element = element.Parent) != null)
        {
            depth++;
        }

        return depth;
    }

    /// <summary>
    /// Same walk with includeInstructions false, so a field's instruction elements are skipped.
    /// </summary>
    internal static IEnumerable<Element> EnumerateElements(Element element, bool recurse, IList<ElementType> types) => EnumerateElements(element, recurse, false, types);

    /// <summary>
    /// Pre-order and lazy. A null types list yields everything. The filter only controls what is
    /// yielded: recursion still enters children that don't match, so a matching grandchild under a
    /// non-matching child is still found.
    /// </summary>
    internal static IEnumerable<Element> EnumerateElements(Element element, bool recurse, bool includeInstructions, IList<ElementType> types)
    {
        foreach (var collection in GetContentCollections(element, includeInstructions))
        {
            foreach (var child in collection)
            {
                if (types == null || types.Contains(child.ElementType))
                    yield return child;

                if (recurse)
                {
                    foreach (var descendant in EnumerateElements(child, recurse, includeInstructions, types))
                        yield return descendant;
                }
            }
        }
    }

    /// <summary>
    /// Yields nothing for an element that is neither an IContentElement nor a PreservedInline whose
    /// czel is set. For the latter, the collections come from czel.bflc() instead.
    /// </summary>
    internal static IEnumerable<ElementCollection> GetContentCollections(Element element, bool includeInstructions)
    {
        IContentElement? contentElement = element as IContentElement;
        if (contentElement == null)
        {
            PreservedInline? preservedInline = element as PreservedInline;
            if (preservedInline != null && preservedInline.czel != null)
            {
                contentElement = preservedInline.czel.bflc();
            }
            else
            {
                yield break;
            }
        }

        // A field's InstructionElements come ahead of its regular content, so callers visit
        // instructions before the rest of the field.
        if (includeInstructions && element.ElementType == ElementType.Field)
        {
            yield return ((Field)element).InstructionElements;
        }

        foreach (var collection in contentElement.Content)
        {
            yield return collection;
        }
    }

    /// <summary>
    /// The lambda calls types.Contains, so types must not be null here, unlike the predicate
    /// overload.
    /// </summary>
    internal static IEnumerable<Element> GetAncestors(Element element, IList<ElementType> types)
        => GetAncestors(element, ancestor => types.Contains(ancestor.ElementType));

    /// <summary>
    /// Starts at the parent, so the element itself is never yielded; ancestors come nearest first,
    /// and a null predicate yields all of them.
    /// </summary>
    internal static IEnumerable<Element> GetAncestors(Element element, Predicate<Element> predicate)
    {
        for (element = element.Parent; element is not null; element = element.Parent)
        {
            if (predicate is null || predicate(element))
                yield return element;
        }
    }

    /// <summary>
    /// Nearest ancestor of the given type, or null when there is none.
    /// </summary>
    internal static Element? FindAncestor(Element element, ElementType type)
    {
        return GetAncestors(element, new ElementType[] { type }).FirstOrDefault();
    }

    internal static bool HasAncestor(Element element, ElementType type)
    {
        return FindAncestor(element, type) != null;
    }

    internal static bool HasDescendant(Element element, ElementType type)
        => AnyDescendantMatches(element, descendant => descendant.ElementType == type);

    /// <summary>
    /// Stops at the first match. The element itself is not tested, and unlike GetContentCollections
    /// it does not look into a PreservedInline or a field's instructions.
    /// </summary>
    internal static bool AnyDescendantMatches(Element element, Func<Element, bool> predicate)
    {
        if (element is IContentElement contentElement)
        {
            foreach (var collection in contentElement.Content)
            {
                foreach (var child in collection)
                {
                    if (predicate(child) || AnyDescendantMatches(child, predicate))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Climbs one level and tries the parent's next sibling, repeating while each parent is the
    /// last in its collection. On success, index is the new element's position in its own
    /// collection, so the caller can keep incrementing it; otherwise element becomes null and index
    /// -1.
    /// </summary>
    private static void MoveToNextAncestorSibling(ref Element element, ref int index)
    {
        while (element.Parent != null && element.ParentCollection != null)
        {
            element = element.Parent;
            var collection = element.ParentCollection;
            // A parent with no collection is the top of the walk, so there is no next sibling to
            // find.
            if (collection == null)
                break;

            index = collection.IndexOf(element) + 1;
            if (index < collection.Count)
            {
                element = collection[index];
                return;
            }
        }

        element = null;
        index = -1;
    }

    /// <summary>
    /// When position.cjre() holds and position.Parent has a following sibling, the range starts at
    /// that sibling. Otherwise position.Parent is used when cjrf() is non-zero or something other
    /// than bookmarks precedes it; failing that, the method climbs toward limit.
    /// </summary>
    private static Element GetRangeStartElement(ContentPosition position, Element limit)
    {
        if (position.cjre())
        {
            ElementCollection collection = position.Parent.ParentCollection!;
            int index = position.Parent.ParentCollection!.IndexOf(position.Parent);

            if (index >= 0 && collection.Count > index + 1)
            {
                return collection[index + 1];
            }
        }

        if (position.cjrf() != 0 || HasPrecedingContent(position.Parent))
        {
            return position.Parent;
        }

        var current = position.Parent;
        // The casts rely on a TableRow's children being TableCells and a Table's children being
        // TableRows. A Section child is returned at once; other levels stop only where content
        // precedes them or the table check passes.
        for (; current.Parent != null && current != limit; current = current.Parent)
        {
            switch (current.Parent!.ElementType)
            {
                case ElementType.Section:
                    return current;

                case ElementType.TableRow:
                    if (((TableCell)current).cmti() > 0)
                        return current;

                    break;

                case ElementType.Table:
                    if (((TableRow)current).cnaj() > 0)
                        return current;

                    break;

                default:
                    if (HasPrecedingContent(current))
                    {
                        return current;
                    }

                    break;
            }
        }

        // Reached at limit or at the root, which then becomes the start element.
        return current;
    }

    /// <summary>
    /// Chooses position.Parent when it isn't a Paragraph or PictureShape and cjrf() is non-zero, or
    /// when content other than bookmarks precedes it; otherwise the grandparent ends the range.
    /// </summary>
    private static Element GetRangeEndElement(ContentPosition position)
    {
        ElementType parentType = position.Parent.ElementType;

        if (parentType != ElementType.Paragraph && parentType != ElementType.PictureShape && position.cjrf() != 0)
        {
            return position.Parent;
        }

        if (HasPrecedingContent(position.Parent))
        {
            return position.Parent;
        }

        return position.Parent.Parent;
    }

    /// <summary>
    /// Scans earlier siblings backwards, ignoring BookmarkStart and BookmarkEnd. For X in
    /// [BookmarkStart, X] the result is false; in [Run, BookmarkEnd, X] it is true once Run is
    /// reached. An element with no parent or collection counts as preceded.
    /// </summary>
    internal static bool HasPrecedingContent(Element element)
    {
        if (element.Parent == null || element.ParentCollection == null)
            return true;

        for (int i = element.ParentCollection.IndexOf(element) - 1; i >= 0; i--)
        {
            element = element.ParentCollection[i];
            if (element.ElementType != ElementType.BookmarkStart && element.ElementType != ElementType.BookmarkEnd)
                return true;
        }

        return false;
    }

    /// <summary>
    /// index tracks start's position within its collection, or -1 when it has none, and drives the
    /// sibling walk below.
    /// </summary>
    internal static IEnumerable<Element> EnumerateRangeElements(ContentRange range, IList<ElementType> types, bool includeNested)
    {
        Element start = GetRangeStartElement(range.Start, range.cjsr());
        Element end = GetRangeEndElement(range.End);
        int index = start.ParentCollection?.IndexOf(start) ?? -1;

        // When the start position asked for the next sibling but none existed, start is still
        // position.Parent; it is then not yielded itself, though its descendants are.
        bool skipStart = range.Start.cjre() && range.Start.Parent == start;
        bool isSingleElement = start == end;

        while (start != null)
        {
            if (skipStart)
                skipStart = false;
            else if (types == null || types.Contains(start.ElementType))
                yield return start;

            // Descendants are enumerated unfiltered so that end is detected even when its type
            // isn't requested; types is applied separately below. Finding end inside start moves
            // start to end and stops this pass.
            foreach (Element element in EnumerateElements(start, true, includeNested, null))
            {
                if (Equals(element, end))
                {
                    start = element;
                    break;
                }
                else if (types == null || types.Contains(element.ElementType))
                {
                    yield return element;
                }
            }

            // The loop repeats only through continue: each pass moves to the next sibling, or to
            // the next sibling of an ancestor, until the walk runs out or reaches end.
            if (index >= 0 && !Equals(start, end))
            {
                index++;
                if (index < start.ParentCollection!.Count)
                    start = start.ParentCollection[index];
                else
                    MoveToNextAncestorSibling(ref start, ref index);

                if (start != null && !Equals(start, end))
                    continue;
            }

            // When the walk has reached end, start refers to end here. If the end position has a
            // non-zero cjrf() and sits directly in end, end and its descendants are also yielded.
            if (!isSingleElement && range.End.cjrf() != 0 && range.End.Parent == end)
            {
                if (types == null || types.Contains(end.ElementType))
                {
                    yield return end;
                }

                foreach (Element element in EnumerateElements(start, true, includeNested, types))
                    yield return element;
            }

            break;
        }
    }

    /// <summary>
    /// Compares root-first index paths lexicographically. [0,2] vs [0,3,1] differs at the second
    /// entry and 2 &lt; 3 gives true; [0,2] vs [0,2,1] shares a prefix, so the shorter path, the
    /// ancestor, comes first. Elements outside a document are never before anything.
    /// </summary>
    public static bool IsBefore(this Element element, Element other)
    {
        if (element.Document == null || other.Document == null)
            return false;

        List<int> elementPath = GetIndexPath(element);
        List<int> otherPath = GetIndexPath(other);

        for (int i = 0; i < elementPath.Count && i < otherPath.Count; i++)
        {
            if (elementPath[i] != otherPath[i])
                return elementPath[i] < otherPath[i];
        }

        return elementPath.Count < otherPath.Count;
    }

    /// <summary>
    /// Mirror of IsBefore; for the same element both return false.
    /// </summary>
    public static bool IsAfter(this Element element, Element other)
    {
        if (element.Document == null || other.Document == null)
            return false;

        List<int> elementPath = GetIndexPath(element);
        List<int> otherPath = GetIndexPath(other);

        for (int i = 0; i < elementPath.Count && i < otherPath.Count; i++)
        {
            if (elementPath[i] != otherPath[i])
                return elementPath[i] > otherPath[i];
        }

        return elementPath.Count > otherPath.Count;
    }

    /// <summary>
    /// Inserting at position 0 keeps the root's index first. The climb stops at the first element
    /// with no ParentCollection.
    /// </summary>
    private static List<int> GetIndexPath(Element element)
    {
        List<int> path = new List<int>();
        for (; element != null && element.ParentCollection != null; element = element.Parent)
        {
            path.Insert(0, element.ParentCollection.IndexOf(element));
        }

        return path;
    }

    /// <summary>
    /// Null when the element has no collection or is first in it.
    /// </summary>
    public static Element? GetPreviousSibling(Element element)
    {
        var collection = element.ParentCollection;
        if (collection == null)
            return null;

        int index = collection.IndexOf(element);
        if (index == 0)
            return null;

        return collection[index - 1];
    }

    /// <summary>
    /// True when the element and each ancestor below ancestor is the last item in its collection.
    /// If ancestor is never met, the check runs to the root.
    /// </summary>
    public static bool IsLastChainUpTo(Element element, Element ancestor)
    {
        for (; element.Parent != null && element.ParentCollection != null; element = element.Parent)
        {
            if (element.ParentCollection.IndexOf(element) != element.ParentCollection.Count - 1)
                return false;

            if (element.Parent == ancestor)
                break;
        }

        return true;
    }

    /// <summary>
    /// Only same-type siblings that are both content elements are merged; any other pair leaves the
    /// tree unchanged. Only each element's first Content collection takes part.
    /// </summary>
    public static void MergeInto(Element target, Element source)
    {
        if (target.ElementType != source.ElementType || target.Parent != source.Parent
            || target is not IContentElement targetContent || source is not IContentElement sourceContent)
            return;

        ElementCollection targetCollection = targetContent.Content.First();
        ElementCollection sourceCollection = sourceContent.Content.First();

        // Each child is taken off source before being added to target, so children move one at a
        // time and keep their order at the end of target.
        while (sourceCollection.Count > 0)
        {
            Element child = sourceCollection[0];
            sourceCollection.RemoveAt(0);
            targetCollection.ckrp(child);
        }

        if (source.ParentCollection != null)
            source.ParentCollection.ckrr(source);
    }

    /// <summary>
    /// The element itself comes first, then everything GetChildElements(true) yields.
    /// </summary>
    public static IEnumerable<Element> EnumerateSelfAndDescendants(Element element)
    {
        yield return element;

        foreach (var descendant in element.GetChildElements(true))
        {
            yield return descendant;
        }
    }

    /// <summary>
    /// True when the element or any ancestor sits directly in collection; a null element gives
    /// false.
    /// </summary>
    public static bool IsWithin(this Element element, ElementCollection collection)
    {
        for (; element != null; element = element.Parent)
        {
            if (element.ParentCollection == collection)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The element counts as within itself.
    /// </summary>
    public static bool IsWithin(this Element element, Element ancestor)
    {
        for (; element != null; element = element.Parent)
        {
            if (element == ancestor)
                return true;
        }

        return false;
    }

    public static bool IsWithin(this ContentPosition position, Element ancestor)
        => IsWithin(position.Parent, ancestor);

    /// <summary>
    /// Requires cjrf() to be zero and position.Parent and every ancestor below ancestor to be first
    /// in its collection. If ancestor isn't on the chain, the walk reaches an element with no
    /// collection and returns false.
    /// </summary>
    public static bool IsAtStartOf(this ContentPosition position, Element ancestor)
    {
        if (position.cjrf() != 0)
            return false;

        var current = position.Parent;
        while (current != ancestor)
        {
            if (current.ParentCollection is not { } collection || collection.IndexOf(current) != 0)
                return false;

            current = current.Parent;
        }

        return true;
    }

    public static void ReplaceWith(Element element, Element replacement)
    {
        ReplaceWith(element, new List<Element>(1) { replacement });
    }

    /// <summary>
    /// An empty list leaves the element in place. Replacements are detached before IndexOf, so a
    /// replacement taken from the same collection cannot shift the index used.
    /// </summary>
    public static void ReplaceWith(Element element, IList<Element> replacements)
    {
        if (replacements.Count == 0)
            return;

        var collection = element.ParentCollection ?? throw new InvalidOperationException(ResourceStrings.GetString(-1865333635));

        foreach (var replacement in replacements)
        {
            if (replacement.ParentCollection != null)
                replacement.ParentCollection.ckrr(replacement);
        }

        int index = collection.IndexOf(element);
        collection.RemoveAt(index);

        // Inserting in reverse at one index keeps the list's order: [A,X,B] with [P,Q] becomes
        // [A,B], then [A,Q,B], then [A,P,Q,B].
        foreach (var replacement in replacements.Reverse())
            collection.ckro(index, replacement);
    }

    public static IEnumerable<Inline> GetInlines(ElementCollection<Element>? elements) => GetInlines((IEnumerable<Element>?)elements);

    /// <summary>
    /// An Inline is yielded without looking inside it; only non-inline content elements are
    /// flattened.
    /// </summary>
    public static IEnumerable<Inline> GetInlines(IEnumerable<Element>? elements)
    {
        if (elements == null)
            yield break;

        foreach (var element in elements)
        {
            if (element is Inline inline)
                yield return inline;
            else if (element is IContentElement contentElement)
            {
                foreach (var collection in contentElement.Content)
                {
                    foreach (Inline child in GetInlines(collection))
                        yield return child;
                }
            }
        }
    }

    public static IEnumerable<Inline> GetInlines2(ElementCollection<Element>? elements) => GetInlines2((IEnumerable<Element>?)elements);

    /// <summary>
    /// Each Paragraph, including the first, is preceded by a new LineBreak that belongs to the
    /// paragraph's document but is not inserted into any collection. Two paragraphs give LineBreak,
    /// first inlines, LineBreak, second inlines. Paragraph inlines are yielded without recursing,
    /// while Sections go through their Blocks.
    /// </summary>
    public static IEnumerable<Inline> GetInlines2(IEnumerable<Element>? elements)
    {
        if (elements == null)
            yield break;

        foreach (var element in elements)
        {
            if (element is Inline inline)
                yield return inline;
            else if (element is Paragraph paragraph)
            {
                yield return new SpecialCharacter(paragraph.Document, SpecialCharacterType.LineBreak);

                foreach (var child in paragraph.Inlines)
                {
                    yield return child;
                }
            }
            else if (element is Section section)
            {
                foreach (var child in GetInlines2(section.Blocks))
                {
                    yield return child;
                }
            }
            else if (element is IContentElement contentElement)
            {
                foreach (var collection in contentElement.Content)
                {
                    foreach (Inline child in GetInlines2(collection))
                        yield return child;
                }
            }
        }
    }

    /// <summary>
    /// Groups consecutive runs of the same kind, compared with the group's first element: Run, Run,
    /// Paragraph, Run gives three groups. Elements of none of the four kinds share the null kind
    /// and group together, and empty input gives an empty list.
    /// </summary>
    public static IList<IList<Element>> GroupByElementKind(IEnumerable<Element> elements)
    {
        var groups = new List<IList<Element>>();
        var group = new List<Element>();

        foreach (var element in elements)
        {
            if (group.Count > 0 && GetElementKind(element) != GetElementKind(group.First()))
            {
                groups.Add(group);
                group = new List<Element>();
            }

            group.Add(element);
        }

        if (group.Count > 0)
            groups.Add(group);

        return groups;
    }

    /// <summary>
    /// Switch arms are tried in order, so the first matching base type decides the kind.
    /// </summary>
    private static Type? GetElementKind(Element element) => element switch
    {
        Inline => typeof(Inline),
        Block => typeof(Block),
        Section => typeof(Section),
        HeaderFooter => typeof(HeaderFooter),
        _ => null
    };

    /// <summary>
    /// False when the element has no collection.
    /// </summary>
    public static bool RemoveFromParent(Element element)
        => element.ParentCollection?.ckrr(element) ?? false;

    public static ElementCollection? GetParentCollection(this Element element)
        => element.ParentCollection;

    public static void SetParentCollection(this Element element, ElementCollection? collection)
        => element.ParentCollection = collection;

    /// <summary>
    /// Empty input is inline-only. Any element that is not an Inline fails at once, and inline
    /// content elements are checked recursively.
    /// </summary>
    public static bool IsInlineOnly(IEnumerable<Element> elements)
    {
        foreach (var element in elements)
        {
            if (element is not Inline)
                return false;

            if (element is IContentElement contentElement)
            {
                foreach (var collection in contentElement.Content)
                {
                    if (!IsInlineOnly(collection.Cast<Element>()))
            return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Compares by reference against the listed elements and all their descendants.
    /// </summary>
    public static bool ContainsNested(IList<Element> elements, Element target)
    {
        return elements.SelectMany(element => element.GetChildElements(true))
                .Concat(elements).Any(element => element == target);
    }

    /// <summary>
    /// At index 0 or at or past the end, a Paragraph at that edge takes the inline into its own
    /// Inlines rather than the list. Any other index inserts straight into the list, even between
    /// paragraphs.
    /// </summary>
    public static void InsertInline(IList<Element> elements, int index, Inline inline)
    {
        if (elements.Count == 0)
        {
            elements.Add(inline);
            return;
        }

        if (index == 0)
        {
            if (elements[0] is Paragraph firstParagraph)
                firstParagraph.Inlines.Insert(0, inline);
            else
                elements.Insert(0, inline);
        }
        else if (index >= elements.Count)
        {
            if (elements.Count > 0 && elements[elements.Count - 1] is Paragraph lastParagraph)
            {
                lastParagraph.Inlines.Add(inline);
            }
            else
            {
                elements.Add(inline);
            }
        }
        else
        {
            elements.Insert(index, inline);
        }
    }

    /// <summary>
    /// Returns the collection itself when it already implements IList&lt;Element&gt;, otherwise an
    /// adapter over it, so changes through either show up in the collection.
    /// </summary>
    public static IList<Element> AsList(this ElementCollection collection)
    {
        if (collection is IList<Element> list)
            return list;

        return new ElementListAdapter(collection);
    }

    /// <summary>
    /// Assumes the element has a ParentCollection.
    /// </summary>
    public static bool IsLastChild(this Element element)
        => element.ParentCollection.IndexOf(element) == element.ParentCollection.Count - 1;

    public static int GetIndex(this Element element)
        => element.ParentCollection.IndexOf(element);

    /// <summary>
    /// The cast requires the previous sibling to be a T, or InvalidCastException is thrown.
    /// </summary>
    public static T? GetPreviousSiblingOfType<T>(this T element) where T : Element
    {
        if (element.GetIndex() == 0)
            return null;

        return (T)element.ParentCollection[element.GetIndex() - 1];
    }

    /// <summary>
    /// Prefers the end of the previous sibling's content, then the start of the next sibling's,
    /// then the end of the parent's content for an only child. Detached elements throw.
    /// </summary>
    public static ContentPosition GetInsertionPosition(Element element)
    {
        var collection = element.ParentCollection;
        if (collection == null || element.Parent == null)
            throw new InvalidOperationException(ResourceStrings.GetString(-1865333583));

        int index = collection.IndexOf(element);
        if (index > 0)
            return collection[index - 1].Content.End;
        else if (index < collection.Count - 1)
            return collection[index + 1].Content.Start;

        return element.Parent.Content.End;
    }

    /// <summary>
    /// Forwards each IList member to the wrapped collection and reports itself writable.
    /// </summary>
    private sealed class ElementListAdapter : IList<Element>
    {
        private readonly ElementCollection collection;

        public ElementListAdapter(ElementCollection collection)
        {
            this.collection = collection;
        }

        public IEnumerator<Element> GetEnumerator() => collection.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)collection).GetEnumerator();

        public void Add(Element item) => collection.ckrp(item);

        public void Clear() => collection.Clear();

        public bool Contains(Element item) => collection.ckrq(item);

        public void CopyTo(Element[] array, int arrayIndex) => collection.CopyTo(array, arrayIndex);

        public bool Remove(Element item) => collection.ckrr(item);

        public int Count => collection.Count;

        public bool IsReadOnly => false;

        public int IndexOf(Element item) => collection.IndexOf(item);

        public void Insert(int index, Element item) => collection.ckro(index, item);

        public void RemoveAt(int index) => collection.RemoveAt(index);

        public Element this[int index]
        {
            get => collection[index];
            set => collection[index] = value;
        }
    }
}

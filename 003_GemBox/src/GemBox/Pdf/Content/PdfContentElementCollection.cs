using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;


namespace GemBox.Pdf.Content
{
    /// <summary>
    /// Represents the collection of <see cref="PdfContentElement"/> instances.
    /// </summary>
    [DebuggerTypeProxy(typeof(PdfContentElementCollectionDebugView))]
    [DebuggerDisplay("Count = {Count}")]
    internal sealed partial class PdfContentElementCollection : ICollection<PdfContentElement>, ICollection
    {
        #region Fields

        /// <summary>
        /// The elements form a circular doubly linked list. head is the first element,
        /// head.previousOrLast is the last, and the last element's nextOrFirst points back to head.
        /// An empty collection has a null head and a count of zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfContentElement head;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int count;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object syncRoot;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly PdfContentGroup parent;

        /// <summary>
        /// OnChanged increments this on every structural change, and enumerators compare it against
        /// their snapshot to detect modification. Zero has a special meaning: after ResetVersion
        /// sets it, live enumerators adopt the current value instead of throwing.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int version;

        #endregion

        #region Constructors

        /// <summary>
        /// The owning group. Attached elements take their content from it, and every change is
        /// reported to it.
        /// </summary>
        internal PdfContentElementCollection(PdfContentGroup parent)
        {
            this.parent = parent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of elements contained in the collection.
        /// </summary>
        public int Count => count;

        /// <summary>
        /// Gets the first element in the collection.
        /// </summary>
        /// <returns>The first element in the collection, if the collection is not empty; otherwise, <c>null</c>.</returns>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public PdfContentElement First => head;

        /// <summary>
        /// Gets the last element in the collection.
        /// </summary>
        /// <returns>The last element in the collection, if the collection is not empty; otherwise, <c>null</c>.</returns>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public PdfContentElement Last => head?.previousOrLast;

        /// <summary>
        /// The lookup walks from the head, so it costs O(index). While count matches the links, the
        /// range check means the final return is never reached.
        /// </summary>
        internal PdfContentElement this[int index]
        {
            get
            {
                if (index < 0 || index >= this.Count)
                    throw new ArgumentOutOfRangeException(nameof(index));

                var i = 0;

                foreach (var element in this)
                {
                    if (i == index)
                        return element;

                    i++;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the last <see cref="PdfPathContent"/> element in the collection.
        /// </summary>
        /// <returns>The last <see cref="PdfPathContent"/> element in the collection, if any; otherwise, <c>null</c>.</returns>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfPathContent LastPath
        {
            get
            {
                var element = Last;
                if (element == null || element.ElementType != PdfContentElementType.Path)
                    return null;

                return (PdfPathContent)element;
            }
        }

        /// <summary>
        /// Gets the last <see cref="PdfTextContent"/> element in the collection that is not a marked-content element.
        /// </summary>
        /// <returns>The last <see cref="PdfTextContent"/> element in the collection that is not a marked-content element, if any; otherwise, <c>null</c>.</returns>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfTextContent LastText
        {
            get
            {
                // Trailing marks are skipped. Any other non-text element found before a text
                // element ends the search with null.
                for (var element = Last; !(element is null); element = element.Previous)
                    switch (element.ElementType)
                    {
                        case PdfContentElementType.Mark:
                            break;
                        case PdfContentElementType.Text:
                            return (PdfTextContent)element;
                        default:
                            return null;
                    }

                return null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// An enumerator whose MoveNext runs while the version is still zero adopts it rather than
        /// throwing. The next change makes the version non-zero again, and then a stale enumerator
        /// throws as usual.
        /// </summary>
        internal void ResetVersion()
        {
            version = 0;
        }

        /// <summary>
        /// Disposing the returned value puts back the version captured here. Enumerators taken
        /// before the scope therefore survive changes made inside it.
        /// </summary>
        internal VersionResetter ResetVersionAfter()
        {
            return new VersionResetter(this);
        }

        /// <summary>
        /// Adds the specified element at the end of the collection.
        /// </summary>
        /// <param name="element">An element to add to the collection.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="element"/> is <c>null</c>.</exception>
        /// <exception cref="System.InvalidOperationException">The <paramref name="element"/> belongs to a collection.</exception>
        public void AddLast(PdfContentElement element)
        {
            this.Validate(element);

            // In a circular list, inserting before the head places the element after the last one.
            // The head stays the first element.
            if (this.head == null)
                this.InternalInsertToEmpty(element);
            else
                this.InternalInsertBefore(this.head, element);
        }

        /// <summary>
        /// Adds the specified element after the specified contained element in the collection.
        /// </summary>
        /// <param name="containedElement">The contained element to add <paramref name="element" /> after.</param>
        /// <param name="element">The element to add to the collection.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="containedElement"/> is <c>null</c> or
        /// the <paramref name="element"/> is <c>null</c>.</exception>
        /// <exception cref="System.InvalidOperationException">The <paramref name="containedElement"/> does not belong to the collection
        /// or the <paramref name="element"/> belongs to a collection.</exception>
        public void AddAfter(PdfContentElement containedElement, PdfContentElement element)
        {
            this.ValidateContained(containedElement);
            this.Validate(element);

            // If containedElement is the last element, its nextOrFirst is the head, so the new
            // element becomes the last and the head is unchanged.
            this.InternalInsertBefore(containedElement.nextOrFirst, element);
        }

        /// <summary>
        /// Adds the specified element at the beginning of the collection.
        /// </summary>
        /// <param name="element">An element to add to the collection.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="element"/> is <c>null</c>.</exception>
        /// <exception cref="System.InvalidOperationException">The <paramref name="element"/> belongs to a collection.</exception>
        public void AddFirst(PdfContentElement element)
        {
            this.Validate(element);

            if (this.head == null)
                this.InternalInsertToEmpty(element);
            else
            {
                // Inserting before the head puts the element at the end of the ring. Moving the
                // head onto it makes it the first element.
                this.InternalInsertBefore(this.head, element);
                this.head = element;
            }
        }

        /// <summary>
        /// Adds the specified element before the specified contained element in the collection.
        /// </summary>
        /// <param name="containedElement">The contained element to add <paramref name="element" /> before.</param>
        /// <param name="element">The element to add to the collection.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="containedElement"/> is <c>null</c> or
        /// the <paramref name="element"/> is <c>null</c>.</exception>
        /// <exception cref="System.InvalidOperationException">The <paramref name="containedElement"/> does not belong to the collection
        /// or the <paramref name="element"/> belongs to a collection.</exception>
        public void AddBefore(PdfContentElement containedElement, PdfContentElement element)
        {
            this.ValidateContained(containedElement);
            this.Validate(element);

            this.InternalInsertBefore(containedElement, element);

            // Inserting before the head lands at the end of the ring, so the head must move to
            // keep the new element in front.
            if (containedElement == this.head)
                this.head = element;
        }

        /// <summary>
        /// Adds a new <see cref="PdfContentMark"/> of <see cref="PdfContentMarkType.Start"/> to the content stream with the specified <paramref name="tag"/> at the end of the collection.
        /// </summary>
        /// <param name="tag">The tag <see cref="PdfContentMarkTag"/>. The <paramref name="tag"/> name must be non-null.
        /// If its associated property list is a <see cref="DictionaryPropertyList"/> type value and there already exists an indirect reference to that dictionary, then that indirect reference is used.
        /// Otherwise, an indirect reference to the property list will be added and used if needed.</param>
        /// <returns>The created <see cref="PdfContentMark"/> of <see cref="PdfContentMarkType.Start"/>.
        /// The <paramref name="tag"/> element can then be used to create a pairing with another <see cref="PdfContentMark"/> of <see cref="PdfContentMarkType.End"/> by calling its <see cref="PdfContentMark.AddEnd"/> method.</returns>
        public PdfContentMark AddMarkStart(PdfContentMarkTag tag, PdfContentElement nextElement = null)
        {
            // When nextElement is given, it must belong to this collection and the new element
            // goes right before it. Otherwise the new element is appended at the end.
            if (nextElement != null && (object) nextElement.collection != (object) this)
                throw new ArgumentException(Messages.ExternalElement(nameof(PdfContentElement), nameof(PdfContentElementCollection)), nameof(nextElement));

            // The mark is constructed with this collection, so AddNew links it without the attach
            // and document checks applied to caller-supplied elements.
            var element = new PdfContentMark(this, PdfContentMarkType.Start) { tag = tag };
            AddNew(element, nextElement);
            return element;
        }

        /// <summary>
        /// Adds a new <see cref="PdfContentMark"/> of <see cref="PdfContentMarkType.Point"/> with the specified <paramref name="tag"/> to the content stream at the end of the collection.
        /// </summary>
        /// <param name="tag">The tag <see cref="PdfContentMarkTag"/>. The <paramref name="tag"/> name must be non-null.
        /// If its associated property list is a <see cref="DictionaryPropertyList"/> type value and there already exists an indirect reference to that dictionary, then that indirect reference is used.
        /// Otherwise, an indirect reference to the property list will be added and used if needed.</param>
        /// <returns>The created <see cref="PdfContentMark"/> of <see cref="PdfContentMarkType.Point"/>.
        /// The <paramref name="tag"/> element is completed within this method because the <paramref name="tag"/> is the same for both <see cref="PdfContentMarkType.Start"/> and <see cref="PdfContentMarkType.End"/>.</returns>
        public PdfContentMark AddMarkPoint(PdfContentMarkTag tag, PdfContentElement nextElement = null)
        {
            if (nextElement != null && (object) nextElement.collection != (object) this)
                throw new ArgumentException(Messages.ExternalElement(nameof(PdfContentElement), nameof(PdfContentElementCollection)), nameof(nextElement));

            var element = new PdfContentMark(this, PdfContentMarkType.Point) { tag = tag };
            AddNew(element, nextElement);
            return element;
        }

        /// <summary>
        /// Adds a new <see cref="PdfContentMark"/> of <see cref="PdfContentMarkType.End"/> to the content stream at the end of the collection.
        /// </summary>
        /// <returns>The created <see cref="PdfContentMark"/> of <see cref="PdfContentMarkType.End"/>.
        /// The newly created <see cref="PdfContentMark"/> of <see cref="PdfContentMarkType.End"/> element can't be explicitly paired with any <see cref="PdfContentMark"/> of <see cref="PdfContentMarkType.Start"/>.</returns>
        public PdfContentMark AddMarkEnd(PdfContentElement nextElement = null)
        {
            if (nextElement != null && (object) nextElement.collection != (object) this)
                throw new ArgumentException(Messages.ExternalElement(nameof(PdfContentElement), nameof(PdfContentElementCollection)), nameof(nextElement));

            var element = new PdfContentMark(this, PdfContentMarkType.End);
            AddNew(element, nextElement);
            return element;
        }

        /// <summary>
        /// Adds a new <see cref="PdfContentGroup"/> element to the collection at the end of the collection.
        /// </summary>
        /// <returns>The created <see cref="PdfContentGroup"/>.</returns>
        public PdfContentGroup AddGroup(PdfContentElement nextElement = null)
        {
            if (nextElement != null && (object) nextElement.collection != (object) this)
                throw new ArgumentException(Messages.ExternalElement(nameof(PdfContentElement), nameof(PdfContentElementCollection)), nameof(nextElement));

            var element = new PdfContentGroup(this, PdfContentFormatData.Initial);
            AddNew(element, nextElement);
            return element;
        }

        /// <summary>
        /// Adds a new text element, having the specified text and current graphics state format properties, to the content stream at the end of the collection.
        /// </summary>
        /// <param name="encodedText">The text to paint.</param>
        /// <param name="font">The font to use when drawing the text.</param>
        /// <param name="size">A number representing the font size expressed in text space units.</param>
        /// <returns>The created <see cref="PdfTextContent"/>.</returns>
        /// <exception cref="System.ArgumentNullException">The <paramref name="font"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">The <paramref name="encodedText"/> is empty.</exception>
        public PdfTextContent AddText(PdfEncodedContentString encodedText, PdfBasicFont font, double size, PdfContentElement nextElement = null)
        {
            if (nextElement != null && (object) nextElement.collection != (object) this)
                throw new ArgumentException(Messages.ExternalElement(nameof(PdfContentElement), nameof(PdfContentElementCollection)), nameof(nextElement));

            // The text is checked before the font. An empty text combined with a null font
            // therefore throws ArgumentException, not ArgumentNullException.
            if (encodedText.IsEmpty)
                throw new ArgumentException(Exceptions.ValueIsEmpty, nameof(encodedText));

            if (font == null)
                throw new ArgumentNullException(nameof(font));


            // The font is passed through CloneIfNeeded with this document, and the result is what
            // gets stored. The caller's instance is not necessarily the one the element
            // references.
            font = (PdfBasicFont)font.CloneIfNeeded(this.parent.content.document);

            // Initial is cloned rather than edited in place.
            var textData = PdfTextFormatData.Initial.Clone();
            textData.Font = font;
            textData.Size = PdfNumber.Verify(size);


            var formatData = PdfContentFormatData.Initial.Clone();
            formatData.Text = textData;


            // The format is resolved through the document's format cache, so equal formats can end
            // up as one stored instance.
            var element = new PdfTextContent(this, this.parent.content.document.formatCache.GetOrAdd(formatData), encodedText);
            AddNew(element, nextElement);

            return element;
        }

        /// <summary>
        /// Adds a new path element, having the specified current graphics state format properties, to the content stream at the end of the collection.
        /// </summary>
        /// <returns>The created <see cref="PdfPathContent"/>.</returns>
        public PdfPathContent AddPath(PdfContentElement nextElement = null)
        {
            if (nextElement != null && (object) nextElement.collection != (object) this)
                throw new ArgumentException(Messages.ExternalElement(nameof(PdfContentElement), nameof(PdfContentElementCollection)), nameof(nextElement));

            var element = new PdfPathContent(this, PdfContentFormatData.Initial, new List<PdfSubpath>());
            AddNew(element, nextElement);
            return element;
        }

        /// <summary>
        /// Adds a new <see cref="PdfImageContent"/>, having the specified image and current graphics state format properties, to the content stream at the end of the collection.
        /// </summary>
        /// <param name="image">The image to paint.</param>
        /// <returns>The created <see cref="PdfImageContent"/>.</returns>
        /// <exception cref="System.ArgumentNullException">The <paramref name="image"/> is <c>null</c>.</exception>
        public PdfImageContent AddImage(PdfImage image, PdfContentElement nextElement = null)
        {
            if (nextElement != null && (object) nextElement.collection != (object) this)
                throw new ArgumentException(Messages.ExternalElement(nameof(PdfContentElement), nameof(PdfContentElementCollection)), nameof(nextElement));

            if (image == null)
                throw new ArgumentNullException(nameof(image));


            image = (PdfImage)image.CloneIfNeeded(this.parent.content.document);


            var element = new PdfImageContent(this, PdfContentFormatData.Initial, image);
            AddNew(element, nextElement);

            return element;
        }

        /// <summary>
        /// Adds a new <see cref="PdfFormContent"/>, having the specified form and current graphics state format properties, to the content stream at the end of the collection.
        /// </summary>
        /// <param name="form">The form to paint.</param>
        /// <returns>The created <see cref="PdfFormContent"/>.</returns>
        /// <exception cref="System.ArgumentNullException">The <paramref name="form"/> is <c>null</c>.</exception>
        public PdfFormContent AddForm(PdfForm form, PdfContentElement nextElement = null)
        {
            if (nextElement != null && (object) nextElement.collection != (object) this)
                throw new ArgumentException(Messages.ExternalElement(nameof(PdfContentElement), nameof(PdfContentElementCollection)), nameof(nextElement));

            if (form == null)
                throw new ArgumentNullException(nameof(form));


            form = (PdfForm)form.CloneIfNeeded(this.parent.content.document);


            var element = new PdfFormContent(this, PdfContentFormatData.Initial, form);
            AddNew(element, nextElement);

            return element;
        }

        /// <summary>
        /// Adds a new <see cref="PdfShadingContent"/>, having the specified shading and current graphics state format properties, to the content stream at the end of the collection.
        /// </summary>
        /// <param name="shading">The shading to paint.</param>
        /// <returns>The created <see cref="PdfShadingContent"/>.</returns>
        /// <exception cref="System.ArgumentNullException">The <paramref name="shading"/> is <c>null</c>.</exception>
        public PdfShadingContent AddShading(PdfShading shading, PdfContentElement nextElement = null)
        {
            if (nextElement != null && (object) nextElement.collection != (object) this)
                throw new ArgumentException(Messages.ExternalElement(nameof(PdfContentElement), nameof(PdfContentElementCollection)), nameof(nextElement));

            if (shading == null)
                throw new ArgumentNullException(nameof(shading));


            shading = shading.CloneIfNeeded(this.parent.content.document);


            var element = new PdfShadingContent(this, PdfContentFormatData.Initial, shading);
            AddNew(element, nextElement);

            return element;
        }

        /// <summary>
        /// Adds a new clone of the specified element to the content stream always at the end of the collection.
        /// </summary>
        /// <param name="element">The element to add. This method will add <b>new clones</b> of the specified element to the collection.</param>
        /// <returns>Returns the created clone of the specified element.</returns>
        /// <exception cref="System.ArgumentNullException">The <paramref name="element"/> is <c>null</c>.</exception>
        public PdfContentElement AddClone(PdfContentElement element, PdfContentElement nextElement = null)
        {
            if (nextElement != null && (object) nextElement.collection != (object) this)
                throw new ArgumentException(Messages.ExternalElement(nameof(PdfContentElement), nameof(PdfContentElementCollection)), nameof(nextElement));

            if (element == null)
                throw new ArgumentNullException(nameof(element));


            var thisDocument = this.parent.content.document;
            var otherDocument = element.content.document;

            // A clone context is created only when the source element belongs to another document.
            // Within the same document, null is passed.
            var context = thisDocument != otherDocument ? thisDocument.BeginClone(otherDocument) : (PdfCloneContext) null;

            var clone = element.Clone(this, context);

            AddNew(clone, nextElement);

            return clone;
        }

        /// <summary>
        /// Adds a new clone of the specified element to the content stream always at the end of the collection.
        /// </summary>
        /// <param name="element">The element to add. This method will add <b>new clones</b> of the specified element to the collection.</param>
        /// <returns>Returns the created clone of the specified element.</returns>
        /// <exception cref="System.ArgumentNullException">The <paramref name="element"/> is <c>null</c>.</exception>
        public TPdfContentElement AddClone<TPdfContentElement>(TPdfContentElement element, PdfContentElement nextElement = null)
        where TPdfContentElement : PdfContentElement => (TPdfContentElement) AddClone((PdfContentElement) element, nextElement);

        /// <summary>
        /// Always appends. The clone is created with this collection as its owner, which AddNew
        /// requires.
        /// </summary>
        internal void AddNewClone(PdfContentElement element, PdfCloneContext context)
        {
            this.AddNew(element.Clone(this, context));
        }

        void ICollection<PdfContentElement>.Add(PdfContentElement item) => this.AddLast(item);

        /// <summary>
        /// Removes the specified element from the collection.
        /// If <paramref name="element" /> is <c>null</c> or does not belong to the collection, the method has no effect.
        /// </summary>
        /// <param name="element">The element to remove from the collection.</param>
        /// <returns><c>true</c> if <paramref name="element" /> is found in collection; otherwise, <c>false</c>.</returns>
        public bool Remove(PdfContentElement element)
        {
            // Ownership is tested by reference. A null element, one from another collection, or
            // one already removed returns false and changes nothing.
            if (element == null || (object) element.collection != (object) this)
                return false;

            InternalRemove(element);
            return true;
        }

        /// <summary>
        /// Removes the last element from the collection.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The collection is empty.</exception>
        public void RemoveLast()
        {
            if (this.head == null)
                throw new InvalidOperationException(Messages.CollectionIsEmpty(nameof(PdfContentElementCollection)));

            // head.previousOrLast is the last element.
            this.InternalRemove(this.head.previousOrLast);
        }

        /// <summary>
        /// Removes the first element from the collection.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The collection is empty.</exception>
        public void RemoveFirst()
        {
            if (this.head == null)
                throw new InvalidOperationException(Messages.CollectionIsEmpty(nameof(PdfContentElementCollection)));

            this.InternalRemove(this.head);
        }

        /// <summary>
        /// containedElement must belong to this collection. element must be non-null, detached, and
        /// from the same document. The count does not change.
        /// </summary>
        internal void Replace(PdfContentElement containedElement, PdfContentElement element)
        {
            this.ValidateContained(containedElement);
            this.Validate(element);

            InternalReplace(containedElement, element);
        }

        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        public void Clear()
        {
            // An empty collection skips OnChanged, so clearing it neither bumps the version nor
            // notifies the parent.
            if (this.count > 0)
            {
                PdfContentElement next, current = this.head;
                do
                {
                    // Next is read before Invalidate so the walk can continue. The loop relies on
                    // Next returning null past the last element.
                    next = current.Next;
                    current.Invalidate();
                    current = next;
                } while (current != null);

                this.head = null;
                this.count = 0;

                OnChanged();
            }
        }

        /// <summary>
        /// Determines whether the specified element is found in the collection.
        /// </summary>
        /// <param name="element">The element to locate in the collection.</param>
        /// <returns><c>true</c> if <paramref name="element"/> is found in collection; otherwise, <c>false</c>.</returns>
        public bool Contains(PdfContentElement element)
        {
            // Null yields false. Otherwise the answer comes from the element's own collection
            // reference, which is an O(1) check.
            return element?.collection == this;
        }

        /// <summary>
        /// Copies the elements of the collection to an array of <see cref="PdfContentElement"/>, starting at the specified array index.
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from collection.
        /// The array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="array"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="arrayIndex"/> is less than zero.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="array"/> is multidimensional or <paramref name="arrayIndex"/> equals or exceeds the length of <paramref name="array"/>
        /// or the number of elements in the source <see cref="PdfContentElementCollection"/> is greater than the available space from <paramref name="arrayIndex"/> to the
        /// end of the destination <paramref name="array"/>.</exception>
        public void CopyTo(PdfContentElement[] array, int arrayIndex)
        {
            PdfCollection.VerifyCopyToArray(array, arrayIndex, this.Count);

            var item = this.head;

            if (item != null)
                do
                {
                    array[arrayIndex++] = item;
                    // The ring is walked exactly once, stopping on the return to head.
                    item = item.nextOrFirst;
                } while (!ReferenceEquals(item, this.head));
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An <see cref="Enumerator"/> for the collection.</returns>
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Returns an enumerable collection that iterates through the whole collection and any sub-collections belonging to any <see cref="PdfContentGroup"/> element.
        /// The flattening will only be applied to any <see cref="PdfFormContent"/> element whose form has its <see cref="PdfFormContent.IsTransparencyGroup"/> property set to <c>false</c>.
        /// </summary>
        /// <returns>An <see cref="AllEnumerable"/> for the collection.</returns>
        public AllEnumerable All() => new AllEnumerable(this, default, AllEnumerable.FlattenForms);

        /// <summary>
        /// Returns an enumerable collection that iterates through the whole collection and any sub-collections belonging to any <see cref="PdfContentGroup"/> or <see cref="PdfFormContent"/> element.
        /// </summary>
        /// <param name="flattenForms">If set to <c>true</c> the flattening will also be applied to any <see cref="PdfFormContent"/> element whose form has its <see cref="PdfFormContent.IsTransparencyGroup"/> property set to <c>true</c>.
        /// Otherwise, the flattening will only be applied to any <see cref="PdfFormContent"/> element whose form has its <see cref="PdfFormContent.IsTransparencyGroup"/> property set to <c>false</c>.</param>
        /// <returns>An <see cref="AllEnumerable"/> for the collection.</returns>
        public AllEnumerable All(bool flattenForms) => new AllEnumerable(this, default, flattenForms);

        /// <summary>
        /// Returns an enumerable collection that iterates through the whole collection and any sub-collections belonging to any <see cref="PdfContentGroup"/> element.
        /// The flattening will only be applied to any <see cref="PdfFormContent"/> element whose form has its <see cref="PdfFormContent.IsTransparencyGroup"/> property set to <c>false</c>.
        /// </summary>
        /// <param name="transform">The transformation matrix to apply to all elements in the collection.</param>
        /// <returns>An <see cref="AllEnumerable"/> for the collection.</returns>
        public AllEnumerable All(PdfMatrix transform) => new AllEnumerable(this, transform, AllEnumerable.FlattenForms);

        /// <summary>
        /// Returns an enumerable collection that iterates through the whole collection and any sub-collections belonging to any <see cref="PdfContentGroup"/> or <see cref="PdfFormContent"/> element.
        /// </summary>
        /// <param name="transform">The transformation matrix to apply to all elements in the collection.</param>
        /// <param name="flattenForms">If set to <c>true</c> the flattening will also be applied to any <see cref="PdfFormContent"/> element whose form has its <see cref="PdfFormContent.IsTransparencyGroup"/> property set to <c>true</c>.
        /// Otherwise, the flattening will only be applied to any <see cref="PdfFormContent"/> element whose form has its <see cref="PdfFormContent.IsTransparencyGroup"/> property set to <c>false</c>.</param>
        /// <returns>An <see cref="AllEnumerable"/> for the collection.</returns>
        public AllEnumerable All(PdfMatrix transform, bool flattenForms) => new AllEnumerable(this, transform, flattenForms);

        /// <summary>
        /// Encapsulates all the <paramref name="first"/> and the <paramref name="last"/> consecutive elements in the collection,
        /// including the elements themselves, into a new <see cref="PdfContentGroup"/> element.
        /// </summary>
        /// <param name="first">The first element in the collection to encapsulate into the new group.</param>
        /// <param name="last">The last element in the collection to encapsulate into the new group.</param>
        /// <returns>The created <see cref="PdfContentGroup"/>.</returns>
        /// <exception cref="System.InvalidOperationException">The <paramref name="first"/> or the <paramref name="last"/> does not belong to the collection.</exception>
        /// <exception cref="System.ArgumentNullException">The <paramref name="first"/> is <c>null</c> or the <paramref name="last"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">The specified <paramref name="first"/> and <paramref name="last"/> elements are not contained in the collection in that order.</exception>
        public PdfContentGroup Group(PdfContentElement first, PdfContentElement last)
        {
            // The new group takes the place of first, and the range first..last (inclusive) is
            // moved into it in order.
            ValidateContained(first);
            ValidateContained(last);

            for (var element = first; !ReferenceEquals(element, last); element = element.Next)
                if (element == null)
                    throw new ArgumentException("The first and last elements are not contained in the collection in that order.", nameof(last));

            // The group is inserted right before first, so it sits where the range began.
            var group = AddGroup(first);

            // The successor is read before Remove, because removal unlinks and invalidates the
            // element.
            var second = first.Next;
            var current = first;

            // Each element must be removed before it is added to the group, since adding rejects
            // an element that is still attached.
            Remove(first);
            group.Elements.AddFirst(first);

            while (second != null && !ReferenceEquals(current, last))
            {
                var previous = current;
                current = second;
                second = current.Next;

                Remove(current);

                // Adding each element after the previously moved one keeps the original order
                // inside the group.
                group.Elements.AddAfter(previous, current);

                // The range is inclusive: last is moved before the loop stops.
                if (ReferenceEquals(current, last)) break;
            }

            return group;
        }

        /// <summary>
        /// These internal adders take ready-made format data and skip the argument checks done by
        /// the public overloads.
        /// </summary>
        internal PdfTextContent AddText(PdfEncodedContentString value, PdfContentFormatData formatData)
        {
            var element = new PdfTextContent(this, formatData, value);
            AddNew(element);
            return element;
        }

        internal PdfTextContent AddTextAfter(PdfContentElement containedElement, PdfEncodedContentString value, PdfContentFormatData formatData)
        {
            this.ValidateContained(containedElement);

            var element = new PdfTextContent(this, formatData, value);
            this.AddNewBefore(containedElement.nextOrFirst, element);

            return element;
        }

        internal PdfPathContent AddPath(List<PdfSubpath> subpaths, PdfRenderingModes renderingModes)
        {
            var element = new PdfPathContent(this, PdfContentFormatData.Initial, subpaths)
            {
                renderingModes = renderingModes
            };

            AddNew(element);

            return element;
        }

        internal PdfPathContent AddPath(List<PdfSubpath> subpaths, PdfContentFormatData formatData, PdfRenderingModes renderingModes, PdfFillRule fillRule, PdfFillRule clipRule)
        {
            var element = new PdfPathContent(this, formatData, subpaths)
            {
                renderingModes = renderingModes,
                fillRule = fillRule,
                clipRule = clipRule,
            };

            AddNew(element);

            return element;
        }

        internal PdfImageContent AddImage(PdfImage image, PdfContentFormatData formatData, bool isInline = false)
        {
            var element = new PdfImageContent(this, formatData, image)
            {
                isInline = isInline
            };

            AddNew(element);

            return element;
        }

        internal PdfFormContent AddForm(PdfExternalObject externalObject, PdfContentFormatData formatData)
        {
            var element = new PdfFormContent(this, formatData, externalObject);
            AddNew(element);
            return element;
        }

        internal PdfShadingContent AddShading(PdfShading shading, PdfContentFormatData formatData)
        {
            var element = new PdfShadingContent(this, formatData, shading);
            AddNew(element);
            return element;
        }

        internal PdfContentGroup AddGroup()
        {
            var element = new PdfContentGroup(this, PdfContentFormatData.Initial);
            AddNew(element);
            return element;
        }

        internal PdfContentGroup AddGroup(PdfContentFormatData formatData)
        {
            var element = new PdfContentGroup(this, formatData);
            AddNew(element);
            return element;
        }

        internal PdfContentGroup AddGroupAfter(PdfContentElement containedElement)
        {
            this.ValidateContained(containedElement);

            var element = new PdfContentGroup(this, PdfContentFormatData.Initial);
            this.AddNewBefore(containedElement.nextOrFirst, element);

            return element;
        }

        internal PdfContentMark AddMark(PdfContentMarkType markType)
        {
            var element = new PdfContentMark(this, markType);
            AddNew(element);
            return element;
        }

        internal PdfContentMark AddMarkAfter(PdfContentElement containedElement, PdfContentMarkType markType)
        {
            var element = new PdfContentMark(this, markType);
            this.AddNewBefore(containedElement.nextOrFirst, element);

            return element;
        }

        /// <summary>
        /// Appends an element that was constructed with this collection. Unlike
        /// InternalInsertBefore, it sets neither the owner nor the content, so it must only receive
        /// such elements.
        /// </summary>
        private void AddNew(PdfContentElement element)
        {
            if (this.head == null)
            {
                element.nextOrFirst = element;
                element.previousOrLast = element;
                this.head = element;
            }
            else
            {
                // Linking between the old last element and the head appends the element without
                // moving the head.
                element.nextOrFirst = this.head;
                element.previousOrLast = this.head.previousOrLast;

                this.head.previousOrLast.nextOrFirst = element;
                this.head.previousOrLast = element;
            }

            this.count++;

            OnChanged();
        }

        /// <summary>
        /// This never touches head. A caller inserting before the head must move head itself.
        /// </summary>
        private void AddNewBefore(PdfContentElement containedElement, PdfContentElement element)
        {
            element.nextOrFirst = containedElement;
            element.previousOrLast = containedElement.previousOrLast;

            containedElement.previousOrLast.nextOrFirst = element;
            containedElement.previousOrLast = element;

            this.count++;

            OnChanged();
        }

        private void AddNew(PdfContentElement element, PdfContentElement nextElement)
        {
            if (nextElement == null)
            {
                AddNew(element);
            }
            else
            {
                // Inserting before the head would otherwise land at the end of the ring, so head
                // is moved onto the new element. AddNewBefore does not read head, so doing this
                // first is fine.
                if (ReferenceEquals(nextElement, this.head))
                    this.head = element;

                AddNewBefore(nextElement, element);
            }
        }

        /// <summary>
        /// Rejects null, an element already attached to any collection, and an element from another
        /// document.
        /// </summary>
        private void Validate(PdfContentElement element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            if (element.IsAttached)
                throw new InvalidOperationException(Messages.ElementIsAttached(nameof(PdfContentElement), nameof(PdfContentElementCollection)));

            if (element.content.document != this.parent.content.document)
                throw new InvalidOperationException(Messages.ExternalElementDocument(nameof(PdfContentElement), nameof(PdfDocument), nameof(PdfContentElementCollection)));
        }

        private void ValidateContained(PdfContentElement containedElement)
        {
            if (containedElement == null)
                throw new ArgumentNullException(nameof(containedElement));

            // The object casts force a reference comparison.
            if ((object) containedElement.collection != (object) this)
                throw new InvalidOperationException(Messages.ExternalElement(nameof(PdfContentElement), nameof(PdfContentElementCollection)));
        }

        /// <summary>
        /// A lone element links to itself in both directions, and head points at it.
        /// </summary>
        private void InternalInsertToEmpty(PdfContentElement element)
        {
            element.SetContent(this.parent.content);
            element.collection = this;

            element.nextOrFirst = element;
            element.previousOrLast = element;
            this.head = element;

            this.count++;

            OnChanged();
        }

        /// <summary>
        /// Attaches a caller-supplied element. Content and owner are set first, then the element is
        /// linked between containedElement's predecessor and containedElement.
        /// </summary>
        private void InternalInsertBefore(PdfContentElement containedElement, PdfContentElement element)
        {
            element.SetContent(this.parent.content);
            element.collection = this;

            element.nextOrFirst = containedElement;
            element.previousOrLast = containedElement.previousOrLast;

            containedElement.previousOrLast.nextOrFirst = element;
            containedElement.previousOrLast = element;

            this.count++;

            OnChanged();
        }

        private void InternalRemove(PdfContentElement element)
        {
            // An element linked to itself is the only one, so removing it empties the list.
            if (ReferenceEquals(element.nextOrFirst, element))
            {
                this.head = null;
            }
            else
            {
                element.nextOrFirst.previousOrLast = element.previousOrLast;
                element.previousOrLast.nextOrFirst = element.nextOrFirst;

                // Removing the head makes its successor the first element.
                if (ReferenceEquals(this.head, element))
                    this.head = element.nextOrFirst;
            }

            // The element is invalidated only after its neighbours are relinked, because the
            // relinking reads its links.
            element.Invalidate();

            this.count--;

            OnChanged();
        }

        /// <summary>
        /// The new element takes over containedElement's links, and the old one is invalidated
        /// afterwards.
        /// </summary>
        private void InternalReplace(PdfContentElement containedElement, PdfContentElement element)
        {
            element.SetContent(this.parent.content);
            element.collection = this;

            if (ReferenceEquals(containedElement.nextOrFirst, containedElement))
            {
                element.nextOrFirst = element;
                element.previousOrLast = element;

                this.head = element;
            }
            else
            {
                element.nextOrFirst = containedElement.nextOrFirst;
                element.previousOrLast = containedElement.previousOrLast;

                element.nextOrFirst.previousOrLast = element;
                element.previousOrLast.nextOrFirst = element;

                if (ReferenceEquals(this.head, containedElement))
                    this.head = element;
            }

            containedElement.Invalidate();

            OnChanged();
        }

        /// <summary>
        /// Every structural change bumps the version, which makes live enumerators throw. It also
        /// notifies the owning group.
        /// </summary>
        private void OnChanged()
        {
            this.parent.OnChanged();
            version++;
        }

        /// <summary>
        /// Groups are expanded recursively and are never yielded themselves. Every other element,
        /// forms included, is yielded as a single element, in document order.
        /// </summary>
        internal IEnumerable<PdfContentElement> GetDescendants()
        {
            var item = this.First;
            while (item != null)
            {
                if (item.ElementType != PdfContentElementType.Group)
                    yield return item;
                else
                    foreach (var subItem in ((PdfContentGroup)item).Elements.GetDescendants())
                        yield return subItem;

                item = item.Next;
            }
        }

        /// <summary>
        /// The same expansion as GetDescendants, but from the last element backwards. Inside each
        /// group the walk also runs in reverse.
        /// </summary>
        internal IEnumerable<PdfContentElement> GetReverseDescendants()
        {
            var item = this.Last;
            while (item != null)
            {
                if (item.ElementType != PdfContentElementType.Group)
                    yield return item;
                else
                    foreach (var subItem in ((PdfContentGroup)item).Elements.GetReverseDescendants())
                        yield return subItem;

                item = item.Previous;
            }
        }

        internal IEnumerable<PdfContentElementGroup> GetGraphicsObjects()
        {
            // Splits the list into runs of consecutive elements, each yielded as a start-to-end
            // pair. After a run, current is set to its end and continue is used, so the loop step
            // moves past the whole run.
            for (var current = this.head; current != null; current = current.Next)
            {
                switch (current.ElementType)
                {
                    case PdfContentElementType.Text:
                    {
                        var start = current;
                        current = GetTextObjectEnd((PdfTextContent)current, null, 0);
                        yield return new PdfContentElementGroup(start, current);
                        continue;
                    }
                    case PdfContentElementType.Mark:
                    {
                        var start = current;
                        current = GetMarkOrTextObjectEnd((PdfContentMark)current);
                        yield return new PdfContentElementGroup(start, current);
                        continue;
                    }
                    case PdfContentElementType.Path:
                        // A path with no rendering modes yields nothing and is passed over.
                        if (((PdfPathContent)current).renderingModes == PdfRenderingModes.None)
                            break;

                        {
                            var start = current;
                            current = GetPathObjectEnd((PdfPathContent)current);
                            yield return new PdfContentElementGroup(start, current);
                            continue;
                        }
                    case PdfContentElementType.Group:
                        // An empty group yields nothing. A non-empty group is a run on its own and
                        // is not expanded.
                        if (((PdfContentGroup)current).Elements.Count > 0)
                            yield return new PdfContentElementGroup(current, current);

                        break;
                    default:
                        // Every other element type forms a run of one.
                        yield return new PdfContentElementGroup(current, current);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the last element of the text run that starts at textStart. The run continues
        /// over text elements with the same knockout and transform. Marks are tracked by markDepth,
        /// and topMark is the start mark of the outermost open section.
        /// </summary>
        private static PdfContentElement GetTextObjectEnd(PdfTextContent textStart, PdfContentMark topMark, int markDepth)
        {
            // A markDepth above zero on entry means the caller began the run at topMark, a start
            // mark that is still open (weak). When the run breaks inside that section, the end is
            // topMark itself. When it breaks inside a section opened during this scan, the run
            // ends just before that section's start mark, so a marked section is never cut in two.
            var isWeakMark = markDepth > 0;
            var knockout = textStart.formatData.Text.Knockout;
            var isClipped = PdfFormatHelper.GetTextIsClipped(textStart);
            var transform = textStart.transform;

            for (var nextElement = textStart.Next; nextElement != null; nextElement = nextElement.Next)
            {
                switch (nextElement.ElementType)
                {
                    case PdfContentElementType.Text:
                        var nextText = (PdfTextContent)nextElement;

                        // Example: text A, text B, start mark M, then text C with another
                        // transform. At C the depth is 1 and the mark is not weak, so the end is
                        // M.Previous, which gives the run A..B.
                        if (knockout != nextText.formatData.Text.Knockout)
                        {
                            if (markDepth <= 0)
                                return nextElement.Previous;

                            return isWeakMark ? topMark : topMark.Previous;
                        }

                        // Once any text in the run is clipped, a later unclipped text ends it. A
                        // clipped text may still follow an unclipped one.
                        if (!PdfFormatHelper.GetTextIsClipped(nextText))
                        {
                            if (isClipped)
                            {
                                if (markDepth <= 0)
                                    return nextElement.Previous;

                                return isWeakMark ? topMark : topMark.Previous;
                            }
                        }
                        else
                            isClipped = true;
                        
                        if (!transform.Equals(ref nextText.transform))
                        {
                            if (markDepth <= 0)
                                return nextElement.Previous;

                            return isWeakMark ? topMark : topMark.Previous;
                        }

                        break;
                    case PdfContentElementType.Mark:
                        var nextMark = (PdfContentMark)nextElement;
                        switch (nextMark.MarkType)
                        {
                            case PdfContentMarkType.Start:
                            {
                                if (markDepth == 0)
                                {
                                    topMark = nextMark;
                                    isWeakMark = false;
                                }

                                markDepth++;
                                break;
                            }
                            case PdfContentMarkType.End:
                            {
                                markDepth--;

                                // An end mark that closes the outermost section clears topMark. An
                                // end mark with no matching start inside the run ends the run just
                                // before that end mark.
                                if (markDepth == 0)
                                    topMark = null;
                                else if (markDepth < 0)
                                    return nextElement.Previous;

                                break;
                            }
                        }
                        break;
                    // Any element that is neither text nor a mark ends the run.
                    default:
                        if (markDepth <= 0)
                            return nextElement.Previous;

                        return isWeakMark ? topMark : topMark.Previous;
                }
            }

            // Reaching the end of the list with no open section makes the last element the end of
            // the run.
            if (markDepth <= 0)
                return textStart.collection.Last;

            return isWeakMark ? topMark : topMark.Previous;
        }

        /// <summary>
        /// A point or end mark is a run on its own. A start mark begins a longer run only if text
        /// follows after any nested marks. If the section closes first, or another element type
        /// comes first, the mark is its own run.
        /// </summary>
        private static PdfContentElement GetMarkOrTextObjectEnd(PdfContentMark mark)
        {
            if (mark.MarkType != PdfContentMarkType.Start)
                return mark;

            var topMark = mark;
            var markDepth = 1;

            for (var nextElement = mark.Next; nextElement != null; nextElement = nextElement.Next)
            {
                switch (nextElement.ElementType)
                {
                    case PdfContentElementType.Mark:
                    {
                        var nextMark = (PdfContentMark)nextElement;

                        switch (nextMark.MarkType)
                        {
                            case PdfContentMarkType.Start:
                            {
                                markDepth++;
                                break;
                            }
                            case PdfContentMarkType.End:
                            {
                                markDepth--;

                                if (markDepth < 1)
                                    return mark;

                                break;
                            }
                        }
                        break;
                    }
                    case PdfContentElementType.Text:
                        // The text run continues with the current depth and topMark. A break
                        // inside this still-open section therefore shrinks the run back to the
                        // start mark alone.
                        return GetTextObjectEnd((PdfTextContent)nextElement, topMark, markDepth);
                    default:
                        return mark;
                }
            }

            return mark;
        }

        /// <summary>
        /// Consecutive paths that render equally form one run. Each path's format data is put
        /// through the document's format cache before EqualsRendering compares it with the first
        /// path.
        /// </summary>
        private static PdfContentElement GetPathObjectEnd(PdfPathContent pathStart)
        {
            var formatCache = pathStart.content.document.formatCache;

            PdfFormatHelper.CacheFormatData(pathStart, ref pathStart.formatData, formatCache);

            for (var nextElement = pathStart.Next; nextElement != null; nextElement = nextElement.Next)
            {
                if (nextElement.ElementType != PdfContentElementType.Path)
                    return nextElement.Previous;

                var nextPath = (PdfPathContent)nextElement;
                PdfFormatHelper.CacheFormatData(nextPath, ref nextPath.formatData, formatCache);

                if (!pathStart.EqualsRendering(nextPath))
                    return nextElement.Previous;
            }

            return pathStart.collection.Last;
        }

        #region Interface Implementations

        #region ICollection<PdfContentElement>

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        /// <returns>Always <c>false</c> because the collection is not read-only.</returns>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool ICollection<PdfContentElement>.IsReadOnly => false;

        #endregion

        #region ICollection

        /// <summary>
        /// Gets a value indicating whether access to the collection is synchronized (thread safe).
        /// </summary>
        /// <returns>Always <c>false</c> because the access to this type of a collection is not synchronized (not thread safe).</returns>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool ICollection.IsSynchronized => false;

        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary>
        /// <returns>An object that can be used to synchronize access to the collection.</returns>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object ICollection.SyncRoot
        {
            get
            {
                // CompareExchange keeps whichever object is stored first, so concurrent first
                // calls all return the same instance.
                if (this.syncRoot == null)
                    Interlocked.CompareExchange(ref this.syncRoot, new object(), null);

                return this.syncRoot;
            }
        }

        void ICollection.CopyTo(Array array, int arrayIndex)
        {
            PdfCollection.VerifyCopyToObject(array, arrayIndex, this.Count);

            if (array is PdfContentElement[] typedArray)
            {
                CopyTo(typedArray, arrayIndex);
                return;
            }

            // Other object[] arrays, including covariant ones such as string[], pass this test but
            // fail on store with ArrayTypeMismatchException. That exception is reported as
            // ArgumentException.
            if (!(array is object[] objArray))
                throw new ArgumentException(Exceptions.DestinationArrayTypeIsNotCompatible, nameof(array));

            var item = this.head;

            try
            {
                if (item != null)
                    do
                    {
                        objArray[arrayIndex++] = item;
                        item = item.nextOrFirst;
                    } while (!ReferenceEquals(item, this.head));
            }
            catch (ArrayTypeMismatchException)
            {
                throw new ArgumentException(Exceptions.DestinationArrayTypeIsNotCompatible, nameof(array));
            }
        }

        #endregion

        #region IEnumerable<PdfContentElement>

        IEnumerator<PdfContentElement> IEnumerable<PdfContentElement>.GetEnumerator() => GetEnumerator();

        #endregion

        #region IEnumerable

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion

        #endregion

        #endregion
    }
}

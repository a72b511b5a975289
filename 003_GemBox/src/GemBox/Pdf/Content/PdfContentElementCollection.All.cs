/*
 * Walks a content element tree depth first, entering groups and, when form flattening is on, form
 * content, while tracking the accumulated transformation matrix of each nesting level.
 * AllEnumerable only captures the start collection, the base transform and the flattening choice.
 * Each walk builds an AllEnumerator that keeps a linked stack of nodes, one per open level, each
 * wrapping the plain Enumerator of that level's collection. Remove drives the same walk, deleting
 * matched elements through the innermost enumerator and, optionally, deleting groups or forms that
 * those removals left empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Content
{
    internal sealed partial class PdfContentElementCollection
    {
        /// <summary>
        /// Provides an enumerable collection that iterates through the whole collection and any sub-collections belonging to any <see cref="PdfContentGroup"/> or <see cref="PdfFormContent"/> element.
        /// </summary>
        /// <remarks>The enumerator exposes the <see cref="AllEnumerator.Transform"/> property in addition to the <see cref="System.Collections.IEnumerator.Current"/> property.</remarks>
        public readonly struct AllEnumerable : IEnumerable<PdfContentElement>
        {
            /// <summary>
            /// Determines whether the non-transparency-group <see cref="PdfFormContent"/> elements are flattened.
            /// </summary>
            public static bool FlattenForms { get; set; } = false;

            #region Fields

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly PdfContentElementCollection collection;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly PdfMatrix transform;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool flattenForms;

            #endregion

            #region Constructors

            internal AllEnumerable(PdfContentElementCollection collection, PdfMatrix transform, bool flattenForms)
            {
                this.collection = collection;
                this.transform = transform;
                this.flattenForms = flattenForms;
            }

            #endregion

            #region Methods

            /// <summary>
            /// The predicate receives each visited element with the accumulated transform of its
            /// level. The returned count includes groups or forms removed because they became
            /// empty.
            /// </summary>
            public int Remove(Func<PdfContentElement, PdfMatrix, bool> predicate, bool removeEmptyGroups = true)
            {
                if (predicate == null)
                    throw new ArgumentNullException(nameof(predicate));

                var enumerator = new AllEnumerator(this, removeEmptyGroups);
                while (enumerator.MoveNext())
                {
                    // A removed element leaves Current null, so the next MoveNext does not descend
                    // into it and a removed group's children are never visited.
                    if (predicate(enumerator.Current, enumerator.Transform))
                        enumerator.RemoveCurrent();
                }

                return enumerator.removeCount;
            }

            /// <summary>
            /// Transform is never read here, so no matrix composition is done.
            /// </summary>
            public int Remove(Func<PdfContentElement, bool> predicate, bool removeEmptyGroups = true)
            {
                if (predicate == null)
                    throw new ArgumentNullException(nameof(predicate));

                var enumerator = new AllEnumerator(this, removeEmptyGroups);
                while (enumerator.MoveNext())
                {
                    if (predicate(enumerator.Current))
                        enumerator.RemoveCurrent();
                }

                return enumerator.removeCount;
            }

            /// <summary>
            /// Returns an enumerator for all elements in the collection as well as in any sub-collections.
            /// The enumerator exposes the <see cref="AllEnumerator.Transform"/> property in addition to the <see cref="System.Collections.IEnumerator.Current"/> property.
            /// </summary>
            public AllEnumerator GetEnumerator() => new AllEnumerator(this);

            #endregion

            #region Interface Implementations

            #region IEnumerable<PdfContentElement>

            /// <summary>
            /// Interface callers get a boxed enumerator; a foreach over AllEnumerable itself uses
            /// the struct directly.
            /// </summary>
            IEnumerator<PdfContentElement> IEnumerable<PdfContentElement>.GetEnumerator() => GetEnumerator();

            #endregion

            #region IEnumerable

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            #endregion

            #endregion
        }

        /// <summary>
        /// Mutable struct. Copies share the same StackNode objects, so advancing one copy moves the
        /// others' shared levels.
        /// </summary>
        public struct AllEnumerator : IEnumerator<PdfContentElement>
        {
            /// <summary>
            /// One nesting level. Previous links to the enclosing level and is null only at the
            /// root. As a class, its enumerator can be advanced in place and still sits on the
            /// owning group after the child level ends.
            /// </summary>
            private sealed class StackNode
            {
                internal readonly StackNode previous;
                internal readonly int depth;
                /// <summary>
                /// Must stay a mutable field. MoveNext or RemoveCurrent on a readonly struct field
                /// would run on a defensive copy, so the position would never advance.
                /// </summary>
                internal Enumerator enumerator;

                /// <summary>
                /// Until calculated, holds only the entering element's own matrix. Afterwards it
                /// holds that matrix composed with all enclosing levels.
                /// </summary>
                private PdfMatrix transform;
                private bool isTransformCalculated;

                /// <summary>
                /// Counts removals made inside this level. MoveNext uses it to decide whether the
                /// element owning this level needs an emptiness check.
                /// </summary>
                internal int removeCount;

                internal StackNode(StackNode previous, int depth, Enumerator enumerator, PdfMatrix transform, bool isTransformCalculated)
                {
                    this.previous = previous;
                    this.depth = depth;
                    this.enumerator = enumerator;

                    this.transform = transform;
                    this.isTransformCalculated = isTransformCalculated;                    
                }
                
                /// <summary>
                /// Computed on first read and then cached. The recursion up through previous stops
                /// at the root, which is created already calculated. With three levels, a first
                /// read at depth 2 computes depth 1 and then depth 2; later reads at either depth
                /// return the cached value.
                /// </summary>
                public PdfMatrix Transform
                {
                    get
                    {
                        if (!isTransformCalculated)
                        {
                            var elementTransform = transform;
                            transform = previous.Transform;
                            transform.Prepend(ref elementTransform);

                            isTransformCalculated = true;
                        }

                        return transform;
                    }
                }
            }

            #region Fields

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly AllEnumerable enumerable;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private StackNode stackNode;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private PdfContentElement current;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly bool removeEmptyGroups;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int removeCount;

            #endregion

            #region Constructors

            /// <summary>
            /// RemoveEmptyGroups defaults to false, so a plain foreach never removes anything.
            /// </summary>
            internal AllEnumerator(AllEnumerable enumerable, bool removeEmptyGroups = false)
            {
                this.enumerable = enumerable;
                // The root level uses the enumerable's transform as is, flagged as already
                // calculated.
                this.stackNode = new StackNode(null, 0, this.enumerable.collection.GetEnumerator(), this.enumerable.transform, true);
                this.current = null;
                this.removeEmptyGroups = removeEmptyGroups;
                this.removeCount = 0;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets the element in the collection at the current position of the enumerator.
            /// </summary>
            /// <returns>The element in the collection at the current position of the enumerator.</returns>
            public PdfContentElement Current => current;

            /// <summary>
            /// Gets the transformation matrix that can be applied by the caller in order to additionally transform the current element, which is in addition already stored in its content stream position.
            /// </summary>
            public PdfMatrix Transform => stackNode.Transform;

            #endregion

            #region Methods

            public bool MoveNext()
            {
                // Current is null before the first call and after RemoveCurrent, so neither case
                // descends.
                if (this.current != null)
                {
                    PdfContentGroup group;
                    switch (this.current.ElementType)
                    {
                        case PdfContentElementType.Group:
                        {
                            group = (PdfContentGroup)this.current;
                            // The child level starts with the group's own transform. Composition
                            // with the parent happens lazily in StackNode.Transform.
                            this.stackNode = new StackNode(this.stackNode, this.stackNode.depth + 1, group.Elements.GetEnumerator(), group.transform, false);
                            break;
                        }
                        case PdfContentElementType.Form:
                        {
                            // Forms are entered only when flattening was requested; otherwise a
                            // form is yielded as a single element.
                            if (enumerable.flattenForms)
                            {
                                var form = (PdfFormContent)this.current;
                                // The form's own matrix is combined with the form element's
                                // transform before being composed with the enclosing levels.
                                var formTransform = form.Form.Transform;
                                formTransform.Append(ref form.transform);

                                this.stackNode = new StackNode(this.stackNode, this.stackNode.depth + 1, form.Content.Elements.GetEnumerator(), formTransform, false);
                            }
                            break;
                        }
                    }
                }

                // Advances the innermost level. When it is exhausted, the walk pops to the parent
                // and retries, so an empty group yields nothing and the walk resumes after it.
                while (true)
                {
                    if (stackNode.enumerator.MoveNext())
                    {
                        this.current = stackNode.enumerator.Current;
                        return true;
                    }

                    if (stackNode.previous == null)
                        break;

                    // The emptiness check runs only when something was removed inside the level,
                    // so groups that were empty from the start are kept.
                    if (removeEmptyGroups && stackNode.removeCount > 0)
                    {
                        this.stackNode = stackNode.previous;
                        // After popping, the parent's enumerator still sits on the group or form
                        // that owned the exhausted level.
                        var group = stackNode.enumerator.Current;
                        var collection = group.ElementType == PdfContentElementType.Group ? ((PdfContentGroup)group).Elements : ((PdfFormContent)group).Content.Elements;
                        // This removal increments the parent level's removeCount. An ancestor
                        // emptied by it is therefore removed in turn when its own level ends.
                        if (collection.Count == 0)
                            RemoveCurrent();
                    }
                    else
                    {
                        this.stackNode = stackNode.previous;
                    }
                }

                this.current = null;
                return false;
            }

            /// <summary>
            /// Acts only on the innermost level's current element. Enumerator.RemoveCurrent
            /// refreshes its saved version, so the walk continues without a modification exception.
            /// </summary>
            internal void RemoveCurrent()
            {
                if (stackNode.enumerator.RemoveCurrent())
                {
                    stackNode.removeCount++;
                    removeCount++;
                    // Clearing current stops MoveNext from descending into the removed element. It
                    // also makes a repeated RemoveCurrent a no-op, because removing null returns
                    // false.
                    current = null;
                }
            }

            /// <summary>
            /// Holds nothing to release.
            /// </summary>
            public void Dispose()
            {
                // Do nothing.
            }

            #endregion

            #region Interface Implementations

            #region IEnumerator

            /// <summary>
            /// Gets the element in the collection at the current position of the enumerator.
            /// </summary>
            /// <returns>The element in the collection at the current position of the enumerator.</returns>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object System.Collections.IEnumerator.Current => current;

            /// <summary>
            /// Restarts from the root collection and clears the removal count; removeEmptyGroups is
            /// kept.
            /// </summary>
            void System.Collections.IEnumerator.Reset()
            {
                this.stackNode = new StackNode(null, 0, enumerable.collection.GetEnumerator(), enumerable.transform, true);
                current = null;
                removeCount = 0;
            }

            #endregion

            #endregion
        }
    }            
}

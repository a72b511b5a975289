/*
 * Walks a PDF key/value tree depth-first and yields its entries in order. NodeEnumerator descends
 * through nested kids arrays, keeping a linked stack of frames, and stops at each dictionary that
 * has no kids array, treating it as a leaf. Enumerator reads each leaf's flat array two items at a
 * time, key then value, and asks NodeEnumerator for the next leaf when one runs out. Enumerator
 * records the tree's modificationCount when created, and MoveNext and Reset throw once it has
 * changed.
 */
using System;
using System.Collections.Generic;
using GemBox.Pdf.Objects;
using System.Diagnostics;
using System.Collections;

namespace GemBox.Pdf
{
    /// <summary>
    /// Represents a tree of keys and values in a PDF document.
    /// </summary>
    /// <typeparam name="TKey">The type of the keys in the <see cref="PdfTree{TKey,TValue}"/>.</typeparam>
    /// <typeparam name="TValue">The type of the values in the <see cref="PdfTree{TKey,TValue}"/>.</typeparam>
    public abstract partial class PdfTree<TKey,TValue> : PdfCollection<KeyValuePair<TKey,TValue>> where TKey : PdfBasicValue
    {
        private struct NodeEnumerator : IEnumerator, IDisposable
        {
            private readonly PdfArray _source;
            private NodeFrame _stack;
            private PdfDictionary _current;

            internal NodeEnumerator(PdfArray kids)
            {
                _source = kids;
                // A null kids array leaves the stack null, so MoveNext returns false at once.
                _stack = _source != null ? new NodeFrame(null, _source.GetEnumerator()) : null;
                _current = null;
            }

            public PdfDictionary Current => _current;

            public bool MoveNext()
            {
                while (_stack != null)
                {
                    while (_stack.Items.MoveNext())
                    {
                        // Each kids element is cast to an indirect object holding a dictionary, so
                        // any other element raises InvalidCastException.
                        var kid = (PdfDictionary)((PdfIndirectObject)_stack.Items.Current).Value;
                        var kidKids = PdfArrayAccess.GetPrimaryArray(kid);
                        // A kid without its own kids array is a leaf and is returned; otherwise a
                        // frame is pushed so its children are visited before its later siblings.
                        // For kids [A, B] where A has kids [A1, A2], the order is A1, A2, B.
                        if (kidKids == null)
                        {
                            _current = kid;
                            return true;
                        }
                        else
                        {
                            _stack = new(_stack, kidKids.GetEnumerator());
                        }
                    }

                    // Popping resumes the parent frame where it stopped; popping the root frame
                    // sets the stack to null and ends enumeration.
                    _stack = _stack.Previous;
                }

                _current = null;
                return false;
            }

            public void Dispose() {}

            object IEnumerator.Current => _current;

            void IEnumerator.Reset()
            {
                _stack = _source != null ? new NodeFrame(null, _source.GetEnumerator()) : null;
                _current = null;
            }

            internal sealed class NodeFrame
            {
                internal readonly NodeFrame Previous;
                internal PdfArray.Enumerator Items;

                internal NodeFrame(NodeFrame previous, PdfArray.Enumerator items)
                {
                    Previous = previous;
                    Items = items;
                }
            }
        }

        /// <summary>
        /// Enumerates the elements of a <see cref="PdfTree{TKey,TValue}" />.
        /// </summary>
        public struct Enumerator : IEnumerator<KeyValuePair<TKey, TValue>>
        {
            private readonly PdfTree<TKey, TValue> _source;
            /// <summary>
            /// Snapshot of the tree's modificationCount, compared in MoveNext and Reset.
            /// </summary>
            private readonly int _version;
            private NodeEnumerator _kidsStack;
            /// <summary>
            /// Enumerates the current leaf's flat array of alternating keys and values.
            /// </summary>
            private PdfArray.Enumerator _namesStack;
            private PdfBasicObject _key;
            private PdfBasicObject _value;

            internal Enumerator(PdfTree<TKey, TValue> source)
            {
                _source = source;
                _version = source.modificationCount;
                // Every field is assigned before InitializeState runs, as a struct constructor
                // needs before it can call an instance method.
                _kidsStack = new NodeEnumerator();
                _namesStack = new PdfArray.Enumerator();
                _key = null;
                _value = null;

                InitializeState();
            }

            /// <summary>
            /// Gets the element in the PDF number tree at the current position of the enumerator.
            /// </summary>
            public KeyValuePair<TKey, TValue> Current
            {
                get
                {
                    // _key is null before the first MoveNext and after the end, so Current returns
                    // a default pair then.
                    if (_key == null)
                        return default;

                    // The key and value are resolved and the value converted on every read of
                    // Current, not cached.
                    return new KeyValuePair<TKey, TValue>((TKey)_key.ResolveDirect(), _source.ConvertValue(_value.ResolveDirect()));
                }
            }

            /// <summary>
            /// Advances the enumerator to the next element of the PDF number tree.
            /// </summary>
            /// <returns><c>true</c> if the enumerator was successfully advanced to the next element; <c>false</c> if the enumerator has passed the end of the collection.</returns>
            /// <exception cref="System.InvalidOperationException">The collection was modified after the enumerator was created.</exception>
            public bool MoveNext()
            {
                if (_version != _source.modificationCount)
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152236));

                while (true)
                {
                    if (_namesStack.MoveNext())
                    {
                        _key = _namesStack.Current;
                        // A leaf array of odd length leaves the last key without a value: [k1 v1
                        // k2] gives k1 with v1, then k2 with a null value.
                        bool moved = _namesStack.MoveNext();
                        _value = moved ? _namesStack.Current : null;
                        return true;
                    }

                    // The current leaf is exhausted, so the walk moves to the next leaf, and ends
                    // when none is left.
                    if (!_kidsStack.MoveNext())
                        break;

                    // The loop repeats after switching leaves, so a leaf with an empty array is
                    // skipped.
                    _namesStack = PdfArrayAccessor<TKey>.GetArray(_kidsStack.Current).GetEnumerator();
                }

                _key = null;
                _value = null;
                return false;
            }

            #pragma warning disable CA1816 // Dispose methods do not call
            /// <summary>
            /// Releases all resources used by the enumerator.
            /// </summary>
            public void Dispose() {}
            #pragma warning restore CA1816 // Dispose methods do not call

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object IEnumerator.Current => Current;

            void IEnumerator.Reset()
            {
                if (_version != _source.modificationCount)
                    throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898152236));

                _key = null;
                _value = null;

                InitializeState();
            }

            private void InitializeState()
            {
                var namesDictionary = _source.treeRoot.GetDictionary();
                if (namesDictionary == null)
                {
                    // A tree with no root dictionary enumerates as empty.
                    _kidsStack = new NodeEnumerator();
                    _namesStack = PdfArray.Empty2.GetEnumerator();
                }
                else
                {
                    var kids = PdfArrayAccess.GetPrimaryArray(namesDictionary);
                    _kidsStack = new NodeEnumerator(kids);

                    // A root with no kids array is itself the only leaf, and its own array is read
                    // directly.
                    if (kids == null)
                    {
                        _namesStack = PdfArrayAccessor<TKey>.GetArray(namesDictionary).GetEnumerator();
                    }
                    else
                    {
                        // The first leaf is fetched here, so the first MoveNext reads its entries
                        // straight away; a kids array that yields no leaf gives an empty sequence.
                        if (_kidsStack.MoveNext())
                            _namesStack = PdfArrayAccessor<TKey>.GetArray(_kidsStack.Current).GetEnumerator();
                        else
                            _namesStack = PdfArray.Empty2.GetEnumerator();
                    }
                }
            }
        }
    }
}

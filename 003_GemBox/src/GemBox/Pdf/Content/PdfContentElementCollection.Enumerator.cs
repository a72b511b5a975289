using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Content
{
    internal sealed partial class PdfContentElementCollection
    {
        /// <summary>
        /// Supports a simple iteration over a <see cref="PdfContentElementCollection"/> collection.
        /// </summary>
        /// <remarks>The enumerator contains a safe back-reference to the collection and does not hold any unmanaged resources.</remarks>
        public struct Enumerator : IEnumerator<PdfContentElement>
        {
            #region Fields

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly PdfContentElementCollection collection;

            /// <summary>
            /// A snapshot of the collection version. A mismatch means the collection changed by
            /// some route other than RemoveCurrent.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int version;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private PdfContentElement element;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private PdfContentElement current;

            /// <summary>
            /// The index is 0 before the first MoveNext and Count + 1 after the end. The
            /// non-generic Current rejects both values.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int index;

            #endregion

            #region Constructors

            internal Enumerator(PdfContentElementCollection collection)
            {
                this.collection = collection;
                this.version = collection.version;
                this.element = collection.head;
                this.current = default;
                this.index = 0;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets the element in the collection at the current position of the enumerator.
            /// </summary>
            /// <returns>The element in the collection at the current position of the enumerator.</returns>
            public PdfContentElement Current => current;

            #endregion

            #region Methods

            public bool MoveNext()
            {
                if (version != collection.version)
                {
                    // A collection version of zero comes from ResetVersion, so the enumerator
                    // adopts it instead of throwing.
                    if (collection.version == 0)
                        version = 0;
                    else
                        throw new InvalidOperationException(Exceptions.CollectionWasModified);
                }

                if (element == null)
                {
                    index = collection.Count + 1;
                    return false;
                }

                index++;
                current = element;

                // The successor is captured before returning, so RemoveCurrent can unlink current
                // without breaking the walk. Coming back to head means the ring is finished.
                element = element.nextOrFirst;
                if (ReferenceEquals(element, collection.head))
                    element = null;

                return true;
            }

            internal bool RemoveCurrent()
            {
                if (collection.Remove(current))
                {
                    // The version is resynced so this enumerator's own removal does not make the
                    // next MoveNext throw. The index drops along with Count, which keeps the
                    // past-end marker at Count + 1.
                    version = collection.version;
                    index--;
                    current = null;

                    return true;
                }

                return false;
            }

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
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    if (index == 0 || index == collection.Count+1)
                        throw new InvalidOperationException(Exceptions.EnumeratorNotPositionedOnValid);

                    return current;
                }
            }

            void System.Collections.IEnumerator.Reset()
            {
                if (version != collection.version)
                    throw new InvalidOperationException(Exceptions.CollectionWasModified);

                current = null;
                element = collection.head;
                index = 0;
            }

            #endregion

            #endregion
        }
    }
}

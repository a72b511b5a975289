/*
 * Iterates a PdfArray by index in a struct enumerator that records the owner's ref count when it
 * is created. Every move compares that count again and throws once the array has been changed,
 * since Add, Insert, RemoveAt, Clear and the indexer setter all increment it. MoveNext keeps the
 * common in-range case short and leaves the end and modification cases to MoveNextRare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Objects
{
	partial class PdfArray
	{
		/// <summary>
		/// Enumerates the items of the PDF array, which support a simple iteration over the array.
		/// </summary>
		public struct Enumerator : IEnumerator<PdfBasicObject>, IEnumerator
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfArray owner;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly int version;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int index;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PdfBasicObject? current;

			internal Enumerator(PdfArray array)
			{
				this.owner = array;
				this.version = array.GetRefCount();
				this.index = 0;
				this.current = null;
			}

			/// <inheritdoc />
			public PdfBasicObject Current => this.current!;

			/// <inheritdoc />
			public bool MoveNext()
			{
				PdfArray localArray = this.owner;

				// Casting to uint folds a negative index into the same single bounds check.
				if (this.version == localArray.GetRefCount()
					&& (uint)this.index < (uint)localArray.count)
				{
					this.current = localArray.items[this.index];
					++this.index;

					return true;
				}

				return this.MoveNextRare();
			}

			private bool MoveNextRare()
			{
				if (this.version != this.owner.GetRefCount())
				{
					throw new InvalidOperationException("The PDF array was modified after the enumerator was created.");
				}

				// Setting index to count + 1 marks the finished state that the non-generic Current
				// rejects; for a 3-item array, index becomes 4.
				this.index = this.owner.count + 1;
				this.current = null;

				return false;
			}

			/// <inheritdoc />
			public void Dispose()
			{
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current
			{
				get
				{
					// Index 0 means MoveNext has not run yet.
					if (this.index == 0 || this.index == this.owner.count + 1)
					{
						throw new InvalidOperationException("Operation can not be performed.");
					}

					return this.Current!;
				}
			}

			void IEnumerator.Reset()
			{
				if (this.version != this.owner.GetRefCount())
				{
					throw new InvalidOperationException("The PDF array was modified after the enumerator was created.");
				}

				this.index = 0;
				this.current = null;
			}
		}
	}
}

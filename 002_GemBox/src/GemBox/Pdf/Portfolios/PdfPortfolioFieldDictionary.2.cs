using System;
using System.Collections.Generic;
using GemBox.Pdf.Objects;
using System.Diagnostics;

namespace GemBox.Pdf.Portfolios
{
    /// <summary>
	/// Represents the collection of PDF portfolio fields.
	/// </summary>
	public sealed partial class PdfPortfolioFieldDictionary : PdfCollection<KeyValuePair<PdfName,PdfPortfolioField>>
	{
		/// <summary>
		/// Enumerates the elements of a <see cref="PdfPortfolioFieldDictionary" />.
		/// </summary>
		public struct Enumerator : IEnumerator<KeyValuePair<PdfName,PdfPortfolioField>>
		{
			private PdfDictionary.Enumerator _enumerator;

			internal Enumerator(PdfDictionary source)
			{
				// A null source is replaced by an empty dictionary, so the enumerator yields
				// nothing instead of failing.
				_enumerator = (source ?? PdfDictionary.Empty2).GetEnumerator();
			}

			/// <summary>
			/// Gets the element in the PDF collection at the current position of the enumerator.
			/// </summary>
			public KeyValuePair<PdfName, PdfPortfolioField> Current
			{
				get
				{
					var current = _enumerator.Current;
					// A new field wrapper is built from the value dictionary on every read of
					// Current, so two reads can return different instances.
					return new KeyValuePair<PdfName, PdfPortfolioField>(current.Key, PdfPortfolioField.FromDictionary(current.Value));
				}
			}

			/// <summary>
			/// Advances the enumerator to the next element of the PDF collection.
			/// </summary>
			/// <returns><c>true</c> if the enumerator was successfully advanced to the next element; <c>false</c> if the enumerator has passed the end of the collection.</returns>
			/// <exception cref="System.InvalidOperationException">The collection was modified after the enumerator was created.</exception>
			public bool MoveNext()
			{
				// No modification check is made here. Any such check is left to the underlying
				// dictionary enumerator.
				return _enumerator.MoveNext();
			}
			
			#pragma warning disable CA1816 // Dispose methods do not call
			/// <summary>
			/// Releases all resources used by the enumerator.
			/// </summary>
			public void Dispose() {}
			#pragma warning restore CA1816 // Dispose methods do not call

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object System.Collections.IEnumerator.Current => Current;

			/// <summary>
			/// The reset is passed on to the dictionary enumerator through the interface, which
			/// works on the copy held in this field.
			/// </summary>
			void System.Collections.IEnumerator.Reset()
			{
				((System.Collections.IEnumerator)_enumerator).Reset();
			}
		}
    }
}

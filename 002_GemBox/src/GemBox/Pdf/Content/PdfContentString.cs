using GemBox.Pdf.Objects;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
#pragma warning disable CS1591

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Defines text show operator strings.
	/// </summary>
	[DebuggerTypeProxy(typeof(PdfContentStringDebugView))]
	public struct PdfContentString : IEnumerable<PdfContentChar>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly GlyphCollection glyphs;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int version;

		internal PdfContentString(PdfTextContent content)
		{
			glyphs = content.GetGlyphCollection();
			// The modification count recorded here lets CheckVersion detect later changes to the
			// glyphs.
			version = glyphs.GetModificationCount();
		}

		/// <summary>
		/// Gets the number of glyphs in the current instance.
		/// </summary>
		public int Length
		{
			get
			{
				CheckVersion();
				return glyphs.Count;
			}
		}

		/// <summary>
		/// Gets the glyph character at the specified character position in the current instance.
		/// </summary>
		[IndexerName("Glyphs")]
		public PdfContentChar this[int index]
		{
			get
			{
				CheckVersion();

				if (index < 0 || index >= glyphs.Count)
					throw new System.IndexOutOfRangeException();

				// Glyphs form a linked list, so indexed access walks from the first glyph and
				// costs O(index) per call.
				var glyph = glyphs.firstGlyph;

				for (var i = 0; i < index; i++)
					glyph = glyph.NextSpan;

				return new PdfContentChar(glyph);
			}
		}

		/// <summary>
		/// Returns a structure that enumerates the glyphs in the current instance.
		/// </summary>
		public Enumerator GetEnumerator()
		{
			CheckVersion();
			return new Enumerator(this);
		}

		/// <summary>
		/// Returns the string that represents this instance.
		/// </summary>
		/// <returns>The string that represents this instance.</returns>
		public override string ToString()
		{
			CheckVersion();
			return glyphs.ToString();
		}

		private void CheckVersion()
		{
			// Any change to the glyph collection since this view was created makes every access
			// throw InvalidOperationException.
			if (glyphs.GetModificationCount() != version)
				throw new System.InvalidOperationException();
		}

		/// <summary>
		/// Used by the debugger view. Length performs the version check before the walk.
		/// </summary>
		internal PdfContentChar[] ToCharArray()
		{
			var result = new PdfContentChar[Length];
			var glyph = glyphs.firstGlyph;

			for (var i = 0; i < result.Length; i++)
			{
				result[i] = new PdfContentChar(glyph);
				glyph = glyph.NextSpan;
			}

			return result;
		}

		IEnumerator<PdfContentChar> IEnumerable<PdfContentChar>.GetEnumerator() => GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Defines the structure that enumerates the glyphs in a <see cref="PdfContentString"/>.
		/// </summary>
		public struct Enumerator : IEnumerator<PdfContentChar>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private GlyphCollection.GlyphEnumerator enumerator;

			internal Enumerator(PdfContentString value)
				=> enumerator = value.glyphs.GetCursor();

			public PdfContentChar Current
				=> new PdfContentChar(enumerator.Current);

			public bool MoveNext()
				=> enumerator.MoveNext();

			public void Dispose()
				=> enumerator.Dispose();

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current
				=> new PdfContentChar((PdfTextSpan)((IEnumerator)enumerator).Current);

			void IEnumerator.Reset()
				=> ((IEnumerator)enumerator).Reset();

		} // Enumerator
	} // PdfContentString


	internal sealed class PdfContentStringDebugView
	{
		private readonly PdfContentString str;

		public PdfContentStringDebugView(PdfContentString str)
			=> this.str = str;

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public PdfContentChar[] Items
			=> str.ToCharArray();
	} // PdfContentStringDebugView
} // GemBox.Pdf.Content

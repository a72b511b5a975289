/*
 * Describes a typeface by family and style/weight/stretch axes, and implements ITypeface so
 * drawing code can resolve and cache its canonical typeface. The cache lives in two fields that
 * are reached only through explicit ITypeface members. The Set methods return the same instance
 * when the value is unchanged. Otherwise they return a new face built without the cached canonical
 * typeface, so it is resolved again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using GemBox.Drawing;
using GemBox.Drawing.Text;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfFontFace : ITypeface, IEquatable<ITypeface>, IEquatable<PdfFontFace>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TypefaceAxes axes;

		/// <summary>
		/// Read and written only through ITypeface._canonical and ITypeface._canonicalIsNull.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CanonicalTypeface canonical;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool canonicalIsNull;

		public PdfFontFamily Family { get; }

		public PdfFontFace(string name)
		{
			if (name == null)
				throw new ArgumentNullException(nameof(name));

			Family = new PdfFontFamily(name);
			// A face created from a name alone gets normal style, weight and stretch.
			axes = TypefaceAxes.Normal;
		}

		public PdfFontFace(PdfFontFamily family, PdfFontStyle style, PdfFontWeight weight, PdfFontStretch stretch)
		{
			Family = family ?? throw new ArgumentNullException(nameof(family));
			axes = new TypefaceAxes(new FontStyle((int) style), new FontWeight((int) weight), new FontStretch((int) stretch));
		}

		/// <summary>
		/// Lets the caller seed the canonical typeface, so the first lookup does not need to
		/// resolve it.
		/// </summary>
		internal PdfFontFace(PdfFontFamily family, TypefaceAxes axes, CanonicalTypeface canonical)
		{
			Family = family;
			this.axes = axes;
			this.canonical = canonical;
		}

		private PdfFontFace(PdfFontFamily family, TypefaceAxes axes)
		{
			Family = family;
			this.axes = axes;
		}

		public PdfFontStyle Style => (PdfFontStyle) axes.Style.value;
		/// <summary>
		/// Style is cast from the raw axis value, while weight and stretch are converted to
		/// OpenType scale values first.
		/// </summary>
		public PdfFontWeight Weight => (PdfFontWeight) axes.Weight.ToOpenTypeWeight();
		public PdfFontStretch Stretch => (PdfFontStretch) axes.Stretch.ToOpenTypeStretch();

		public PdfFontEmbeddingRights EmbeddingRights => (PdfFontEmbeddingRights) this.GetCanonical().EmbeddingRightsOpenType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Obfuscation]
		internal string DeviceFontName => this.GetCanonical().DeviceFontName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Obfuscation]
		internal ICollection<int> DeviceFontCharacters => this.GetCanonical().DeviceFontCharacterMetrics.Keys;

		/// <summary>
		/// A family equal to the current one returns this instance, which keeps the cached
		/// canonical typeface.
		/// </summary>
		internal PdfFontFace SetFamily(PdfFontFamily value)
		{
			if (Family.Equals(value))
				return this;

			return new PdfFontFace(value, axes);
		}

		internal PdfFontFace SetStyle(PdfFontStyle value)
		{
			if (value == Style)
				return this;

			return new PdfFontFace(Family, new TypefaceAxes(new FontStyle((int) value), axes.Weight, axes.Stretch));
		}

		internal PdfFontFace SetWeight(PdfFontWeight value)
		{
			if (value == Weight)
				return this;

			return new PdfFontFace(Family, new TypefaceAxes(axes.Style, new FontWeight((int) value), axes.Stretch));
		}

		internal PdfFontFace SetStretch(PdfFontStretch value)
		{
			if (value == Stretch)
				return this;

			return new PdfFontFace(Family, new TypefaceAxes(axes.Style, axes.Weight, new FontStretch((int) value)));
		}

		public bool Equals(PdfFontFace other) => this.EqualsCore(other);

		public override bool Equals(object obj) => obj is PdfFontFace other && this.EqualsCore(other);

		public override int GetHashCode() => this.GetHashCodeCore();

		/// <summary>
		/// Only non-normal axes are appended, in stretch, weight, style order after the quoted
		/// family name.
		/// </summary>
		public override string ToString()
		{
			var value = "'" + Family + "'";

			if (Stretch != PdfFontStretch.Normal)
				value += " " + Stretch;

			if (Weight != PdfFontWeight.Normal)
				value += " " + Weight;

			if (Style != PdfFontStyle.Normal)
				value += " " + Style;

			return value;
		}

		/// <summary>
		/// Composite typefaces are checked against their device-font character metrics, and all
		/// others against their character-to-glyph map.
		/// </summary>
		internal bool ContainsCharacter(int codePoint)
		{
			var typeface = this.GetCanonical();
			if (typeface.IsComposite)
				return ((CanonicalCompositeTypeface) typeface).DeviceFontCharacterMetrics.ContainsKey(codePoint);

			return ((CanonicalGlyphTypeface) typeface).CharacterToGlyph.TryGet(codePoint, out _);
		}

		// GemBox.Drawing comparison code.

		bool IEquatable<ITypeface>.Equals(ITypeface other) => this.EqualsCore(other);

		#region ITypeface impl

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IFontFamily ITypeface.FontFamily => Family;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		TypefaceAxes ITypeface.Axes => axes;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IFontFamily ITypeface.FallbackFontFamily => PdfFonts.DefaultFallbackFontFamily;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		CanonicalTypeface ITypeface._canonical
		{
			get => canonical;
			set => canonical = value;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool ITypeface._canonicalIsNull
		{
			get => canonicalIsNull;
			set => canonicalIsNull = value;
		}

		/// <summary>
		/// Always false, which marks this face as a requested description rather than a resolved
		/// canonical typeface.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool ITypeface.IsCanonical => false;

		#endregion
	}
}

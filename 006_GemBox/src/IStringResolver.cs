/*
 * Declares a resolver that formats resource keys, hashes streams and normalizes writers. It has a
 * family of overloads, one each for colours, fonts, cache keys, drawing arrays, images, pens and
 * byte slices, that return a bool and an integer id through an out parameter. Two TryResolve
 * methods produce a TransformedDrawingSource. The nested structs are value keys with custom
 * equality and hashing, suitable for dictionaries.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

internal interface IStringResolver
{
	string FormatKey(ResourceSource source);

	string HashStream(Stream stream);

	bool __n3e020dddbe47668006ec04e7(ColorValue2 color, out int id);

	bool __n3e020dddbe47668006ec04e7(TextFont font, out int id);

	bool __n3e020dddbe47668006ec04e7(CacheKey key, out int id);

	bool __n3e020dddbe47668006ec04e7(ChildDrawing[] drawings, out int id);

	bool __n3e020dddbe47668006ec04e7(ImageSource2 image, out int id);

	bool __n3e020dddbe47668006ec04e7(Pen2 pen, out int id);

	bool __n3e020dddbe47668006ec04e7(ListSlice<byte> data, out int id);

	bool TryResolve(object value, out TransformedDrawingSource result);

	bool TryResolveWith(object value, SizeD size, DrawOptions options, [NotNullWhen(true)] out TransformedDrawingSource result);

	ContentWriter Normalize(ContentWriter writer);

	/// <summary>
	/// Key over font, culture, colour and bidi direction. Culture is compared by reference, so two
	/// distinct culture objects never match even if they hold the same data.
	/// </summary>
	internal struct CacheKey : IEquatable<CacheKey>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly TextFont font;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly CultureKey culture;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly ColorValue2 color;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly BidiDirection flags;

		public CacheKey(TextFont font, CultureKey culture, ColorValue2 color, BidiDirection flags)
		{
			this.font = font;
			this.culture = culture;
			this.color = color;
			this.flags = flags;
		}

		/// <summary>
		/// Builds the key from the four matching accessors of a jbw.
		/// </summary>
		public CacheKey(jbw source) : this(source.cawy(), source.caxa(), source.caxc(), source.caxe())
		{
		}

		public override int GetHashCode()
		{
			// The hash covers the same four fields that Equals compares, so equal keys hash alike.
			return HashCombiner.Of(flags, color, culture, font);
		}

		public override bool Equals(object obj)
		{
			return obj is CacheKey && Equals((CacheKey)obj);
		}

		public bool Equals(CacheKey other)
		{
			return flags == other.flags && ReferenceEquals(culture, other.culture) && color == other.color && font.Equals(other.font);
		}
	}

	internal struct GlyphKeyList : IEquatable<GlyphKeyList>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly ChildDrawing[] elements;

		public GlyphKeyList(ChildDrawing[] elements)
		{
			this.elements = elements;
		}

		public override int GetHashCode()
		{
			var hash = default(HashCombiner);
			// Each element folds its own state into the shared combiner, so the order of elements
			// changes the hash.
			for (int i = 0; i < elements.Length; i++)
				elements[i].ceze(ref hash);

			return hash.ToHashCode();
		}

		public override bool Equals(object obj)
		{
			return obj is GlyphKeyList && Equals((GlyphKeyList)obj);
		}

		public bool Equals(GlyphKeyList other)
		{
			// Two null arrays are equal and arrays of different length are not; otherwise the
			// elements are compared pairwise with Equals.
			if (elements?.Length != other.elements?.Length)
				return false;

			if (elements == null)
				return true;

			for (int i = 0; i < elements.Length; i++)
			{
				if (!elements[i].Equals(other.elements[i]))
					return false;
			}

			return true;
		}
	}
}

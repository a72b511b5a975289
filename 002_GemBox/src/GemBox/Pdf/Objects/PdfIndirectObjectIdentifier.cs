using System;
using System.Diagnostics;

namespace GemBox.Pdf.Objects
{
	/// <summary>
	/// Represents an indirect PDF object identifier which uniquely specifies an indirect object in a PDF document.
	/// </summary>
	public struct PdfIndirectObjectIdentifier : IEquatable<PdfIndirectObjectIdentifier>
	{
		/// <summary>
		/// Undefined is (0, 0), which equals default(PdfIndirectObjectIdentifier).
		/// </summary>
		internal PdfIndirectObjectIdentifier(int objectNumber, int generationNumber)
		{
			ObjectNumber = objectNumber;
			GenerationNumber = generationNumber;
		}
		/// <summary>
		/// Specifies an undefined indirect object identifier. 
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly PdfIndirectObjectIdentifier Undefined = new(0, 0);
		/// <summary>
		/// Gets the indirect object number.
		/// </summary>
		public readonly int ObjectNumber { get; }
		/// <summary>
		/// Gets the indirect object generation number.
		/// </summary>
		public readonly int GenerationNumber { get; }
		/// <summary>
		/// Indicates whether the current object is equal to another identifier.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns><c>true</c> if the current object is equal to the other identifier; otherwise, <c>false</c>.</returns>
		public bool Equals(PdfIndirectObjectIdentifier other)
		{
			// Two identifiers are equal only when both numbers match.
			return ObjectNumber == other.ObjectNumber && GenerationNumber == other.GenerationNumber;
		}
		/// <summary>
		/// Indicates whether the current object is equal to another object.
		/// </summary>
		/// <param name="obj">An object to compare with this object.</param>
		/// <returns><c>true</c> if the current object is equal to the other object; otherwise, <c>false</c>.</returns>
		public override bool Equals(object? obj)
		{
			return obj is PdfIndirectObjectIdentifier identifier && Equals(identifier);
		}
		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
		public override int GetHashCode()
		{
			// PDF32000_2008.pdf says generation numbers never larger than 65535.
			var hash = ObjectNumber;

			// Larger generations use smaller shifts so the shifted value stays below 2^31:
			// 255<<23, 4095<<19 and 65535<<15 all remain positive. For example, (10, 1) hashes to
			// 10 | 8388608 = 8388618. Bits may overlap the object number, so collisions are
			// possible and Equals decides.
			if (GenerationNumber <= 255)
				hash |= GenerationNumber << 23;
			else if (GenerationNumber <= 4095)
				hash |= GenerationNumber << 19;
			else
				hash |= GenerationNumber << 15;

			return hash;
		}
		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString() => FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898128673), new object[] { ObjectNumber, GenerationNumber });
		/// <summary>
		/// Indicates whether two <see cref="PdfIndirectObjectIdentifier"/> instances are considered equal.
		/// </summary>
		/// <param name="first">The first item to compare.</param>
		/// <param name="second">The second item to compare.</param>
		public static bool operator ==(PdfIndirectObjectIdentifier first, PdfIndirectObjectIdentifier second) => first.Equals(second);
		/// <summary>
		/// Indicates whether two <see cref="PdfIndirectObjectIdentifier"/> instances are considered non-equal.
		/// </summary>
		/// <param name="first">The first item to compare.</param>
		/// <param name="second">The second item to compare.</param>
		public static bool operator !=(PdfIndirectObjectIdentifier first, PdfIndirectObjectIdentifier second) => !(first == second);
	}
}

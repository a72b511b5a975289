using System;
using System.Diagnostics;
using GemBox.Pdf.Objects.IO;

namespace GemBox.Pdf.Objects;

/// <summary>
/// Represents the identifier of the <see cref="PdfIndirectObject"/>.
/// </summary>
internal readonly struct PdfIndirectObjectIdentifier : IEquatable<PdfIndirectObjectIdentifier>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly PdfIndirectObjectIdentifier Undefined = new PdfIndirectObjectIdentifier();

	/// <summary>
	/// Gets the object number that identifies the <see cref="PdfIndirectObject"/>.
	/// </summary>
	public int ObjectNumber { get; }

	/// <summary>
	/// Gets the generation number that identifies the <see cref="PdfIndirectObject"/>.
	/// </summary>
	public int GenerationNumber { get; }

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfIndirectObjectIdentifier"/> structure.
	/// </summary>
	internal PdfIndirectObjectIdentifier(int objectNumber, int generationNumber)
	{
		ObjectNumber = objectNumber;
		GenerationNumber = generationNumber;
	}

	#region IEquatable members

	public bool Equals(PdfIndirectObjectIdentifier other)
	{
		return ObjectNumber == other.ObjectNumber && GenerationNumber == other.GenerationNumber;
	}

	public override bool Equals(object obj)
	{
		return obj is PdfIndirectObjectIdentifier other && Equals(other);
	}

	public override int GetHashCode()
	{
		// Object number occupies the low bits; the generation is ORed above it with a shift chosen
		// by its range, so bits can overlap for large object numbers.
		int hashCode = ObjectNumber;
		
		// Generation number can go up to 65535, so we need to use specific shifting to avoid collisions.
		if (GenerationNumber <= 255)
			// Many generation numbers are less than 256.
			hashCode |= GenerationNumber << 23;
		else if (GenerationNumber <= 4095)
			hashCode |= GenerationNumber << 19;
		else
			hashCode |= GenerationNumber << 15;
		
		return hashCode;
	}

	#endregion

	public override string ToString()
	{
		// Formats as a PDF reference, for example 12 0 R.
		return Messages.Format("{0} {1} R", ObjectNumber, GenerationNumber);
	}

	public static bool operator ==(PdfIndirectObjectIdentifier first, PdfIndirectObjectIdentifier second)
	{
		return first.Equals(second);
	}

	public static bool operator !=(PdfIndirectObjectIdentifier first, PdfIndirectObjectIdentifier second)
	{
		return !(first == second);
	}
}

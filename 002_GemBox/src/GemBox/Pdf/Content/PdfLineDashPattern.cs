namespace GemBox.Pdf.Content;

using GemBox.Pdf.Objects;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;


/// <summary>
/// Specifies the line dash pattern for a stroke.
/// </summary>
/// <remarks>
/// <para>
/// Use the <see cref="PdfLineDashPatterns"/> class to retrieve predefined dash patterns.
/// </para>
/// <para>
/// This structure is immutable and cannot be modified.
/// </para>
/// </remarks>
/// <example>This example shows how to draw a table with borders
/// (represented by rectangles, from which some lines in the middle are missing),
/// and with dash pattern that has a phase 1.
/// <code source="..\..\PathsExamples\PathExamples.cs" lang="cs" outlining="true" region="RunDashesWithInterruptionsAndRotations"/>
/// </example>
/// <seealso cref="PdfLineDashPatterns"/>
/// <seealso cref="PdfContentGroup.DrawPath"/>
public struct PdfLineDashPattern : IEquatable<PdfLineDashPattern>
{
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfLineDashPattern"/> structure.
	/// </summary>
	/// <param name="phase">The distance into the dash pattern at which to start, i.e. phase.</param>
	/// <param name="array">An array representing the lengths of the alternating dashes and gaps.</param>
	/// <exception cref="ArgumentNullException">
	/// The <paramref name="array"/> is <c>null</c>.
	/// </exception>
	/// <exception cref="ArgumentOutOfRangeException">
	/// The <paramref name="phase"/> is a negative; or it's positive and the length of <paramref name="array"/> is 0.
	/// </exception>
	/// <exception cref="ArgumentException">
	/// Some element of the <paramref name="array"/> is a negative or they are all 0.
	/// </exception>
	public PdfLineDashPattern(double phase, params double[] array)
	{
		Guard.ThrowIfNull(array, ResourceStrings.ResolveString(1898331848));

		// Phase is normalized before the check; a positive phase with no dashes is rejected
		// because a solid line has nothing to offset.
		if (PdfNumber.Normalize(phase) < 0)
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898136231), phase, ResourceStrings.ResolveString(1898136282));
		else if (phase > 0 && array.Length == 0)
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898136303), phase, ResourceStrings.ResolveString(1898136290));

		var sum = 0.0;
		for (var i = 0; i < array.Length; i++)
		{
			var item = PdfNumber.Normalize(array[i]);
			// A NaN compares false with 0 and so takes the throw branch.
			if (item >= 0) // This also checks if element is a NaN.
				sum += item;
			else
				throw new ArgumentException(FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898136407), new object[] { i }), ResourceStrings.ResolveString(1898136468));
		}

		// An array whose lengths are all zero is rejected, but an empty array is allowed and means
		// a solid line.
		if (array.Length != 0 && sum == 0)
			throw new ArgumentException(ResourceStrings.ResolveString(1898136463), ResourceStrings.ResolveString(1898136539));

		this.phase = phase;
		this.dashes = array;
	}

	/// <summary>
	/// Skips validation; used only for the predefined patterns, whose values are known to be valid.
	/// </summary>
	internal PdfLineDashPattern(double[] array, double phase)
	{
		this.dashes = array;
		this.phase = phase;
	}
	#endregion

	#region Scale

	// Multiply the entire dash sequence values with the reciprocal of the given scale.
	internal DashPattern Scale(double value)
	{
		// A scale of 1 shares the stored array, which is never modified.
		if (value == 1)
			return new DashPattern(this.GetDashes(), this.Phase);

		// The array is cloned so scaling never changes the stored pattern. A scale of 2 turns {8,
		// 4} with phase 2 into {4, 2} with phase 1.
		var array = (double[])this.GetDashes().Clone();
		for (var i = 0; i < array.Length; i++)
			array[i] /= value;

		return new DashPattern(array, this.Phase / value);
	}
	#endregion
	#region dashes

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double[]? dashes;

	/// <summary>
	/// A default-constructed struct has a null array and behaves like the solid pattern.
	/// </summary>
	internal double[] GetDashes() => this.dashes ?? [];

	/// <summary>
	/// Returns the array representing the lengths of the alternating dashes and gaps.
	/// </summary>
	public IList<double> Array => new ReadOnlyCollection<double>(this.GetDashes());

	#endregion
	#region Phase

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double phase;

	/// <summary>
	/// Gets the distance into the dash pattern at which to start, i.e. phase.
	/// </summary>
	public readonly double Phase => this.phase;
	#endregion

	#region ToPdfArray

	internal PdfArray? ToPdfArray()
	{
		// A solid line is written as no array at all.
		var array = this.GetDashes();
		if (array.Length == 0)
			return null;

		var pdfArray = PdfArray.Create(array.Length);

		for (var i = 0; i < array.Length; i++)
			pdfArray.Add(PdfNumber.Create(array[i]));

		return pdfArray;
	}
	#endregion

	#region ToString

	/// <summary>
	/// Predefined patterns print by name; any other pattern prints its phase, if nonzero, followed
	/// by its lengths.
	/// </summary>
	public override string ToString() =>
		PdfLineDashPatterns.GetKnownName(this) ??
		(this.Phase != 0 ? this.Phase.ToString((IFormatProvider?)null) + ResourceStrings.ResolveString(1898437289) : string.Empty) +
		ResourceStrings.ResolveString(1898434001) +
		FormatHelpers.JoinItems(this.GetDashes(), ResourceStrings.ResolveString(1898437289), null) +
		ResourceStrings.ResolveString(1898434009);

	#endregion
	#region GetHashCode

	public override int GetHashCode()
	{
		HashCode hashCode = new();

		var array = this.GetDashes();
		// Hashes through the same comparer that Equals uses, so patterns that are equal always
		// hash alike.
		for (var i = 0; i < array.Length; i++)
			hashCode.Add(Comparers.Comparer2.GetHashCode(array[i]));

		hashCode.Add(Comparers.Comparer2.GetHashCode(this.Phase));

		return hashCode.ToHashCode();
	}
	#endregion

	#region Equals(PdfLineDashPattern)

	public bool Equals(PdfLineDashPattern other)
	{
		var array1 = this.GetDashes();
		var array2 = other.GetDashes();

		if (array1.Length != array2.Length)
			return false;
		if (!Comparers.Comparer2.Equals(this.Phase, other.Phase))
			return false;
		// If both sides share one array, the elements need not be compared.
		if (array1 == array2)
			return true;

		for (var i = 0; i < array1.Length; i++)
			if (!Comparers.Comparer2.Equals(array1[i], array2[i])) // Required for NaN checks.
				return false;

		return true;
	}
	#endregion
	#region Equals(Object)

	public override bool Equals(object? obj) => obj is PdfLineDashPattern other && this.Equals(other);
	#endregion
	#region operator ==

	public static bool operator ==(PdfLineDashPattern first, PdfLineDashPattern second) => first.Equals(second);
	#endregion
	#region operator !=

	public static bool operator !=(PdfLineDashPattern first, PdfLineDashPattern second) => !(first == second);
	#endregion
}

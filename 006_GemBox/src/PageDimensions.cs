using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents width and height of something or page size.
/// </summary>
internal readonly struct PageDimensions : IEquatable<PageDimensions>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double width, height;

	/// <summary>
	/// Initializes a new instance of the <see cref="PageDimensions"/> struct.
	/// </summary>
	/// <param name="width">The width.</param>
	/// <param name="height">The height.</param>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> or <paramref name="height"/> is negative.</exception>
	public PageDimensions(double width, double height)
	{
		// Writing the test as !(x >= 0) also rejects NaN, because any comparison with NaN is
		// false.
		if (!(NumericObject.ValidateNumber(width) >= 0d))
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864708354), width, ResourceStrings.GetString(-1864961970));
		// Width is stored before height is checked, but the constructor throws for a bad height,
		// so no partly built value escapes.
		this.width = width;
		if (!(NumericObject.ValidateNumber(height) >= 0d))
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864708381), height, ResourceStrings.GetString(-1864961970));
		this.height = height;
	}

	/// <summary>
	/// Converts the value of this instance to a <see cref="SizeD"/> structure.
	/// </summary>
	/// <returns>A <see cref="SizeD"/> structure.</returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal SizeD ToSize()
	{
		return new SizeD(Width(), Height());
	}

	/// <summary>
	/// Gets width.
	/// </summary>
	public double Width() => width;

	/// <summary>
	/// Gets height.
	/// </summary>
	public double Height() => height;

	/// <summary>
	/// Scale this instance by 90, 180 or 270° rotation and <paramref name="zoom"/>.
	/// </summary>
	/// <param name="instance">The dimensions to transform.</param>
	/// <param name="rotation">The rotation.</param>
	/// <param name="zoom">The zoom.</param>
	internal static PageDimensions ApplyRotationAndScale(PageDimensions instance, int rotation, double zoom)
	{
		// The rotation is normalized first so that values such as -90 or 450 land on the same
		// quarter turns as 270 or 90.
		rotation = Matrix.NormalizeRotation(rotation);

		// Only quarter turns are handled: any other normalized angle swaps nothing and only the
		// zoom is applied.
		bool rotated = rotation == 90 || rotation == 270;
		// Nothing is rebuilt when there is neither a swap nor a zoom, which avoids validating the
		// values again.
		if (!rotated && zoom == 1.0)
			return instance;

		double width = instance.Width();
		double height = instance.Height();

		// Zoom scales both sides equally; for example 100 by 200 at zoom 1.5 with rotation 90
		// gives 300 by 150.
		if (zoom != 1.0)
		{
			width *= zoom;
			height *= zoom;
		}

		// The result goes back through the constructor, so a negative or NaN zoom that yields a
		// bad size throws here.
		return rotated ? new PageDimensions(height, width) : new PageDimensions(width, height);
	}

	/// <returns>
	/// A string containing a short identifying representation of the current instance.
	/// </returns>
	public override string ToString()
	{
		return ResourceStrings.GetString(-1865222408) + Width().ToString((IFormatProvider)null) + ResourceStrings.GetString(-1865154910) + Height().ToString((IFormatProvider)null) + ResourceStrings.GetString(-1865222878);
	}

	/// <summary>
	/// Indicates whether this instance and a specified <see cref="PageDimensions"/> are equal.
	/// </summary>
	/// <param name="other">Another <see cref="PageDimensions"/> to compare to.</param>
	/// <returns><b>true</b> if <paramref name="other"/> and this instance are the same type and represent the same value; otherwise, <b>false</b>.</returns>
	public bool Equals(PageDimensions other)
	{
		// Both sides are compared through the same comparer that GetHashCode uses, so equal values
		// always hash alike.
		return StopMarker.Sentinel.Equals(Width(), other.Width()) && StopMarker.Sentinel.Equals(Height(), other.Height());
	}

	/// <summary>
	/// Indicates whether this instance and a specified <see cref="Object"/> are equal.
	/// </summary>
	/// <param name="obj">Another <see cref="Object"/> to compare to.</param>
	/// <returns><b>true</b> if <paramref name="obj"/> and this instance are the same type and represent the same value; otherwise, <b>false</b>.</returns>
	public override bool Equals(object obj)
	{
		return obj is PageDimensions && Equals((PageDimensions)obj);
	}

	/// <summary>
	/// Returns the hash code for this instance.
	/// </summary>
	/// <returns>A 32-bit signed integer hash code.</returns>
	public override int GetHashCode()
	{
		return HashCombiner.Combine<int, int>(
			StopMarker.Sentinel.GetHashCode(Width()),
			StopMarker.Sentinel.GetHashCode(Height())
		);
	}

	/// <summary>
	/// Indicates whether the values of two <see cref="PageDimensions"/> objects are equal.
	/// </summary>
	/// <param name="left">The first <see cref="PageDimensions"/> to compare.</param>
	/// <param name="right">The second <see cref="PageDimensions"/> to compare.</param>
	/// <returns><b>true</b> if the <paramref name="left"/> and <paramref name="right"/> have the same value; otherwise, <b>false</b>.</returns>
	public static bool operator ==(PageDimensions left, PageDimensions right) => left.Equals(right);

	/// <summary>
	/// Indicates whether the values of two <see cref="PageDimensions"/> objects are unequal.
	/// </summary>
	/// <param name="left">The first <see cref="PageDimensions"/> to compare.</param>
	/// <param name="right">The second <see cref="PageDimensions"/> to compare.</param>
	/// <returns><b>true</b> if the <paramref name="left"/> and <paramref name="right"/> are not equal; otherwise, <b>false</b>.</returns>
	public static bool operator !=(PageDimensions left, PageDimensions right) => !(left == right);
}

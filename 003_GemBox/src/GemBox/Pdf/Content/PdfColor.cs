using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Drawing;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;
using Messages = GemBox.Pdf.Resources.Messages;

namespace GemBox.Pdf.Content;

/// <summary>
/// Represents a <see cref="PdfColor"/> not attached to a particular document's resources.
/// </summary>
/// <remarks>
/// <para>
/// The color must belong to a certain color space, by default, <see cref="Space"/> is <see cref="PdfColorSpace.DeviceGray"/> with initial value <c>0.0</c> (black).
/// <see cref="Value"/> is a set of numeric values called colorant values.
/// </para>
/// <para>To set the whole color, use one of the available constructors.</para>
/// <para>To access just some of the colorant values, use the indexer.</para>
/// <para>The color is immutable. To create a new color, use one of the available constructors, and specify the parameters.</para>
/// </remarks>
internal readonly struct PdfColor : IEquatable<PdfColor>
{
	/// <summary>
	/// A default PdfColor leaves this field null. Space and Value substitute DeviceGray and its
	/// initial value, so every member must read through those properties and never through the
	/// fields.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfColorSpace space;

	/// <summary>
	/// Null in a default PdfColor; read it through Value, which falls back to the space's initial
	/// value.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfColorValue value;

	#region Constructors

	/// <summary>
	/// Creates a new grayscale PDF color from a specified gray component.
	/// </summary>
	/// <param name="gray">The scalar value specifying the gray component.</param>
	/// <returns>A new grayscale PDF color.</returns>
	/// <exception cref="ArgumentException">Color component value, specified in <paramref name="gray"/> parameter, must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</exception>
	public static PdfColor FromGray(double gray)
		=> new(PdfDeviceGrayColorSpace.Instance, new PdfColorValue1(PdfNumber.Verify(gray)));

	/// <summary>
	/// Creates a new DeviceRGB PDF color from specified red, green, and blue components.
	/// </summary>
	/// <param name="red">The scalar value specifying the red component.</param>
	/// <param name="green">The scalar value specifying the green component.</param>
	/// <param name="blue">The scalar value specifying the blue component.</param>
	/// <returns>A new DeviceRGB PDF color.</returns>
	/// <exception cref="ArgumentException">Color component value, specified in <paramref name="red"/>, <paramref name="green"/> or <paramref name="blue"/> parameter, must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</exception>
	public static PdfColor FromRgb(double red, double green, double blue)
		=> new(PdfDeviceRGBColorSpace.Instance, new PdfColorValue3(PdfNumber.Verify(red), PdfNumber.Verify(green), PdfNumber.Verify(blue)));

	/// <summary>
	/// Creates a new DeviceCMYK PDF color from a specified cyan, magenta, yellow and black components.
	/// </summary>
	/// <param name="cyan">The scalar value specifying the cyan component.</param>
	/// <param name="magenta">The scalar value specifying the magenta component.</param>
	/// <param name="yellow">The scalar value specifying the yellow component.</param>
	/// <param name="black">The scalar value specifying the black component.</param>
	/// <returns>A new DeviceCMYK PDF color.</returns>
	/// <exception cref="ArgumentException">Color component value, specified in <paramref name="cyan"/>, <paramref name="magenta"/>, <paramref name="yellow"/> or <paramref name="black"/> parameter, must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</exception>
	public static PdfColor FromCmyk(double cyan, double magenta, double yellow, double black)
		=> new(PdfDeviceCMYKColorSpace.Instance, new PdfColorValue4(PdfNumber.Verify(cyan), PdfNumber.Verify(magenta), PdfNumber.Verify(yellow), PdfNumber.Verify(black)));

	/// <summary>
	/// Creates a new PDF color from a specified colored pattern, with <see cref="Space"/> set to <see cref="PdfColorSpace.Pattern"/>.
	/// </summary>
	/// <param name="pattern">The color pattern.</param>
	/// <returns>A new PDF color with pattern space.</returns>
	/// <exception cref="ArgumentException">The pattern must have <see cref="PdfPattern.IsColored">PdfPattern.IsColored</see> set to <c>true</c>.</exception>
	public static PdfColor FromPattern(PdfPattern pattern)
		=> new(PdfColorSpace.Pattern, PdfColorValue.Create(null, VerifyPattern(pattern, true), isInitial: false));

	/// <summary>
	/// Creates a new PDF color from a specified pattern space and a pattern, with colorants whose count must match the <see cref="PdfColorSpace.ColorantCount">space's <c>ColorantCount</c></see>.
	/// </summary>
	/// <param name="space">The PDF color space, which has <see cref="PdfColorSpace.Family">PdfColorSpace.Family</see> <see cref="PdfColorSpaceFamily.Pattern">PdfColorSpaceFamily.Pattern</see>.</param>
	/// <param name="pattern">The color pattern; it must be uncolored if colorants are specified, and colored otherwise.</param>
	/// <param name="colorants">The colorant values, where value of colorant <c>N</c> is defined by element <c>N</c> of the array. Number of colorants should match the number of color space components.</param>
	/// <returns>A new PDF color with the pattern space, defined <paramref name="colorants"/>, and the <paramref name="pattern"/>.</returns>
	/// <exception cref="ArgumentException">The <paramref name="space"/> must have <see cref="PdfColorSpaceFamily.Pattern">PdfColorSpaceFamily.Pattern</see> family.</exception>
	/// <exception cref="ArgumentException">Number of colorants must match the number of space's components.</exception>
	/// <exception cref="ArgumentException">Value of each colorant must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</exception>
	public static PdfColor FromPattern(PdfColorSpace space, PdfPattern pattern, params double[] colorants)
		=> new(
			VerifySpace(space, colorants.Length, pattern, paramName: nameof(colorants)),
			PdfColorValue.Create(
				space.ColorantCount > 0 ? VerifyColorants(colorants) : null,
				VerifyPattern(pattern, colorants.Length == 0),
				isInitial: true));

	/// <summary>
	/// Creates a new PDF color with a specified <paramref name="space"/> and <paramref name="colorant"/>.
	/// </summary>
	/// <param name="space">The PDF color space with colorant count of <c>1</c>.</param>
	/// <param name="colorant">The colorant value, which must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</param>
	/// <exception cref="ArgumentException">Number of colorants must be <c>1</c>.</exception>
	/// <exception cref="ArgumentException">Value of colorant must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</exception>
	public PdfColor(PdfColorSpace space, double colorant)
		: this(VerifySpace(space, 1, paramName: nameof(colorant)), new PdfColorValue1(PdfNumber.Verify(colorant)))
	{
	}

	/// <summary>
	/// Creates a new PDF color with a specified <paramref name="space"/> and <paramref name="colorant1"/>, <paramref name="colorant2"/> and <paramref name="colorant3"/>.
	/// </summary>
	/// <param name="space">The PDF color space with colorant count of <c>3</c>.</param>
	/// <param name="colorant1">The value of colorant <c>0</c>, which must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</param>
	/// <param name="colorant2">The value of colorant <c>1</c>, which must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</param>
	/// <param name="colorant3">The value of colorant <c>2</c>, which must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</param>
	/// <exception cref="ArgumentException">Number of colorants must be <c>3</c>.</exception>
	/// <exception cref="ArgumentException">Value of colorants must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</exception>
	public PdfColor(PdfColorSpace space, double colorant1, double colorant2, double colorant3)
		: this(VerifySpace(space, 3), new PdfColorValue3(PdfNumber.Verify(colorant1), PdfNumber.Verify(colorant2), PdfNumber.Verify(colorant3)))
	{
	}

	/// <summary>
	/// Creates a new PDF color with a specified <paramref name="space"/> and <paramref name="colorant1"/>, <paramref name="colorant2"/>, <paramref name="colorant3"/> and <paramref name="colorant4"/>.
	/// </summary>
	/// <param name="space">The PDF color space with colorant count of <c>4</c>.</param>
	/// <param name="colorant1">The value of colorant <c>0</c>, which must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</param>
	/// <param name="colorant2">The value of colorant <c>1</c>, which must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</param>
	/// <param name="colorant3">The value of colorant <c>2</c>, which must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</param>
	/// <param name="colorant4">The value of colorant <c>3</c>, which must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</param>
	/// <exception cref="ArgumentException">Number of colorants must be <c>4</c>.</exception>
	/// <exception cref="ArgumentException">Value of colorants must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</exception>
	public PdfColor(PdfColorSpace space, double colorant1, double colorant2, double colorant3, double colorant4)
		: this(VerifySpace(space, 4), new PdfColorValue4(PdfNumber.Verify(colorant1), PdfNumber.Verify(colorant2), PdfNumber.Verify(colorant3), PdfNumber.Verify(colorant4)))
	{
	}

	/// <summary>
	/// Creates a new PDF color with a specified <paramref name="space"/> and colorants, where value of colorant <c>N</c> is defined by element <c>N</c> of the <paramref name="colorants"/> array.
	/// </summary>
	/// <param name="space">The PDF color space.</param>
	/// <param name="colorants">The colorant values. Number of colorants must match the <see cref="PdfColorSpace.ColorantCount">space's <c>ColorantCount</c></see>.</param>
	/// <exception cref="ArgumentException">Number of colorants must match the number of space's components and value of each colorant must be greater than or equal to <c>0.0</c> and less than or equal to <c>1.0</c>.</exception>
	public PdfColor(PdfColorSpace space, params double[] colorants)
		: this(
			VerifySpace(space, colorants.Length, paramName: nameof(colorants)),
			PdfColorValue.Create(VerifyColorants(colorants), null, isInitial: true))
	{
	}

	/// <summary>
	/// Returns the space so it can be checked inline as the first constructor argument. Arguments
	/// are evaluated left to right, so this null check runs before later arguments read
	/// space.ColorantCount. Without a pattern, the space must not be a Pattern space. With a
	/// pattern, it must be one. In both cases, the count must equal ColorantCount exactly.
	/// </summary>
	private static PdfColorSpace VerifySpace(PdfColorSpace space, int colorantCount, PdfPattern? pattern = null, string? paramName = null)
	{
		if (space is null)
			throw new ArgumentNullException(nameof(space));

		if (pattern is null)
		{
			if (space.Family == PdfColorSpaceFamily.Pattern)
				throw new ArgumentException(Messages.InvalidColorSpaceCantBe(PdfColorSpaceFamily.Pattern), nameof(space));
		}
		else
		{
			if (space.Family != PdfColorSpaceFamily.Pattern)
				throw new ArgumentException(Messages.InvalidColorSpaceMustBe(space.Family, PdfColorSpaceFamily.Pattern));
		}

		if (colorantCount != space.ColorantCount)
			throw new ArgumentException(Messages.InvalidColorantCount(colorantCount, space), paramName);

		return space;
	}

	/// <summary>
	/// Each element must lie in 0.0..1.0, or PdfNumber.Verify throws. The same array instance is
	/// returned so the check fits inline in a constructor chain.
	/// </summary>
	private static double[] VerifyColorants(double[] colorants)
	{
		if (colorants is null)
			throw new ArgumentNullException(nameof(colorants));

		Array.ForEach(colorants, c => PdfNumber.Verify(c));
		return colorants;
	}

	/// <summary>
	/// When isColored is true, the pattern must be colored; when it is false, the pattern must be
	/// uncolored. The two-argument FromPattern passes true only when there are no colorants. For
	/// example, a Pattern space with ColorantCount 0 gets null colorants and needs a colored
	/// pattern.
	/// </summary>
	private static PdfPattern VerifyPattern(PdfPattern pattern, bool isColored)
	{
		if (pattern is null)
			throw new ArgumentNullException(nameof(pattern));

		if (isColored)
		{
			if (!pattern.IsColored)
				throw new ArgumentException("The pattern is uncolored.", nameof(pattern));
		}
		else
		{
			if (pattern.IsColored)
				throw new ArgumentException("The pattern is colored.", nameof(pattern));
		}

		return pattern;
	}

	/// <summary>
	/// Performs no validation. Callers must pass a value whose colorant count and pattern fit the
	/// space. Null arguments give the same fallbacks as a default PdfColor.
	/// </summary>
	internal PdfColor(PdfColorSpace space, PdfColorValue value)
	{
		this.space = space;
		this.value = value;
	}
	#endregion

	#region Properties

	/// <summary>
	/// Gets the color space.
	/// </summary>
	/// <remarks>
	/// Default value is <see cref="PdfColorSpace.DeviceGray"/> with initial value <c>0.0</c> (black).
	/// </remarks>
	public PdfColorSpace Space => space ?? PdfDeviceGrayColorSpace.Instance;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfColorValue Value => value ?? Space.InitialValue;

	/// <summary>
	/// Gets the <paramref name="colorantIndex">colorant value</paramref>, where value of colorant <c>N</c> is defined by element <c>N</c> of the array and <c>N</c> is index of the item <c>0..Space.ColorantCount - 1</c>.
	/// </summary>
	public double this[int colorantIndex]
	{
		get
		{
			// Read once, because Value recomputes the fallback on every access.
			var value = Value;

			// The bound is the value's own colorant count, not the space's.
			if (colorantIndex < 0 || colorantIndex >= value.ColorantCount)
				throw new ArgumentOutOfRangeException(GemBox.Messages.ArgumentOutOfRange(0, Space.ColorantCount - 1));

			return value[colorantIndex];
		}
	}

	/// <summary>
	/// Gets the pattern associated with color's <see cref="PdfColorSpace.Pattern">pattern space</see>.
	/// </summary>
	/// <value>The pattern associated with a color or <c>null</c> if color's <see cref="Space">space</see> is not <see cref="PdfColorSpace.Pattern">pattern space</see>.</value>
	public PdfPattern? Pattern => Value.Pattern;

	#endregion

	#region Methods

	/// <summary>
	/// Attempts to determine the color's RGB values, given three (out) parameters, which when the method returns <c>true</c>, will contain values between <c>0.0</c> and <c>1.0</c>.
	/// </summary>
	/// <param name="red">When this method returns <c>true</c>, contains the red value between <c>0.0</c> and <c>1.0</c> for the color if the conversion succeeded or <c>0.0</c> if the conversion did not succeed.  This parameter is passed uninitialized.</param>
	/// <param name="green">When this method returns <c>true</c>, contains the green value between <c>0.0</c> and <c>1.0</c> for the color if the conversion succeeded or <c>0.0</c> if the conversion did not succeed.  This parameter is passed uninitialized.</param>
	/// <param name="blue">When this method returns <c>true</c>, contains the blue value between <c>0.0</c> and <c>1.0</c> for the color if the conversion succeeded or <c>0.0</c> if the conversion did not succeed.  This parameter is passed uninitialized.</param>
	/// <returns><c>true</c> if current value could be converted to RGB and <paramref name="red"/>, <paramref name="green"/>, and <paramref name="blue"/> parameters were assigned with the converted value; otherwise, <c>false</c>.</returns>
	public bool TryGetRgb(out double red, out double green, out double blue)
	{
		// The space performs the conversion; whether it succeeds depends on the space.
		return Space.TryConvertToRgb(Value, out red, out green, out blue);
	}

	/// <summary>
	/// Same as TryGetRgb, but the space yields byte components.
	/// </summary>
	internal bool TryGetDeviceRgb(out byte red, out byte green, out byte blue)
	{
		return Space.TryConvertToDeviceRgb(Value, out red, out green, out blue);
	}

	/// <summary>
	/// Gets a text representation of the current PDF color.
	/// </summary>
	/// <returns>A string that represents the current PDF color.</returns>
	/// <remarks>
	/// This method is mostly intended for diagnostics.
	/// The format of the returned text representation might change between GemBox.Pdf versions.
	/// </remarks>
	public override string ToString()
		=> PdfColors.GetName(this) ?? Space.ToStringValue(Value);
		
	/// <summary>
	/// Returns a value that indicates whether this instance is equal to a specified PDF color.
	/// </summary>
	/// <param name="other">A PDF color to compare to this instance.</param>
	/// <returns><c>true</c> if the parameter has the same value as this instance; otherwise, <c>false</c>.</returns>
	public bool Equals(PdfColor other)
	{
		// Spaces are compared by reference, so two distinct space objects with the same definition
		// are unequal. Device colors made by the factories share one instance per family, so they
		// compare by colorant values alone.
		return ReferenceEquals(Space, other.Space) && Value.Equals(other.Value);
	}

	/// <inheritdoc/>
	/// <returns><c>true</c> if the parameter is a <see cref="PdfColor"/> structure and has the same value as this instance; otherwise, <c>false</c>.</returns>
	public override bool Equals(object? obj)
		=> obj is PdfColor other && Equals(other);

	/// <inheritdoc/>
	public override int GetHashCode()
		=> HashCode.Combine(Space.GetHashCode(), Value.GetHashCode());

	#endregion

	#region Operators

	/// <summary>
	/// Returns a value that indicates whether values of two <see cref="PdfColor"/> instances are equal.
	/// </summary>
	/// <param name="first">The first instance.</param>
	/// <param name="second">The second instance.</param>
	/// <returns><c>true</c> if the values of the two <see cref="PdfColor"/> instances are equal; otherwise, <c>false</c>.</returns>
	public static bool operator ==(PdfColor first, PdfColor second) => first.Equals(second);

	/// <summary>
	/// Returns a value that indicates whether values of two <see cref="PdfColor"/> instances are not equal.
	/// </summary>
	/// <param name="first">The first instance.</param>
	/// <param name="second">The second instance.</param>
	/// <returns><c>true</c> if the values of the two <see cref="PdfColor"/> instances are not equal; otherwise, <c>false</c>.</returns>
	public static bool operator !=(PdfColor first, PdfColor second) => !(first == second);

	#endregion

	#region Implementation

	/// <summary>
	/// Device-family colors are returned unchanged, and the provider's Document is never read for
	/// them. Other spaces and their values are cloned against the provider's document.
	/// </summary>
	internal PdfColor CloneIfNeeded(IPdfDocumentProvider documentProvider)
	{
		var space = Space;

		// Device spaces are read with no document lookup.
		if (space.IsDeviceFamily)
			return this;

		var document = documentProvider.Document;

		return new(
			space.CloneIfNeeded(document),
			Value.CloneIfNeeded(document));
	}

	/// <summary>
	/// Replaces both the space and the value in place with their clones for the given context.
	/// </summary>
	internal static void Clone(ref PdfColorSpace space, ref PdfColorValue value, PdfCloneContext context)
	{
		space = space.Clone(context);
		value = value.Clone(context);
	}

	/// <summary>
	/// TryGetValue reuses a PdfColorValue already held by the drawing color. Otherwise the
	/// components go through FromGray, FromRgb or FromCmyk, which throw when a component is outside
	/// 0.0..1.0. Any other drawing space type gives a default PdfColor, which reads as DeviceGray
	/// with its initial value.
	/// </summary>
	internal static PdfColor FromDrawingColor(Color color)
	{
		switch (color.Space.SpaceType)
		{
			case ColorSpaceType.Gray:
			{
				return color.TryGetValue(out PdfColorValue colorValue)
					? new(PdfDeviceGrayColorSpace.Instance, colorValue)
					: FromGray(color[0]);
			}
			case ColorSpaceType.Rgb:
			{
				return color.TryGetValue(out PdfColorValue colorValue)
					? new(PdfDeviceRGBColorSpace.Instance, colorValue)
					: FromRgb(color[0], color[1], color[2]);
			}
			case ColorSpaceType.Cmyk:
			{
				return color.TryGetValue(out PdfColorValue colorValue)
					? new(PdfDeviceCMYKColorSpace.Instance, colorValue)
					: FromCmyk(color[0], color[1], color[2], color[3]);
			}
			// Yields default, not an exception, for drawing space types other than gray, RGB and
			// CMYK.
			default:
			{
				return default;
			}
		}
	}

	/// <summary>
	/// Only the three device families carry their values across. Every other family, including
	/// Pattern, becomes a gray drawing color with no component values. The opacity is passed
	/// through unchanged in every case.
	/// </summary>
	internal Color ToDrawingColor(double opacity)
	{
		switch (Space.Family)
		{
			case PdfColorSpaceFamily.DeviceGray:
			{
				return new(ColorSpace.Gray, opacity, Value);
			}
			case PdfColorSpaceFamily.DeviceRGB:
			{
				return new(ColorSpace.Rgb, opacity, Value);
			}
			case PdfColorSpaceFamily.DeviceCMYK:
			{
				return new(ColorSpace.Cmyk, opacity, Value);
			}
			// Pattern and non-device spaces lose their colorants and pattern here.
			default:
			{
				return new(ColorSpace.Gray, opacity, (IList<double>?)null);
			}
		}
	}

	/// <summary>
	/// The element count alone selects the space: 1 gives DeviceGray, 3 gives DeviceRGB and 4 gives
	/// DeviceCMYK. Null, empty, 2-element and arrays with more than 4 elements return null.
	/// </summary>
	internal static PdfColor? FromArray(PdfArray? array)
	{
		if (array is null || array.Count == 0)
			return null;

		PdfColorSpace space;

		switch (array.Count)
		{
			case 1:
			case 3:
			case 4:
				space = array.Count == 1 ? PdfDeviceGrayColorSpace.Instance : (array.Count == 3 ? PdfDeviceRGBColorSpace.Instance : PdfDeviceCMYKColorSpace.Instance);
				// Reuses the PdfNumberCollection already attached to the array, if any. Otherwise
				// it wraps the array in a new one.
				return new(space, PdfColorValue.Create(array.AttachedObject as PdfNumberCollection ?? new PdfNumberCollection(array, null), null, isInitial: false));
			default:
				return null;
		}
	}

	/// <summary>
	/// Only device spaces can be written. Anything else throws ArgumentException. The array has one
	/// number per colorant in order, so FromGray(0.5) gives [0.5] and FromRgb(1, 0.5, 0) gives [1
	/// 0.5 0]. FromArray reads either back into the same family.
	/// </summary>
	internal PdfArray ToArray()
	{
		if (!Space.IsDeviceFamily)
			throw new ArgumentException("Color's space is not device color space (PdfColorSpace.DeviceGray, PdfColorSpace.DeviceRGB, or PdfColorSpace.DeviceCMYK).");

		var value = Value;
		// Sized to the colorant count so the loop adds exactly that many numbers.
		var array = PdfArray.Create(value.ColorantCount);
		for (int i = 0; i < value.ColorantCount; i++)
			array.Add(PdfNumber.Create(value[i]));
		return array;
	}

	#endregion
}

/*
 * Lab color space read from a PDF array whose second element is the parameter dictionary. The
 * constructor registers the new object as the array's parsed value. Ranges, the default color and
 * the Lab-to-XYZ transform all come from that dictionary. The default color and the transform are
 * computed on first use and then kept in fields, and TryConvert feeds components through that
 * transform to get XYZ.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class LabColorSpace : ColorSpace3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfArray array;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColorComponents defaultColor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LabToXyzTransform calculator;

	internal LabColorSpace(PdfArray array)
	{
		this.array = array;
		this.array.ParsedValue = this;
	}

	/// <summary>
	/// This key is marked required; the next two keys are optional.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor WhitePointKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864696471), PdfObjectType2.Array, 156, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor BlackPointKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864696488), PdfObjectType2.Array, 156, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor RangeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864696717), PdfObjectType2.Array, 156, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

	/// <summary>
	/// L always spans 0 to 100, and a and b default to -100 to 100.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ComponentKind[] DefaultRange = new ComponentKind[]
	{
		new ComponentKind(0d, 100d, true),
		new ComponentKind(-100d, 100d, true),
		new ComponentKind(-100d, 100d, true),
	};

	[SpecialName]
	public override ColorSpaceKind Kind()
	{
		return ColorSpaceKind.Lab;
	}

	[SpecialName]
	public override int ComponentCount()
	{
		return 3;
	}

	[SpecialName]
	internal override ComponentKind[] GetRanges()
	{
		// A Range array, when present, supplies only a and b. For example, [-50 50 -60 60] gives L
		// 0..100, a -50..50 and b -60..60. It must hold at least four numbers.
		IList<double> ranges = ColorSpace3.GetNumbers(GetDictionary(), RangeKey);

		if (ranges == null)
		{
			// This returns the shared static array, so a change to its entries would affect every
			// instance.
			return DefaultRange;
		}

		return new ComponentKind[] { DefaultRange[0], new ComponentKind(ranges[0], ranges[1], true), new ComponentKind(ranges[2], ranges[3], true) };
	}

	[SpecialName]
	internal override ColorComponents GetColorTransform()
	{
		// Computed once, so later edits to the dictionary's range are not reflected.
		if (defaultColor == null)
		{
			var range = GetRanges();
			var c0 = ColorSpace3.Clamp(0d, range[0]);
			var c1 = ColorSpace3.Clamp(0d, range[1]);
			var c2 = ColorSpace3.Clamp(0d, range[2]);

			// When all three clamped values are zero, the shared DefaultComponents object is used
			// instead of a new LabComponents.
			defaultColor = (c0 != 0d || c1 != 0d || c2 != 0d)
				? (ColorComponents)new LabComponents(c0, c1, c2)
				: ColorSpaces.DefaultComponents;
		}

		return defaultColor;
	}

	[SpecialName]
	internal override Operand GetPdfObject()
	{
		return array;
	}

	internal override DataSource2 Source
	{
		get
		{
			return array;
		}
	}

	private PdfDictionary GetDictionary()
	{
		return (PdfDictionary)array.GetElement(1, ColorSpace3.DictionaryDescriptor);
	}

	internal LabToXyzTransform GetCalculator()
	{
		if (calculator == null)
		{
			// The array is loaded before its dictionary element is fetched.
			array.EnsureLoaded();

			var dictionary = GetDictionary();
			// A missing black point falls back to whatever ColorVector.FromListOrDefault returns
			// for null.
			calculator = new LabToXyzTransform(
				new ColorVector(ColorSpace3.GetNumbers(dictionary, WhitePointKey)),
				ColorVector.FromListOrDefault(ColorSpace3.GetNumbers(dictionary, BlackPointKey)),
				GetRanges());
		}

		return calculator;
	}

	internal override bool TryConvert(ColorComponents components, out double x, out double y, out double z)
	{
		var cc = GetCalculator();
		// Only the first three components are used. ApplyComponents works on the vector by
		// reference before conversion, and the method reports success in every case.
		var color = new ColorVector(components[0], components[1], components[2]);
		cc.ApplyComponents(ref color);
		var value = cc.ConvertToXyz(color);

		x = value.X;
		y = value.Y;
		z = value.Z;
		return true;
	}

	internal override string GetComponentName(int index)
	{
		switch (index)
		{
			case 0:
				return ResourceStrings.GetString(-1864696739);
			case 1:
				return ResourceStrings.GetString(-1864696764);
			case 2:
				return ResourceStrings.GetString(-1864696757);
			default:
				// An index outside 0 to 2 gives an empty name, not an exception.
				return string.Empty;
		}
	}
}

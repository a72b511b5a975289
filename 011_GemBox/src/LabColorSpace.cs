/*
 * Represents a Lab color space built from a PDF array whose second item is a parameter dictionary
 * holding WhitePoint, BlackPoint and Range. It reports three components named L, a and b and
 * derives a range for each component from Range. Lab values are converted to RGB through a
 * ColorConverter built once from those parameters. The initial color and the converter are both
 * cached on first use.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class LabColorSpace : ColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly VersionedName WhitePointInfo = new VersionedName("WhitePoint", PdfObjectType.Array, 156, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly VersionedName BlackPointInfo = new VersionedName("BlackPoint", PdfObjectType.Array, 156, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly VersionedName RangeInfo = new VersionedName("Range", PdfObjectType.Array, 156, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly DecodeRange[] DefaultRanges = new DecodeRange[] { new DecodeRange(0, 100, true), new DecodeRange(-100, 100, true), new DecodeRange(-100, 100, true) };

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PdfArray source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	Color3 deviceInitialColour;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColorConverter transform;

	internal LabColorSpace(PdfArray source)
	{
		this.source = source;

		this.source.Owner = this;
	}

	[SpecialName]
	public override ColorSpaceKind GetValue() => ColorSpaceKind.Lab;

	[SpecialName]
	public override int GetComponentCount() => 3;

	[SpecialName]
	internal override DecodeRange[] GetDefaultRanges()
	{
		// When Range is present, L keeps its fixed 0 to 100 range while a and b take entries 0–1
		// and 2–3 of Range; otherwise the shared static DefaultRanges array is returned, so
		// callers must not modify it.
		IList<double> userRange = GetNumbers(GetParameters(), RangeInfo);

		return userRange != null ? new DecodeRange[]
		{
			DefaultRanges[0],
			new(userRange[0], userRange[1], true),
			new(userRange[2], userRange[3], true)
		} : DefaultRanges;
	}

	[SpecialName]
	internal override Color3 GetComponents()
	{
		if (deviceInitialColour == null)
		{
			// Zero is run through Clamp against each range; a new RgbColor3 is made only if some
			// result is nonzero, otherwise the shared Zero3 is cached.
			var range = GetDefaultRanges();

			var lStar = Clamp(0, range[0]);
			var aStar = Clamp(0, range[1]);
			var bStar = Clamp(0, range[2]);

			deviceInitialColour = (lStar != 0 || aStar != 0 || bStar != 0) ?
				new RgbColor3(lStar, aStar, bStar) : ColorDefaults.Zero3;
		}

		return deviceInitialColour;
	}

	[SpecialName]
	internal override PdfValue GetColorSpaceName() => source;

	internal override ObjectSource Source => source;

	/// <summary>
	/// Item 1 of the source array is read as the parameter dictionary.
	/// </summary>
	PdfDictionary GetParameters() => (PdfDictionary)source.GetItem(1, ColorSpace.DictionaryEntry);

	internal ColorConverter GetConverter()
	{
		if (transform == null)
		{
			// The source array is locked deeply before its parameters are read, and the converter
			// built from them is reused for every later conversion.
			source.LockDeep();

			PdfDictionary parameters = GetParameters();

			transform = new ColorConverter(
				new Color2(GetNumbers(parameters, WhitePointInfo)),
				Color2.FromList(GetNumbers(parameters, BlackPointInfo)),
				GetDefaultRanges());
		}

		return transform;
	}

	internal override bool TryGetRgb(Color3 source, out double rc, out double gc, out double bc)
	{
		ColorConverter transform = GetConverter();
		// The three input components are copied into a Color2, normalized in place and then
		// converted; the method always reports success.
		Color2 normalizedSource = new(source[0], source[1], source[2]);

		transform.Normalize(ref normalizedSource);
		Color2 normalizedRes = transform.Convert(normalizedSource);

		rc = normalizedRes.A;
		gc = normalizedRes.B;
		bc = normalizedRes.C;
		return true;
	}

	internal override string GetComponentName(int index)
	{
		switch (index)
		{
			case 0: return "L";
			case 1: return "a";
			case 2: return "b";
			default: return string.Empty;
		}
	}
}

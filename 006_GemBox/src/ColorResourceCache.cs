/*
 * Reads and writes five optional color entries (blend, fill, stroke, shadow, highlight) in a
 * dictionary stored under one key of the session's resources. Every accessor looks that dictionary
 * up again through GetColorDictionary, so nothing is cached here. Setters create the dictionary on
 * the first write, accept only DeviceRGB colors, and drop the dictionary once its last entry is
 * removed.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ColorResourceCache : CidSystemInfoBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CacheSession session;

	/// <summary>
	/// The session supplies the resource dictionary that holds the color dictionary, and it is read
	/// on every access.
	/// </summary>
	internal ColorResourceCache(CacheSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// This key finds the color dictionary within the session resources; the other five descriptors
	/// name array entries inside that dictionary.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ColorsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865029157), PdfObjectType2.Dictionary, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor BlendColorKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864905380), PdfObjectType2.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor FillColorKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864738860), PdfObjectType2.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor StrokeColorKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864738865), PdfObjectType2.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ShadowColorKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864739266), PdfObjectType2.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor HighlightColorKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864739284), PdfObjectType2.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional);

	/// <summary>
	/// The cast passes null through, so callers must allow for a missing dictionary; a value of
	/// another type makes the cast throw.
	/// </summary>
	private PdfDictionary GetColorDictionary()
	{
		return (PdfDictionary)session.GetResources().GetInheritableValue(ColorsKey);
	}

	/// <summary>
	/// Both Source and GetResources expose the color dictionary itself, not the session resources
	/// that contain it.
	/// </summary>
	internal override DataSource2 Source
	{
		get
		{
			return GetColorDictionary();
		}
	}

	[SpecialName]
	internal override PdfDictionary GetResources()
	{
		return GetColorDictionary();
	}

	public ColorValue4? GetBlendColor()
	{
		return GetColor(BlendColorKey);
	}

	public void SetBlendColor(ColorValue4? value)
	{
		SetColor(BlendColorKey, value);
	}

	public ColorValue4? GetFillColor()
	{
		return GetColor(FillColorKey);
	}

	public void SetFillColor(ColorValue4? value)
	{
		SetColor(FillColorKey, value);
	}

	public ColorValue4? GetStrokeColor()
	{
		return GetColor(StrokeColorKey);
	}

	public void SetStrokeColor(ColorValue4? value)
	{
		SetColor(StrokeColorKey, value);
	}

	public ColorValue4? GetShadowColor()
	{
		return GetColor(ShadowColorKey);
	}

	public void SetShadowColor(ColorValue4? value)
	{
		SetColor(ShadowColorKey, value);
	}

	public ColorValue4? GetHighlightColor()
	{
		return GetColor(HighlightColorKey);
	}

	public void SetHighlightColor(ColorValue4? value)
	{
		SetColor(HighlightColorKey, value);
	}

	private ColorValue4? GetColor(PdfKeyDescriptor key)
	{
		// When no color dictionary exists, the ?. operator passes null to FromComponents, so
		// reading a color never creates the dictionary.
		return ColorValue4.FromComponents((PdfArray)GetColorDictionary()?.GetInheritableValue(key));
	}

	private void SetColor(PdfKeyDescriptor key, ColorValue4? value)
	{
		PdfDictionary dictionary = GetColorDictionary();
		// A null value means delete. Count is checked only after Remove succeeds, and an emptied
		// dictionary is removed from the resources so no empty container is left behind.
		if (!value.HasValue)
		{
			if (dictionary != null && dictionary.Remove(key.GetName()) && dictionary.Count == 0)
			{
				session.GetResources().Remove(ColorsKey.GetName());
			}
			return;
		}
		ColorValue4 color = value.GetValueOrDefault();
		ColorSpace3 colorSpace = color.GetColorSpace();
		// The color space is checked before any dictionary is created, so a rejected color leaves
		// the resources unchanged.
		if (colorSpace.GetKind() != ColorSpaceKind.DeviceRGB)
		{
			throw new ArgumentException(ErrorFactory.ColorSpaceMismatch(colorSpace.GetKind(), ColorSpaceKind.DeviceRGB));
		}
		if (dictionary == null)
		{
			// On the first write the dictionary is created with room for one entry and attached to
			// the resources before the color is stored in it.
			session.GetResources().SetInheritableValue(ColorsKey, dictionary = PdfDictionary.Create(1));
		}
		dictionary.SetInheritableValue(key, color.ToArray());
	}
}

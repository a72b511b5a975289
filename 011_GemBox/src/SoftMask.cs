/*
 * Wraps a PDF dictionary that describes a soft mask: its mode (alpha or luminosity), the group it
 * refers to, an optional backdrop colour and an optional transfer function. The static constructor
 * sets up the interned names, the two allowed modes and the typed keys. It also registers a
 * factory, so dictionaries read elsewhere come back as SoftMask objects. Every getter and setter
 * reads or writes entries of the one wrapped dictionary.
 */
using System;

internal sealed partial class SoftMask : ObjectBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly PdfValue TypeName;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly PdfValue SubtypeName;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfObjectType2[] AllowedModes;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName GroupKey;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName BackdropKey;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName TransferFunctionKey;

	static SoftMask()
	{
		TypeName = BinarySequence.Intern(StringTable.GetString(-1060876698));
		SubtypeName = BinarySequence.Intern(StringTable.GetString(-1061016479));
		AllowedModes = new PdfObjectType2[2]
		{
			PdfObjectType2.Alpha,
			PdfObjectType2.Luminosity
		};
		// The group key expects a stream and is marked required. The backdrop and transfer
		// function keys are optional and expect an array and a function respectively.
		GroupKey = new VersionedName(StringTable.GetString(-1060730250), PdfObjectType.Stream, 355, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));
		BackdropKey = new VersionedName(StringTable.GetString(-1060961508), PdfObjectType.Array, 355, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));
		TransferFunctionKey = new VersionedName(StringTable.GetString(-1061095871), PdfObjectType.Function, 355, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));
		ObjectSource.Register(PdfObjectFactory.ForDictionary<SoftMask>((PdfDictionary d) => new SoftMask(d)));
	}

	/// <summary>
	/// Builds a fresh dictionary: luminosity true gives the Luminosity mode and false gives Alpha,
	/// and the group entry is then written.
	/// </summary>
	public SoftMask(FormField group, bool luminosity)
		: this(PdfDictionary.Create(2))
	{
		SetMode(luminosity ? PdfObjectType2.Luminosity : PdfObjectType2.Alpha);
		SetGroup(group);
	}

	private SoftMask(PdfDictionary d)
	{
		dictionary = d;
		// Owner links the dictionary back to this wrapper. Every construction path runs this
		// constructor, the registered factory included.
		dictionary.Owner = this;
	}

	internal override ObjectSource Source => dictionary;

	internal override PdfDictionary GetDictionary()
	{
		return dictionary;
	}

	/// <summary>
	/// Subtype reads and writes are limited to AllowedModes, that is Alpha and Luminosity.
	/// </summary>
	internal override PdfObjectType2 GetMode()
	{
		return PdfObjectHelper.GetSubtype(this, true, true, AllowedModes);
	}

	internal override void SetMode(PdfObjectType2 mode)
	{
		PdfObjectHelper.SetSubtype(this, mode, true, true, AllowedModes);
	}

	public bool IsLuminosity()
	{
		return GetMode() == PdfObjectType2.Luminosity;
	}

	internal void SetLuminosity(bool luminosity)
	{
		SetMode(luminosity ? PdfObjectType2.Luminosity : PdfObjectType2.Alpha);
	}

	public void SetGroup(FormField group)
	{
		// The group is stored as an indirect reference to its dictionary, not as an inline copy.
		dictionary.SetValue(GroupKey, group.GetDictionary().GetIndirectReference());
	}

	/// <summary>
	/// In luminosity mode the colour space comes from the group's annotation group, and the colour
	/// space's own components stand in when the backdrop array yields none. In alpha mode the array
	/// is parsed alone, and a null result from FromArray gives the default ColorSpecification2.
	/// </summary>
	public ColorSpecification2 GetBackdrop()
	{
		PdfArray backdrop = (PdfArray)dictionary.GetValue(BackdropKey);
		if (IsLuminosity())
		{
			ColorSpace colorSpace = ((ColorSpaceResource)GetGroup().GetAnnotationGroup()).ColorSpace;
			return new ColorSpecification2(colorSpace, Color3.ReadComponents(backdrop) ?? colorSpace.GetComponents());
		}
		return ColorSpecification2.FromArray(backdrop).GetValueOrDefault();
	}

	public void SetBackdrop(ColorSpecification2 value)
	{
		Color3 color = value.GetColor();
		// An empty colour is written as null, not as an empty array.
		dictionary.SetValue(BackdropKey, color.IsEmpty() ? null : color.ToArray());
	}

	public Colorant TransferFunction
	{
		// A name value yields null, as does anything other than a dictionary or stream. Only
		// dictionary and stream values are wrapped with Colorant.Create.
		get
		{
			PdfValue value = TransferFunctionObject;
			if (value is BinarySequence)
			{
				return null;
			}
			if (value is PdfDictionary functionDictionary)
			{
				return Colorant.Create(functionDictionary);
			}
			if (value is PdfStream functionStream)
			{
				return Colorant.Create(functionStream);
			}
			return null;
		}
		set
		{
			dictionary.SetValue(TransferFunctionKey, value != null ? value.GetDictionary().ToDataNode().GetEditableVersion(false) : null);
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal PdfValue TransferFunctionObject
	{
		get
		{
			return dictionary.GetValue(TransferFunctionKey);
		}
		set
		{
			dictionary.SetValue(TransferFunctionKey, value?.Clone());
		}
	}
}

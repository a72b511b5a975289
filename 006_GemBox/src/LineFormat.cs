/*
 * Wraps a PDF dictionary that selects an Alpha or Luminosity subtype and holds a required group
 * entry taking a stream, plus optional backdrop array and function entries. The static constructor
 * interns two keys, builds the entry descriptors and registers a factory so that DataSource2 can
 * wrap existing dictionaries as LineFormat. The private constructor links the dictionary back to
 * its wrapper through Owner. All reads and writes go through that dictionary's inheritable-value
 * accessors.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Document;

internal sealed partial class LineFormat : CidSystemInfoBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly Operand SoftMaskKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly Operand GroupKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly AccessFlags[] subtypes;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor groupEntry;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor backdropEntry;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor transferEntry;

	static LineFormat()
	{
		SoftMaskKey = Utf8Sequence.Intern(ResourceStrings.GetString(-1865414120));
		GroupKey = Utf8Sequence.Intern(ResourceStrings.GetString(-1865141140));
		// The order of this array is the option list passed to GetRadioValue and SetRadioValue.
		subtypes = new AccessFlags[] { AccessFlags.Alpha, AccessFlags.Luminosity };
		groupEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1865224156), PdfObjectType2.Stream, 355, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));
		backdropEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088596), PdfObjectType2.Array, 355, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
		transferEntry = new PdfKeyDescriptor(ResourceStrings.GetString(-1864706491), PdfObjectType2.Function, 355, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
		DataSource2.RegisterFactory(TypeFactory.Create<LineFormat>(new Func<PdfDictionary, LineFormat>(source => new LineFormat(source))));
	}

	public LineFormat(FormXObject group, bool luminosity)
		: this(PdfDictionary.CreateIndirect(2))
	{
		// The subtype is set before the group, and false gives Alpha.
		SetExtraFlags(luminosity ? AccessFlags.Luminosity : AccessFlags.Alpha);
		SetSourceGroup(group);
	}

	private LineFormat(PdfDictionary source)
	{
		dictionary = source;
		dictionary.Owner = this;
	}

	internal override DataSource2 Source => dictionary;

	internal override PdfDictionary AsDictionary()
	{
		return dictionary;
	}

	internal override AccessFlags GetExtraFlags()
	{
		return AnnotationExtensions.GetRadioValue(this, true, true, subtypes);
	}

	internal override void SetExtraFlags(AccessFlags value)
	{
		AnnotationExtensions.SetRadioValue(this, value, true, true, subtypes);
	}

	public bool IsLuminosity()
	{
		// Anything GetExtraFlags returns other than Luminosity counts as false.
		return GetExtraFlags() == AccessFlags.Luminosity;
	}

	internal void SetSoftMaskSubtype(bool luminosity)
	{
		SetExtraFlags(luminosity ? AccessFlags.Luminosity : AccessFlags.Alpha);
	}

	public void SetSourceGroup(FormXObject group)
	{
		dictionary.SetInheritableValue(groupEntry, group.AsDictionary().GetRawStream());
	}

	public ColorValue4 GetBackdropColor()
	{
		PdfArray array = (PdfArray)(object)dictionary.GetInheritableValue(backdropEntry);
		// For Luminosity, the components are read in the color space of the source group's
		// transparency group, falling back to that space's initial components when the array
		// yields none. Otherwise FromComponents is used, and a null result becomes the default
		// ColorValue4.
		if (IsLuminosity())
		{
			ColorSpace3 colorSpace = ((TransparencyGroup)(object)GetSourceGroup().GetGroup()).ColorSpace;
			return new ColorValue4(colorSpace, ColorComponents.CreateFromArray(array) ?? colorSpace.GetInitialComponents());
		}
		return ColorValue4.FromComponents(array).GetValueOrDefault();
	}

	public void SetBackdropColor(ColorValue4 color)
	{
		ColorComponents components = color.GetComponents();
		// Named components are not stored as an array; null is passed instead.
		dictionary.SetInheritableValue(backdropEntry, components.IsNamed() ? null : components.ToPdfArray());
	}

	public FunctionItem MaskGroup
	{
		get
		{
			Operand value = RawMaskObject;
			// A Utf8Sequence value, or any type other than a dictionary or DecodeContext2, gives
			// null; those two types are wrapped by FunctionItem.Create.
			if (value is Utf8Sequence)
			{
				return null;
			}
			if (value is PdfDictionary functionDictionary)
			{
				return FunctionItem.Create(functionDictionary);
			}
			if (value is DecodeContext2 decodeContext)
			{
				return FunctionItem.Create(decodeContext);
			}
			return null;
		}
		set
		{
			dictionary.SetInheritableValue(transferEntry, value?.AsDictionary().ResolveStream().ToOperand(false));
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal Operand RawMaskObject
	{
		get
		{
			return dictionary.GetInheritableValue(transferEntry);
		}
		set
		{
			dictionary.SetInheritableValue(transferEntry, value?.Clone());
		}
	}
}

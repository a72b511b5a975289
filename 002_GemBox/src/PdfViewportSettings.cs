/*
 * Wraps a PDF dictionary as a typed object with four optional entries, described by static
 * descriptors. The static constructor builds those descriptors and registers a factory, so
 * dictionaries of this kind come back as this type. Setters store null for the default value,
 * which removes the entry, so only non-default settings reach the file. The center is kept as a
 * two-number array and read back as DefaultCenter (0.5, 0.5) when that array is absent.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed partial class PdfViewportSettings : PdfObject
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly PdfPoint DefaultCenter;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor scaleConditionDescriptor;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor hiddenDescriptor;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor centerDescriptor;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor flagDescriptor;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfName hiddenName;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfNumber halfValue;

	static PdfViewportSettings()
	{
		// GetPoint returns this when no center array exists, and SetPoint compares against it to
		// decide whether the array is dropped.
		DefaultCenter = new PdfPoint(0.5, 0.5);
		scaleConditionDescriptor = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898168196), PdfObjectType2.Name, 471, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		hiddenDescriptor = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417265), PdfObjectType2.Name, 471, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		centerDescriptor = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898418153), PdfObjectType2.Array, 471, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		flagDescriptor = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898168253), PdfObjectType2.Boolean, 471, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		hiddenName = PdfName.bosv(ResourceStrings.ResolveString(1898418153));
		halfValue = PdfNumber.Create(0.5);

		// Registration happens once, the first time the type is used.
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfViewportSettings>(dictionary => new PdfViewportSettings(dictionary)));
	}

	private PdfViewportSettings(PdfDictionary dictionary)
	{
		aigt = dictionary;
		// Links the dictionary back to this wrapper through State.
		aigt.State = this;
	}

	internal static PdfViewportSettings Create()
	{
		return new PdfViewportSettings(PdfDictionary.Create());
	}

	internal override PdfBasicCollection Source => aigt;

	[System.Runtime.CompilerServices.SpecialName]
	internal override PdfDictionary GetDictionary()
	{
		return aigt;
	}

	public void SetScaleCondition(PdfScaleCondition value)
	{
		// Zero stores null and removes the entry; any other value is stored as the name
		// EnumHelper.ayvo gives for it.
		aigt.SetEntry(scaleConditionDescriptor, value != 0 ? EnumHelper.ayvo<PdfScaleCondition>(value) : null);
	}

	public void SetHidden(bool value)
	{
		// True removes the entry; false writes hiddenName.
		aigt.SetEntry(hiddenDescriptor, value ? null : hiddenName);
	}

	private void SetCenterArray(PdfArray array)
	{
		aigt.SetEntry(centerDescriptor, array);
	}

	private PdfArray GetOrCreateCenterArray()
	{
		PdfArray array = aigz();
		if (array != null)
		{
			// An array that is an indirect object is cloned and the clone put in its place, so the
			// edits SetPoint makes never reach the shared object.
			if (array.Indirect != null)
			{
				SetCenterArray(array = array.Clone(true));
			}
		}
		else
		{
			// A missing array is created holding the default 0.5, 0.5, so indices 0 and 1 exist
			// before SetPoint assigns them.
			SetCenterArray(array = PdfArray.Create(2));
			array.Add(halfValue);
			array.Add(halfValue);
		}

		return array;
	}

	public PdfPoint GetPoint()
	{
		PdfArray array = aigz();
		if (array == null)
		{
			return DefaultCenter;
		}

		// Needs at least two elements, both PdfNumber; any other element type makes the cast
		// throw.
		return new PdfPoint(((PdfNumber) array[0]).Value, ((PdfNumber) array[1]).Value);
	}

	public void SetPoint(PdfPoint point)
	{
		PdfArray array = GetOrCreateCenterArray();
		array[0] = PdfNumber.Create(point.X);
		array[1] = PdfNumber.Create(point.Y);
		// The point is written first, and the whole entry is then removed if it equals the
		// default. For example, (0.5, 0.5) leaves no center entry, while (0.2, 0.5) leaves the
		// array [0.2 0.5].
		if (point == DefaultCenter)
		{
			SetCenterArray(null);
		}
	}

	public void SetBooleanFlag(bool value)
	{
		// False removes the entry instead of writing PdfBoolean.False.
		aigt.SetEntry(flagDescriptor, value ? PdfBoolean.True : null);
	}

	public bool IsCenterDefault()
	{
		// True only when aigv is 0, aigx is true, the center equals DefaultCenter and aihe is
		// false.
		return aigv() == 0 && aigx() && GetPoint() == DefaultCenter && !aihe();
	}
}

/*
 * Wraps a PdfDictionary as a CidSystemInfoBase whose mode, state, center point and checked entries
 * are written as null when set to their defaults. The static constructor registers a factory with
 * DataSource2 so dictionaries can be wrapped as this type. Each instance marks itself in its
 * dictionary's cyty. IsDefaultState checks all four values against those defaults.
 */
using System;
using System.Diagnostics;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

internal sealed partial class WidgetAnnotation : CidSystemInfoBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly Point2D CenterPoint = new Point2D(0.5, 0.5);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ModeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697148), PdfObjectType2.Name, 471, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor StateKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222272), PdfObjectType2.Name, 471, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor CenterKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222029), PdfObjectType2.Array, 471, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor CheckedKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697141), PdfObjectType2.Boolean, 471, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Utf8Sequence StateName = Utf8Sequence.Intern(ResourceStrings.GetString(-1865222029));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly NumericObject HalfValue = NumericObject.Create(0.5);

	static WidgetAnnotation()
	{
		DataSource2.bnmd(TypeFactory.axri<WidgetAnnotation>(new Func<PdfDictionary, WidgetAnnotation>(source => new WidgetAnnotation(source))));
	}

	private WidgetAnnotation(PdfDictionary aDictionary)
	{
		dictionary = aDictionary;
		dictionary.cyty = this;
	}

	internal static WidgetAnnotation Create()
	{
		return new WidgetAnnotation(PdfDictionary.Create());
	}

	internal override DataSource2 Source
	{
		get
		{
			return dictionary;
		}
	}

	internal override PdfDictionary Dictionary
	{
		get
		{
			return dictionary;
		}
	}

	public void SetMode(HighlightMode2 aValue)
	{
		// A zero mode is written as null, leaving it at its default.
		dictionary.SetInheritableValue(ModeKey, aValue != 0 ? EnumConverter.aqzf<HighlightMode2>(aValue) : null);
	}

	public void SetState(bool aValue)
	{
		// Inverted: true writes null and false writes StateName, so true is the default.
		dictionary.SetInheritableValue(StateKey, aValue ? null : StateName);
	}

	private void SetCenterArray(PdfArray aValue)
	{
		dictionary.SetInheritableValue(CenterKey, aValue);
	}

	private PdfArray GetOrCreateCenterArray()
	{
		PdfArray array = GetCenterArray();

		if (array != null)
		{
			// An existing array with a non-null czfj is replaced by cdlc(true) and stored, so the
			// edits in SetCenter go to the new array; an absent array starts as [0.5, 0.5].
			if (array.czfj != null)
				SetCenterArray(array = array.cdlc(true));
		}
		else
		{
			SetCenterArray(array = PdfArray.cdkw(2));
			array.Add(HalfValue);
			array.Add(HalfValue);
		}

		return array;
	}

	public Point2D GetCenter()
	{
		PdfArray array = GetCenterArray();

		// No array means the default (0.5, 0.5); entries 0 and 1 are cast to NumericObject, so
		// other entry types throw InvalidCastException.
		if (array == null)
			return CenterPoint;

		return new Point2D(((NumericObject)array[0]).GetValue(), ((NumericObject)array[1]).GetValue());
	}

	public void SetCenter(Point2D aValue)
	{
		PdfArray array = GetOrCreateCenterArray();

		array[0] = NumericObject.Create(aValue.X);
		array[1] = NumericObject.Create(aValue.Y);

		// Setting the default center drops the array again, so (0.5, 0.5) leaves no stored array.
		if (aValue == CenterPoint)
			SetCenterArray(null);
	}

	public void SetChecked(bool aValue)
	{
		dictionary.SetInheritableValue(CheckedKey, aValue ? BoolFlag.GetTrue() : null);
	}

	public bool IsDefaultState()
	{
		// Matches the values the setters store as null: mode 0, state true, center (0.5, 0.5), not
		// checked.
		return GetMode() == 0 && GetState() && GetCenter() == CenterPoint && !IsChecked();
	}
}

#pragma warning restore 1591 // Missing XML comment for publicly visible type or member

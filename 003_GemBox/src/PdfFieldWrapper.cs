/*
 * Typed view of a PDF dictionary with three optional entries, a number, a name and an array, each
 * described by a static ValueDescriptor. Each setter writes through atas.araz and passes null when
 * the value is its default: 1.0, a null style, or defaultArray. IsDefault tests atau(), ataw() and
 * atay() against the same three defaults. Create makes a new dictionary and sets the array to
 * EmptyVector.zgn.
 */
using System.Diagnostics;

internal sealed partial class PdfFieldWrapper : EncodingBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor numberDescriptor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor nameDescriptor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor arrayDescriptor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly FontDescriptor2 defaultArray;

	static PdfFieldWrapper()
	{
		numberDescriptor = new ValueDescriptor(StringTable.GetLabel(-535600598), ObjectType.Number, 394, PdfVersion.PDF_1_0, PdfRequirement.Optional);
		nameDescriptor = new ValueDescriptor(StringTable.GetLabel(-535600630), ObjectType.Name, 395, PdfVersion.PDF_1_0, PdfRequirement.Optional);
		arrayDescriptor = new ValueDescriptor(StringTable.GetLabel(-535600462), ObjectType.Array, 395, PdfVersion.PDF_1_0, PdfRequirement.Optional);
		defaultArray = new FontDescriptor2(0.0, new double[1] { 3.0 });
		// Registers with ObjectCollectionBase a factory that wraps an existing dictionary through
		// the private constructor.
		ObjectCollectionBase.RegisterHelper(ControlFactories.shx<PdfFieldWrapper>((PdfDictionary2 dictionary) => new PdfFieldWrapper(dictionary)));
	}

	private PdfFieldWrapper(PdfDictionary2 dictionary)
	{
		atas = dictionary;
		// Links the dictionary back to this wrapper.
		atas.Parent = this;
	}

	internal static PdfFieldWrapper Create()
	{
		PdfFieldWrapper wrapper = new PdfFieldWrapper(PdfDictionary2.araa());
		wrapper.SetArray(EmptyVector.zgn);
		return wrapper;
	}

	internal override ObjectCollectionBase Source => atas;

	internal override PdfDictionary2 GetDictionary()
	{
		return atas;
	}

	public void SetNumber(double value)
	{
		object arg = ((value != 1.0) ? NumericLiteral.Create(value) : null);
		atas.araz(numberDescriptor, arg);
	}

	public void SetName(BorderStyle? value)
	{
		object arg;
		if (value == null)
		{
			arg = null;
		}
		else
		{
			BorderStyle? style = value;
			arg = ColorConverter.aroc(style.GetValueOrDefault());
		}
		atas.araz(nameDescriptor, arg);
	}

	public void SetArray(FontDescriptor2 value)
	{
		PdfArray2 array;
		// Double negative: null when value equals defaultArray under FontDescriptor2's !=
		// operator; otherwise ayju(), or a new bxjh() array when that is null.
		if (!(value != defaultArray))
		{
			array = null;
		}
		else
		{
			array = value.ayju() ?? PdfArray2.bxjh();
		}
		atas.araz(arrayDescriptor, array);
	}

	public bool IsDefault()
	{
		if (atau() == 1.0 && !ataw().HasValue)
		{
			return atay() == defaultArray;
		}
		return false;
	}
}

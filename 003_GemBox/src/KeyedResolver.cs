/// <summary>
/// Converts between PDF object values and KeyValue wrappers for the pattern descriptor. A stream is
/// read through its dictionary and any other value is cast to a dictionary. Converting back returns
/// the wrapped dictionary as a value. FormatKey checks a value at an argument index. It returns a
/// type mismatch message when the value is neither a dictionary nor a stream. It returns null only
/// when the flag read from the dictionary is None or Pattern, and a value mismatch message in every
/// other case.
/// </summary>
internal sealed class KeyedResolver : ConverterBase<KeyValue>
{
	internal KeyedResolver(BindingContext context) : base(context, BindingContext.PatternDescriptor)
	{
	}

	protected override ValueDescriptor GetHelper() => BindingContext.PatternDescriptor;

	protected override string Describe(KeyValue value) => StringTable.GetLabel(-535600614);

	private protected override KeyValue ToTarget(Value2 value)
	{
		return KeyValue.FromDictionary(value.GetUnderlying() == PdfObjectType.Stream ? ((ExpressionBase)value).GetDictionary() : (PdfDictionary2)value);
	}

	private protected override Value2 GetSource(KeyValue value)
	{
		return value.GetDictionary().AsValue();
	}

	protected override string FormatKey(Value2 value, int index)
	{
		PdfObjectType type = value.GetUnderlying();
		if (type != PdfObjectType.Dictionary && type != PdfObjectType.Stream)
			return StringFormatter.FormatTypeMismatch(index, GetHelper().GetName(), EnumNames.GetName(value.GetUnderlying()), EnumNames.GetName(ObjectType.Dictionary | ObjectType.Stream));

		CryptParams? flag = PdfObjectExtensions.ReadDictionaryFlag(value.GetUnderlying() == PdfObjectType.Stream ? ((ExpressionBase)value).GetDictionary() : (PdfDictionary2)value, false, false, CryptParams.Pattern);
		if (flag.HasValue)
		{
			CryptParams found = flag.GetValueOrDefault();
			if (found == CryptParams.None || found == CryptParams.Pattern)
				return null;
		}

		return StringFormatter.FormatValueMismatch(index, GetHelper().GetName(), CryptParams.Pattern);
	}
}

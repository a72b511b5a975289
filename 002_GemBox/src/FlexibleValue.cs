/*
 * Holds an encoded-text value whose field type reports as Undefined and whose display name is its
 * own text. Clone copies it through the private constructor.
 */
#nullable disable


internal sealed class FlexibleValue : TypedValue<EncodedText>
{
    public FlexibleValue(UShortValue<EncodedText> value) : base(value)
    {
    }

    public FlexibleValue(TagKind tag) : base(tag)
    {
    }

    private FlexibleValue(FlexibleValue value) : base((BaseValue)value)
    {
    }

    public override TiffFieldType2 Kind() => TiffFieldType2.Undefined;

    protected override string GetDisplayName() => GetValue().GetText();

    /// <summary>
    /// Tries the base conversion first, then wraps a string in EncodedText, then parses a byte
    /// array with EncodingHeaderCodec. Any other input, or bytes that fail to parse, returns false.
    /// </summary>
    public override bool TrySetValue(object value)
    {
        if (base.TrySetValue(value))
        {
            return true;
        }

        if (value is string stringValue)
        {
            SetValue(new EncodedText(stringValue));
            return true;
        }

        if (value is byte[] bytes && EncodingHeaderCodec.TryParse(bytes, out EncodedText textValue))
        {
            SetValue(textValue);
            return true;
        }

        return false;
    }

    public override Cloneable Clone() => new FlexibleValue(this);
}

/*
 * Represents a record with a label and a content string, checked against record type 12 at
 * construction. It is written as the label, then the separator value, then the content.
 * CreateEmpty gives a field with the expected type and two empty strings. Clone copies the current
 * type value and both strings into a new field.
 */
using System.Text;

internal sealed class NamedValueField : RecordBase<NamedValueField>
{
	private static readonly Validator<ushort>.EqualityValidator RecordTypeValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 12);

	private static readonly Validator<ushort>.EqualityValidator SeparatorValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1864748925), 60);

	private static readonly Validator<uint>.LessThanOrEqualValidator SizeValidator = new Validator<uint>.LessThanOrEqualValidator(ResourceStrings.GetString(-1864748812), 1015u);

	private static readonly Validator<uint>.DescribedValidator LengthValidator = new Validator<uint>.DescribedValidator(ResourceStrings.GetString(-1864748818));

	private string _label;

	private string _content;

	public NamedValueField()
		: base(RecordTypeValidator)
	{
	}

	public string GetLabel()
	{
		return _label;
	}

	public void SetLabel(string value)
	{
		_label = value;
	}

	public string GetContent()
	{
		return _content;
	}

	public void SetContent(string value)
	{
		_content = value;
	}

	protected override void WriteBody(PaddedStringWriter writer)
	{
		// The label is written with a null encoding while the content uses Encoding.Unicode, so
		// the two strings may be encoded differently. The value between them comes from
		// SeparatorValidator, not from a field.
		writer.WritePaddedString(GetLabel(), null, true, false, 1);
		writer.Write(SeparatorValidator.GetValue());
		writer.WritePaddedString(GetContent(), Encoding.Unicode, true, false, 1);
	}

	public static NamedValueField CreateEmpty()
	{
		NamedValueField field = new NamedValueField();
		field.__n013a075e5ad1088c0bf3cd33(RecordTypeValidator.GetValue());
		field.SetLabel(string.Empty);
		field.SetContent(string.Empty);
		return field;
	}

	public override NamedValueField Clone()
	{
		NamedValueField field = new NamedValueField();
		field.__n013a075e5ad1088c0bf3cd33(__n65ce78b65f5dcf62d7076b63());
		field.SetLabel(GetLabel());
		field.SetContent(GetContent());
		return field;
	}
}

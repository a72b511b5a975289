/*
 * Record holding a key and a value string. It serializes as the padded key, then the value held by
 * HtmlAfterContentProperty, then the padded value in UTF-16.
 */
using System.Text;

internal sealed class TextRecord3 : RecordBase<TextRecord3>
{
	string htmlBeforeContent;
	string htmlAfterContent;
	static readonly Validator<ushort>.EqualityValidator HtmlBeforeContentProperty = new(ResourceStrings.GetString(-1865392058), 26);
	static readonly Validator<ushort>.EqualityValidator HtmlAfterContentProperty = new(ResourceStrings.GetString(-1864748925), 50);

	public TextRecord3() : base(HtmlBeforeContentProperty)
	{
	}

	public string GetKey() => this.htmlBeforeContent;

	public void SetKey(string value) => this.htmlBeforeContent = value;

	public string GetValue() => this.htmlAfterContent;

	public void SetValue(string value) => this.htmlAfterContent = value;

	/// <summary>
	/// Unlike the bare constructor, which leaves both strings null, this passes
	/// HtmlBeforeContentProperty's value to __n013a075e5ad1088c0bf3cd33 and sets both strings to
	/// empty.
	/// </summary>
	public static TextRecord3 CreateEmpty()
	{
		TextRecord3 record = new();
		record.__n013a075e5ad1088c0bf3cd33(HtmlBeforeContentProperty.GetValue());
		record.SetKey(string.Empty);
		record.SetValue(string.Empty);
		return record;
	}

	public override TextRecord3 Clone()
	{
		TextRecord3 record = new();
		// Carries over the value from __n65ce78b65f5dcf62d7076b63 together with both strings.
		record.__n013a075e5ad1088c0bf3cd33(this.__n65ce78b65f5dcf62d7076b63());
		record.SetKey(this.GetKey());
		record.SetValue(this.GetValue());
		return record;
	}

	protected override void Serialize(PaddedStringWriter writer)
	{
		// The key is written with a null encoding, while the value below uses Encoding.Unicode.
		writer.WritePaddedString(this.GetKey(), null, true, false, 1);
		writer.Write(HtmlAfterContentProperty.GetValue());
		writer.WritePaddedString(this.GetValue(), Encoding.Unicode, true, false, 1);
	}
}

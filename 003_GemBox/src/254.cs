/*
 * Holds one string as a record whose key must equal 4 under an equals-constraint. CreateEmpty and
 * Clone build through the parameterless constructor and then set key and text, and WriteBody hands
 * the text to the byte stream.
 */
using System.Runtime.CompilerServices;

#region sealed class TextRecord : KeyedRecord<TextRecord>

internal sealed class TextRecord : KeyedRecord<TextRecord>
{
	private string text;

	public TextRecord() : base(keyConstraint)
	{
	}

	private static readonly Constraint<ushort>.EqualsConstraint keyConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 4);
	private static readonly Constraint<uint>.InRangeConstraint lengthConstraint = new Constraint<uint>.InRangeConstraint(StringTable.GetLabel(-535150898), 1, 128);

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		this.text = value;
	}

	protected override void WriteBody(BinaryStringWriter byteStream)
	{
		byteStream.agrt(
			this.GetText(),
			null,
			true,
			false,
			1);
	}

	public static TextRecord CreateEmpty()
	{
		TextRecord item = new TextRecord();
		item.__ndccf301c81e3155bfbf81659(TextRecord.keyConstraint.GetValue());
		item.SetText(string.Empty);
		return item;
	}

	public override TextRecord Clone()
	{
		TextRecord item = new TextRecord();
		// Strings are immutable, so the clone can share its source's text instance.
		item.__ndccf301c81e3155bfbf81659(GetKey());
		item.SetText(GetText());
		return item;
	}
}

#endregion

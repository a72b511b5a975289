/*
 * A keyed record holding a title and a description, with KindConstraint supplying the key. Its
 * body is the title, a separator value, then the description.
 */
using System.Text;

internal sealed class StringPair : KeyedRecord<StringPair> {

	private static readonly Constraint<ushort>.EqualsConstraint KindConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 28);
	private static readonly Constraint<ushort>.EqualsConstraint SeparatorConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535150832), 72);

	private string title;
	private string description;

	public StringPair()
		: base(KindConstraint) {
	}

	public string GetTitle() {
		return this.title;
	}

	public void SetTitle(string value) {
		this.title = value;
	}

	public string GetDescription() {
		return this.description;
	}

	public void SetDescription(string value) {
		this.description = value;
	}

	/// <summary>
	/// Create gives a ready record: its key comes from KindConstraint (28) and both strings are
	/// empty rather than null.
	/// </summary>
	public static StringPair Create() {
		var pair = new StringPair();
		pair.SetKey(KindConstraint.GetValue());
		pair.SetTitle(string.Empty);
		pair.SetDescription(string.Empty);
		return pair;
	}

	public override StringPair Clone() {
		var pair = new StringPair();
		pair.SetKey(this.GetKey());
		pair.SetTitle(this.GetTitle());
		pair.SetDescription(this.GetDescription());
		return pair;
	}

	/// <summary>
	/// The title is written with a null encoding argument and the description with Encoding.Unicode
	/// (UTF-16), separated by the ushort value 72 from SeparatorConstraint.
	/// </summary>
	protected override void WriteBody(BinaryStringWriter writer) {
		writer.WriteString(this.GetTitle(), null, true, false, 1);
		writer.Write(SeparatorConstraint.GetValue());
		writer.WriteString(this.GetDescription(), Encoding.Unicode, true, false, 1);
	}
}

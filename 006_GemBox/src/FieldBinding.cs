/*
 * Immutable value pairing a name with two GemBox Field references, a boolean and an untyped
 * object; the constructor sets each once and parameterless methods read them back unchanged.
 */
using GemBox.Document;

internal readonly struct FieldBinding
{
	private readonly string name;
	private readonly Field firstField;
	private readonly Field secondField;
	private readonly bool flag;
	private readonly object value;

	/// <summary>
	/// Arguments are stored as given, with no null or consistency checks, so a binding may hold
	/// null fields or a null name.
	/// </summary>
	public FieldBinding(string text, Field prologueFirstField, Field epilogueFirstField, bool removeControlCodes, object headerFooterType)
	{
		this.name = text;
		this.firstField = prologueFirstField;
		this.secondField = epilogueFirstField;
		this.flag = removeControlCodes;
		this.value = headerFooterType;
	}

	public string Name()
	{
		return this.name;
	}

	public Field FirstField()
	{
		return this.firstField;
	}

	public Field SecondField()
	{
		return this.secondField;
	}

	public bool Flag()
	{
		return this.flag;
	}

	/// <summary>
	/// Typed as object, so callers must cast the value themselves.
	/// </summary>
	public object Value()
	{
		return this.value;
	}
}

internal readonly partial struct FieldBinding
{
	/// <summary>
	/// Copies each argument into its field as given; because the struct is readonly, every getter
	/// below returns these same values for the whole life of the instance.
	/// </summary>
	public FieldBinding(string name, GemBox.Document.Field keyField, GemBox.Document.Field valueField, bool isRequired, object? value)
	{
		this.stc = name;
		this.std = keyField;
		this.ste = valueField;
		this.stf = isRequired;
		this.stg = value;
	}

	public string GetName()
	{
		return this.stc;
	}

	public GemBox.Document.Field GetKeyField()
	{
		return this.std;
	}

	public GemBox.Document.Field GetValueField()
	{
		return this.ste;
	}

	public bool GetIsRequired()
	{
		return this.stf;
	}

	public object? GetValue()
	{
		return this.stg;
	}
}

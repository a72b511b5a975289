/// <summary>
/// Immutable holder for a formula token type, a value, and a nesting depth. The depth is stored in
/// the field named index.
/// </summary>
internal sealed class IndexedValue
{
	private readonly FormulaTokenType source;

	private readonly object value;

	private readonly int index;

	public IndexedValue(FormulaTokenType tokenType, object value, int nesting)
	{
		source = tokenType;
		this.value = value;
		index = nesting;
	}

	public FormulaTokenType GetSource()
	{
		return source;
	}

	public object GetValue()
	{
		return value;
	}

	public int GetIndex()
	{
		return index;
	}
}

/// <summary>
/// Base for values that are always scalar and never empty; derived types must implement Equals and
/// GetHashCode.
/// </summary>
internal abstract class ValueNodeBase : Value2
{
	public abstract override bool Equals(object obj);

	public abstract override int GetHashCode();

	private protected ValueNodeBase()
		: base()
	{
	}

	internal sealed override bool IsScalar()
	{
		return true;
	}

	internal sealed override bool IsEmpty()
	{
		return false;
	}
}

/// <summary>
/// Represents an object that accepts a value holder.
/// </summary>
internal interface IVisitor<T> where T : IComparableValue
{
	/// <summary>
	/// Accepts the value holder.
	/// </summary>
	/// <param name="holder">The value holder.</param>
	void Accept(IValueHolder<T> holder);
}

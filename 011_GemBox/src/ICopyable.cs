/// <summary>
/// Represents an object that can be cloned.
/// </summary>
internal interface ICopyable
{
	/// <summary>
	/// Creates a new object cloned from this instance.
	/// </summary>
	/// <returns>A cloned object.</returns>
	ICopyable Clone();
}

/// <summary>
/// Represents a provider of a value.
/// </summary>
internal interface IValueConverter
{
	/// <summary>
	/// It returns object, so callers must cast or unbox the result.
	/// </summary>
	object GetValue();

	object ConvertValue(bool flag);
}

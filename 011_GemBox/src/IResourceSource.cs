/// <summary>
/// Represents a source of a color space resource and its settings.
/// </summary>
internal interface IResourceSource
{
	ColorSpace GetResource();

	/// <summary>
	/// The result is nullable, so callers must handle the case with no value.
	/// </summary>
	VariableScope? GetOptionalValue();

	ColorSettings GetSettings();
}

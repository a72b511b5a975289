/// <summary>
/// Serves as a base class for settings.
/// </summary>
internal interface PictureSource {

	PrintPurpose GetMode();

	IContentSource GetDescent();

	/// <summary>
	/// Nullable; null is distinct from every scale, including 1 and 0.
	/// </summary>
	double? GetScale();
}

using System.IO;

/// <summary>
/// Provides an interface for an image.
/// </summary>
internal interface ImageSource3 {

	/// <summary>
	/// Declared as object, so any type may serve as the key.
	/// </summary>
	object DataKey { get; }

	ImageFormat2 GetHeader();

	Stream OpenStream();

	double GetWidth();

	double GetHeight();

	double GetResolution();
}

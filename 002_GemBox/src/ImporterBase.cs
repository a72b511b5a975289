/// <summary>
/// Loads an image core from a stream using an image cache, and takes a cancellation token.
/// </summary>
internal interface ImporterBase {
	ImageCore LoadAsync(ImageCache cache, System.IO.Stream stream, System.Threading.CancellationToken cancellationToken);
}

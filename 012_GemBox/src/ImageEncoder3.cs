/*
 * Holds encoding settings for a color profile, an optional layout and metadata, each created with
 * a default value. Encode and EncodeAsync pair this object with the configuration taken from the
 * pixel buffer in an EncoderWrapper and pass it to Encoder. The two methods differ only in the
 * Encoder call and the cancellation token.
 */
using System.IO;

internal sealed class ImageEncoder3 : EncoderBase, IPageContent
{
	private ParticleSettings colorProfile = ColorProfileFactory.rhz();
	private PageLayout? metrics;
	private IMetadata metadata = new MetadataCollection();

	public ImageEncoder3()
	{ }

	public ParticleSettings GetColorProfile() => this.colorProfile;

	public void SetColorProfile(ParticleSettings value) => this.colorProfile = value;

	public PageLayout? GetMetrics() => this.metrics;

	/// <summary>
	/// This setter stores the value that GetMetrics returns, and null is allowed.
	/// </summary>
	public void SetEncodingLevel(PageLayout? value) => this.metrics = value;

	public IMetadata GetFooter() => this.metadata;

	public void SetMetadata(IMetadata value) => this.metadata = value;

	public void Encode<TPixel>(BufferDescriptor<TPixel> colorMode, Stream saveStream) where TPixel : unmanaged, IElement<TPixel>, doz<TPixel>
	{
		Encoder.wdr(new EncoderWrapper<TPixel>(ImageExtensions2.GetConfiguration(colorMode), this), colorMode, saveStream);
	}

	public System.Threading.Tasks.Task EncodeAsync<TPixel>(BufferDescriptor<TPixel> colorMode, Stream saveStream, System.Threading.CancellationToken token) where TPixel : unmanaged, IElement<TPixel>, doz<TPixel>
	{
		return Encoder.wdq(new EncoderWrapper<TPixel>(ImageExtensions2.GetConfiguration(colorMode), this), colorMode, saveStream, token);
	}
}

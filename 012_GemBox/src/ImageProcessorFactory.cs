/*
 * Keeps an Anchor and an EquatableBase fixed at construction and, for any unmanaged pixel type,
 * builds a bcp<TPixel> that is handed this instance together with the render context, buffer and
 * placement.
 */
using System.Buffers;

internal sealed class ImageProcessorFactory : IEffect
{

	private readonly EquatableBase options;

	private readonly Anchor host;

	// Constructors

	public ImageProcessorFactory(Anchor type, EquatableBase configuration)
	{
		this.options = configuration;
		this.host = type;
	}

	// Methods

	public EquatableBase GetOptions()
	{
		return this.options;
	}

	public Anchor GetHost()
	{
		return this.host;
	}

	public IRenderScope<TPixel> __n3ae5eed103321ffbcc6103e8<TPixel>(RenderContext file, BufferDescriptor<TPixel> convert, Placement callback)
	where TPixel : unmanaged, IElement<TPixel>
	{
		// A new bcp is made on every call; nothing is cached here.
		return new bcp<TPixel>(file, this, convert, callback);
	}
}

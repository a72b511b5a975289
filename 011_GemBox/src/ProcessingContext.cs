/// <summary>
/// Holds the inputs an image processor needs: a factory, options, a non-null key, a primary and a
/// secondary source, and an optional fallback shape. All of them are fixed at construction.
/// CreateProcessor builds an ipv&lt;TPixel&gt; over the given source, target and bounds and passes
/// this context to it.
/// </summary>
internal class ProcessingContext : ExpressionArg
{
	private readonly EquatableBase primarySource;

	private readonly IPathShape fallback;

	private readonly TransformContext factory;

	private readonly amd options;

	private readonly string key;

	private readonly StyleBase secondarySource;

	private readonly Metrics configuration;

	public ProcessingContext(TransformContext factory, amd options, string key, EquatableBase primarySource, StyleBase secondarySource, IPathShape fallback = null)
	{
		Guard.NotNull<string>(key, StringTable.bvwc(-1060720839));
		// Either source may be null, but not both.
		if (primarySource == null && secondarySource == null)
		{
			throw new System.ArgumentNullException(StringTable.bvwc(-1060720884));
		}
		this.factory = factory;
		this.options = options;
		this.key = key;
		this.primarySource = primarySource;
		this.secondarySource = secondarySource;
		this.fallback = fallback;
	}

	public EquatableBase GetPrimarySource()
	{
		return this.primarySource;
	}

	public IPathShape Fallback
	{
		get { return this.fallback; }
	}

	public TransformContext GetFactory()
	{
		return this.factory;
	}

	public amd GetOptions()
	{
		return this.options;
	}

	public string GetKey()
	{
		return this.key;
	}

	public StyleBase GetSecondarySource()
	{
		return this.secondarySource;
	}

	public Metrics GetConfiguration()
	{
		return this.configuration;
	}

	public ImageProcessor<TPixel> CreateProcessor<TPixel>(RenderContext2 source, Canvas3<TPixel> target, BoxRect bounds) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new ipv<TPixel>(source, this, target, bounds);
	}
}

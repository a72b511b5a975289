/// <summary>
/// Holds three values, a size, a separable flag and a step, which the constructor sets once and
/// getters read. Create picks a subclass from settings.GetSource(). Global and any unlisted kind
/// get ProcessorFactory3 with the buffer size, enabled flag and limit. The two adaptive kinds get
/// FrameFactory or PixelFilterFactory, which also receive GetDepth().
/// </summary>
internal abstract class FilterSettingsBase : ContentOperator
{
	private readonly int size;
	private readonly bool separable;
	private readonly int step;

	protected FilterSettingsBase(
		int size,
		bool separable,
		int step)
	{
		this.size = size;
		this.separable = separable;
		this.step = step;
	}

	public int GetSize()
		=> this.size;

	public bool IsSeparable()
		=> this.separable;

	public int GetStep()
		=> this.step;

	public static FilterSettingsBase Create(
		RenderSettings settings)
	{
		FilterSettingsBase result;

		switch (settings.GetSource())
		{
			case FilterKind.Global:
				result = new ProcessorFactory3(settings.GetBufferSize(), settings.GetEnabled(), settings.GetLimit());
				break;
			case FilterKind.AdaptiveTileInterpolation:
				result = new FrameFactory(settings.GetBufferSize(), settings.GetEnabled(), settings.GetLimit(), settings.GetDepth());
				break;
			case FilterKind.AdaptiveSlidingWindow:
				result = new PixelFilterFactory(settings.GetBufferSize(), settings.GetEnabled(), settings.GetLimit(), settings.GetDepth());
				break;
			default:
				result = new ProcessorFactory3(settings.GetBufferSize(), settings.GetEnabled(), settings.GetLimit());
				break;
		}

		return result;
	}
}

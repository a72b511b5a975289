/// <summary>
/// Holds quantization settings that default to a threshold of 1, 256 maximum colors and a
/// factory-made quantizer. The threshold setter passes its value through MathUtils.aglg with bounds
/// 0 and 1, and the color setter with bounds 1 and 256. The quantizer setter stores its argument as
/// given.
/// </summary>
internal sealed class QuantizeSettings
{
	private float threshold = 1f;
	private int maxColors = 256;
	private ImageFrame2 quantizer = QuantizerFactory.icr();

	public QuantizeSettings()
	{ }

	public ImageFrame2 GetQuantizer()
	{
		return this.quantizer;
	}

	public void SetQuantizer(ImageFrame2 fitToCropView)
	{
		this.quantizer = fitToCropView;
	}

	public float GetThreshold()
	{
		return this.threshold;
	}

	public void SetThreshold(float alpha)
	{
		this.threshold = MathUtils.aglg(alpha, 0f, 1f);
	}

	public int GetMaxColors()
	{
		return this.maxColors;
	}

	public void SetMaxColors(int colors)
	{
		this.maxColors = MathUtils.aglg(colors, 1, 256);
	}
}

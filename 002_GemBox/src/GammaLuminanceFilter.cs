

internal sealed class GammaLuminanceFilter : ColorFilter
{
	private readonly RgbColor2 color;

	private readonly System.Nullable<double> gamma;

	private readonly ColorTransform4 transform;

	public GammaLuminanceFilter(RgbColor2 color, System.Nullable<RgbColor2> background, System.Nullable<double> gamma)
	{
		this.color = color;
		// A gamma of exactly 1 is stored as null so Transform skips the Pow call; a null gamma
		// stays null.
		this.gamma = (gamma != 1.0) ? gamma : null;
		transform = ColorTransform4.bigj(color, background);
	}

	/// <summary>
	/// Only the first channel of the input is used as intensity, scaled by gamma, then applied to
	/// the base color.
	/// </summary>
	public override RgbColor2 Transform(RgbColor2 input)
	{
		double num = input.anux;
		if (gamma.HasValue)
		{
			num = System.Math.Pow(num, gamma.GetValueOrDefault());
		}
		input = num * color;
		return transform.Transform(input);
	}

	public void Transform(System.Span<double> source, System.Span<double> destination)
	{
		RgbColor2 result = Transform(new RgbColor2(source[0], source[0], source[0]));
		// Converts the result to a single gray value using the 0.3/0.59/0.11 luminance weights.
		destination[0] = 0.3 * result.anux + 0.59 * result.anuy + 0.11 * result.anuz;
	}
}

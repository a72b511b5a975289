/// <summary>
/// Yields values over an exponent interval [a, b] for a given radix and step. With a step no larger
/// than the radix, it yields just the whole numbers inside the interval. Otherwise it yields one
/// MathHelper2-derived value per whole exponent from floor(a) upward, and stops once the
/// intermediate passes radix raised to b.
/// </summary>
internal sealed class PowerSeries : INumericRange
{
	private readonly double radix;

	private readonly double step;

	public PowerSeries(double a, double b = 1.0)
	{
		radix = a;
		step = b;
	}

	public double GetRadix()
	{
		return radix;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetStep()
	{
		return step;
	}

	public System.Collections.Generic.IEnumerable<double> GetRange(double a, double b, int c = 0)
	{
		double num = System.Math.Floor(a);
		double num2 = System.Math.Ceiling(b);
		double num3 = System.Math.Pow(this.GetRadix(), b);
		for (double num4 = num; num4 <= num2; num4 += 1.0)
		{
			if (this.GetStep() <= this.GetRadix())
			{
				if (num4 >= a && num4 <= b)
				{
					yield return num4;
				}
				continue;
			}
			double num5 = MathHelper2.qgp(num4, this.GetStep());
			double num6 = MathHelper2.qgo(num5, this.GetRadix());
			if (num5 > num3)
			{
				break;
			}
			yield return num6;
		}
	}

	/// <summary>
	/// True when b lies below a plus one step.
	/// </summary>
	public bool IsInRange(double a, double b)
	{
		return a + this.GetStep() > b;
	}

	public double Normalize(double a)
	{
		return System.Math.Pow(this.GetRadix(), a);
	}
}

/*
 * Codec built from ColorMatrices.HueRotate(amount) that keeps amount for GetAmount.
 */
using System.Runtime.CompilerServices;

internal sealed class ScalarPaint : BaseCodec
{
	private readonly float amount;

	public ScalarPaint(float amount)
		: base(ColorMatrices.HueRotate(amount))
	{
		this.amount = amount;
	}

	public float GetAmount()
	{
		return amount;
	}
}

using System;

internal sealed class RandomFunction : FunctionBase
{
	/// <summary>
	/// A new generator on each call, so every evaluation gives a fresh value in [0, 1).
	/// </summary>
	public override Expression ComputeNow(int targetRow, int targetCol)
	{
		return new NumberValue(new Random().NextDouble());
	}
}

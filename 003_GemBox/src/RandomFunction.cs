using System;

internal sealed class RandomFunction : FunctionBase
{
	private static readonly Random SharedRandom = new Random();

	/// <summary>
	/// A single shared generator, so every evaluation gives a fresh value in [0, 1).
	/// </summary>
	public override Expression ComputeNow(int targetRow, int targetCol)
	{
		lock (SharedRandom)
		{
			return new NumberValue(SharedRandom.NextDouble());
		}
	}
}

using System;
using System.IO;

internal class DoubleValueProvider
{
	public DoubleValueProvider()
	{
	}

	/// <summary>
	/// Returns 0 for every index; subclasses override it to give real values.
	/// </summary>
	public virtual double ComputeScale(int index)
	{
		return 0d;
	}
}

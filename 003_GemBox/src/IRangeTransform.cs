/// <summary>Interval collection.</summary>
internal interface IRangeTransform : ICellReference, ICounterSet
{
	/// <summary>Sets value to the <paramref name="key" />.</summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	/// <returns>Replaced value or <see langword="default" />.</returns>
	AffineMatrix2 AddOrReplace(int key, AffineMatrix2 value);

	/// <summary>Scales the value at the <paramref name="key" />.</summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	/// <returns>Resulting value.</returns>
	AffineMatrix2 Scale(int key, AffineMatrix2 value);
}

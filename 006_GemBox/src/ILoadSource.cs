/// <summary>
/// Single check that tells whether a load source is supported.
/// </summary>
internal interface ILoadSource
{
	bool IsSupported();
}

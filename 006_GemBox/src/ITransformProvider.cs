/// <summary>
/// Transforms named byte data and returns the resulting byte array.
/// </summary>
internal interface ITransformProvider
{
	byte[] TransformBytes(string name, byte[] data);
}

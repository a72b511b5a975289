/// <summary>
/// Validatable factory that builds value readers from an index, a count and a byte array, and wraps
/// objects as operations.
/// </summary>
internal interface IBlockFactory : IValidatable
{
	IValueReader2 CreateBlock(int index, int count, byte[] data);

	IOperations Wrap(object source);
}

/// <summary>
/// Abstract base for types that return an encoded signature as bytes.
/// </summary>
internal abstract class BinaryEncodable
{
	public abstract byte[] GetEncodedSignature();

	protected BinaryEncodable()
	{
	}
}

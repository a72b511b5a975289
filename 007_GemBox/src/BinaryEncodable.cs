internal abstract class BinaryEncodable
{
	public abstract byte[] GetEncoded();

	protected BinaryEncodable()
	{
	}
}

/// <summary>
/// Exposes a content type, plus the same content as a byte array, an opened stream or a
/// MemoryStream.
/// </summary>
internal interface ChildCollection2
{
	string ContentType { get; }

	byte[] ToByteArray();

	System.IO.Stream Open();

	System.IO.MemoryStream ToMemoryStream();
}

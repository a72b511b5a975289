/*
 * A part's content type plus three ways to get its data: a byte array, a Stream, or a
 * MemoryStream.
 */
using System.IO;

interface IPartContent
{
	string ContentType { get; }

	byte[] ToBytes();

	Stream Open();

	MemoryStream OpenBuffer();
}

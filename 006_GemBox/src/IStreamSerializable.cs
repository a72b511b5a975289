/*
 * Exposes a version number, acceptance of a NodeVisitor2 and saving to a Stream.
 */
using System.IO;

internal interface IStreamSerializable
{
	uint GetVersion();

	void Accept(NodeVisitor2 visitor);

	void Save(Stream stream);
}

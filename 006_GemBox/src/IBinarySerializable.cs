/*
 * Contract for objects that read and write themselves through binary readers and writers, report a
 * label and accept a DrawContext.
 */
using System.IO;

internal interface IBinarySerializable
{
	void ReadFrom(BinaryReader reader);

	void WriteTo(BinaryWriter writer);

	string GetLabel();

	void Accept(DrawContext context);
}

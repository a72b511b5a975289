/*
 * Objects that read and write themselves through binary readers and writers, describe themselves
 * as a string, and apply to a GraphicsContext.
 */
#nullable disable

interface IBinaryPersistable
{
	void Read(System.IO.BinaryReader p0);

	void Write(System.IO.BinaryWriter p0);

	string Describe();

	void Apply(GraphicsContext p0);
}

/*
 * A four-byte version number. WriteTo writes major, minor, build and revision as single bytes in
 * that order, matching Length of 4. ToString shows only major and minor, each after a
 * resource-string prefix or separator.
 */
using System;
using System.IO;

internal sealed class VersionBytes
{
	#region Constructors

	public VersionBytes(Byte major, Byte minor, Byte build, Byte revision)
	{
		this.Major = major;
		this.Minor = minor;
		this.build = build;
		this.revision = revision;
	}

	static VersionBytes()
	{
		Length = 4;
	}
	#endregion
	#region PublicMethods

	public void WriteTo(System.IO.Stream stream)
	{
		// Order matters: readers expect major, minor, build, then revision.
		stream.WriteByte(this.Major);
		stream.WriteByte(this.Minor);
		stream.WriteByte(this.build);
		stream.WriteByte(this.revision);
	}

	public override String ToString()
	{
		return ResourceStrings.GetString(-1865172113) + this.Major.ToString() + ResourceStrings.GetString(-1865223385) + this.Minor.ToString();
	}
	#endregion
	#region Fields

	public static readonly Int32 Length;

	/// <summary>
	/// Major and Minor are public and can be changed after construction; build and revision are set
	/// only by the constructor.
	/// </summary>
	public Byte Major;

	public Byte Minor;

	private Byte build;

	private Byte revision;
	#endregion
}

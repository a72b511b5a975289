/*
 * Small immutable version value with a 16-bit major and an 8-bit minor number, which ToString
 * places between three resolved strings.
 */
using System.Diagnostics;

internal readonly struct PackedVersion
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort major;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte minor;

	/// <summary>
	/// By their types, major ranges from 0 to 65535 and minor from 0 to 255.
	/// </summary>
	public PackedVersion(ushort major, byte minor)
	{
		this.major = major;
		this.minor = minor;
	}

	public ushort GetMajor()
	{
		return major;
	}

	public byte GetMinor()
	{
		return minor;
	}

	public override string ToString()
	{
		return $"{ResourceStrings.ResolveString(1898426507)}{GetMajor()}{ResourceStrings.ResolveString(1898426552)}{GetMinor()}{ResourceStrings.ResolveString(1898442050)}";
	}
}

/*
 * Reads a 14-byte header from a buffered source at the offset given at construction, decoding two
 * 32-bit values, a 16-bit flags value, two single-byte version numbers and two status bytes into
 * public fields. Parsing runs inside the constructor, so the fields are filled once the object
 * exists. ToString formats the fields into one bracketed line.
 */
using System;
using System.Text;

internal sealed class FileHeader : ChunkHeader4
{
	/// <summary>
	/// Assigns the base-class static field cacx when FileHeader is first used, before any instance
	/// is built.
	/// </summary>
	static FileHeader()
	{
		ChunkHeader4.cacx = 69686472;
	}

	/// <summary>
	///   <para>Creates a new instance of this class from the given source content and its offset.</para>
	/// </summary>
	public FileHeader(IBufferedStream a, int b) : base(a, b)
	{
		this.ReadHeader();
	}

	// Reads the fixed 14-byte header from the source content.
	internal void ReadHeader()
	{
		// Byte layout: bytes 0–3 hold Seconds, 4–7 Nanoseconds, 8–9 Flags, 10 the major and 11 the
		// minor version, and 12 and 13 the status bytes. Seconds and Nanoseconds are read as
		// 32-bit values even though the fields are long.
		byte[] a = new byte[14];
		// The source is positioned at the header's offset before the 14 bytes are transferred.
		this.cacz.SetOffset(this.cadc);
		this.cacz.Write(a, 0, 14);
		this.Seconds = RecordBase2.ReadInt32(a, 0);
		this.Nanoseconds = RecordBase2.ReadInt32(a, 4);
		this.Flags = RecordBase2.ReadInt16(a, 8);
		this.MajorVersion = (short)(a[10] & 0xFF);
		this.MinorVersion = (short)(a[11] & 0xFF);
		// The two status bytes use opposite tests: IsFinal is true only for 0, and IsValid only
		// for exactly 1, so a 2 in either byte makes its flag false.
		this.IsFinal = a[12] == 0;
		this.IsValid = a[13] == 1;
	}

	#region Overrides

	/// <summary>
	///   <para>Acquires the presentation of this file header.</para>
	/// </summary>
	public override string ToString()
	{
		// All labels come from resource strings, and the text closes with a bracket.
		StringBuilder a = new StringBuilder(ResourceStrings.GetString(-1865166730)).Append(ChunkHeader4.cacw).Append(ResourceStrings.GetString(-1865163501));
		a.Append(ResourceStrings.GetString(-1865166737)).Append(Convert.ToString(this.Seconds)).Append(ResourceStrings.GetString(-1865244128));
		a.Append(ResourceStrings.GetString(-1865166768)).Append(Convert.ToString(this.Nanoseconds)).Append(ChunkHeader4.cacw).Append(ResourceStrings.GetString(-1865163501));
		a.Append(ResourceStrings.GetString(-1865166782)).Append(Convert.ToString(this.Flags)).Append(ResourceStrings.GetString(-1865244128));
		a.Append(ResourceStrings.GetString(-1865166665)).Append(Convert.ToString(this.MajorVersion)).Append(ResourceStrings.GetString(-1865244128));
		a.Append(ResourceStrings.GetString(-1865166661)).Append(Convert.ToString(this.MinorVersion)).Append(ChunkHeader4.cacw).Append(ResourceStrings.GetString(-1865163501));
		a.Append(ResourceStrings.GetString(-1865166687)).Append(new StringBuilder(this.IsFinal ? ResourceStrings.GetString(-1865166712) : ResourceStrings.GetString(-1865166714)).ToString());
		a.Append(ResourceStrings.GetString(-1865166596)).Append(new StringBuilder(this.IsValid ? ResourceStrings.GetString(-1865166655) : ResourceStrings.GetString(-1865166615)).ToString()).Append(ResourceStrings.GetString(-1865165007)).Append(']');
		return a.ToString();
	}

	#endregion

	internal long Seconds;

	internal long Nanoseconds;

	internal int Flags;

	internal short MajorVersion;

	internal short MinorVersion;

	internal bool IsFinal;

	internal bool IsValid;
}

/*
 * An EMF record holding one BackgroundMode value. Create stamps it with the set-background-mode
 * type and a fixed size, and WriteData emits the mode through the enum stream helper. Text output,
 * equality and hashing each extend the base behaviour with the mode, and Clone copies through the
 * protected constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <internalonly />
internal sealed class EmfSetBkModeRecord : EmfRecord
{
	private BackgroundMode mode;

	private EmfSetBkModeRecord(EmfRecordType recordType, uint size, BackgroundMode mode)
		: base(recordType, size)
	{
		this.mode = mode;
	}

	protected EmfSetBkModeRecord(EmfSetBkModeRecord value)
		: base(value)
	{
		mode = value.mode;
	}

	protected override Type GetRecordType()
	{
		return typeof(EmfSetBkModeRecord);
	}

	public BackgroundMode GetMode()
	{
		return mode;
	}

	public static EmfSetBkModeRecord Create(BackgroundMode mode)
	{
		// 12 bytes is the 8-byte type-and-size header plus one 32-bit mode value, following the
		// EMF record layout. The size stays the same for any mode.
		return new EmfSetBkModeRecord(EmfRecordType.EMR_SETBKMODE, 12u, mode);
	}

	protected override void WriteData(Stream stream)
	{
		// Only the mode is written here, as the record's data.
		StreamExtensions6.WriteEnum<BackgroundMode>(stream, GetMode());
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder(ResourceStrings.GetString(-1865247205));
		builder.Append(ResourceStrings.GetString(-1865244562));
		if (PrintMembers(builder))
		{
			builder.Append(' ');
		}
		builder.Append('}');
		return builder.ToString();
	}

	protected override bool PrintMembers(StringBuilder builder)
	{
		// Base members come first, and the separator is added only when the base printed
		// something.
		if (base.PrintMembers(builder))
		{
			builder.Append(ResourceStrings.GetString(-1865244128));
		}
		builder.Append(ResourceStrings.GetString(-1865247224));
		// The mode is printed using its enum ToString text.
		builder.Append(GetMode().ToString());
		return true;
	}

	public static bool operator !=(EmfSetBkModeRecord a, EmfSetBkModeRecord b)
	{
		return !(a == b);
	}

	public static bool operator ==(EmfSetBkModeRecord a, EmfSetBkModeRecord b)
	{
		return (object)a == b || ((object)a != null && a.Equals(b));
	}

	public override int GetHashCode()
	{
		// The base hash is multiplied by -1521134295 and the mode's hash added, matching the
		// fields that Equals compares.
		return base.GetHashCode() * -1521134295 + EqualityComparer<BackgroundMode>.Default.GetHashCode(mode);
	}

	public override bool Equals(object value)
	{
		return Equals(value as EmfSetBkModeRecord);
	}

	public sealed override bool Equals(EmfRecord value)
	{
		return Equals((object)value);
	}

	public bool Equals(EmfSetBkModeRecord other)
	{
		// A reference match short-circuits. Otherwise both the base state and the mode must be
		// equal.
		return (object)this == other || (base.Equals(other) && EqualityComparer<BackgroundMode>.Default.Equals(mode, other.mode));
	}

	public override EmfRecord Clone()
	{
		return new EmfSetBkModeRecord(this);
	}
}

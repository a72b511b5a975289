/*
 * An EMR_SETBKMODE record with a fixed size of 12 bytes that carries a BackgroundMode. The body is
 * the mode written as a raw struct. The record has no Apply override, so applying it uses the Box
 * behavior. PrintMembers adds the mode to the record's text form.
 */
using System.IO;
using System.Text;

internal sealed record SetBkModeRecord2 : Box
{
	private readonly BackgroundMode mode;

	private SetBkModeRecord2(ResourceContext2 type, uint size, BackgroundMode mode) : base(type, size)
	{
		this.mode = mode;
	}

	public BackgroundMode GetBackgroundMode()
	{
		return mode;
	}

	public static SetBkModeRecord2 Create(BackgroundMode mode)
	{
		return new SetBkModeRecord2(ResourceContext2.EMR_SETBKMODE, 12u, mode);
	}

	protected override void WriteBody(Stream stream)
	{
		StreamExtensions5.WriteStruct<BackgroundMode>(stream, GetBackgroundMode());
	}

	protected override bool PrintMembers(StringBuilder builder)
	{
		// The separator is added only when the base record printed members.
		if (base.PrintMembers(builder))
			builder.Append(ResourceStrings.ResolveString(1898437567));
		builder.Append(ResourceStrings.ResolveString(1898434503));
		builder.Append(GetBackgroundMode().ToString());
		return true;
	}
}

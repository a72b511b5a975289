using System.IO;
using System.Text;

/// <summary>
/// An EMR_SETTEXTALIGN record with a fixed size of 12 bytes that carries TextAlignFlags. The body
/// is the flags written as a raw struct. Apply passes the alignment to the tracker's SetMaskStyle.
/// The constructor is public, so records read elsewhere can keep their original type and size,
/// while Create fills in the defaults.
/// </summary>
internal sealed record SetTextAlignRecord2 : Box
{
	private readonly TextAlignFlags alignment;

	public SetTextAlignRecord2(ResourceContext2 type, uint size, TextAlignFlags alignment) : base(type, size)
	{
		this.alignment = alignment;
	}

	public TextAlignFlags GetAlignment()
	{
		return alignment;
	}

	public static SetTextAlignRecord2 Create(TextAlignFlags alignment)
	{
		return new SetTextAlignRecord2(ResourceContext2.EMR_SETTEXTALIGN, 12u, alignment);
	}

	protected override void WriteBody(Stream stream)
	{
		StreamExtensions5.WriteStruct<TextAlignFlags>(stream, GetAlignment());
	}

	public override void Apply(GraphicsStateTracker state)
	{
		state.SetMaskStyle(GetAlignment());
	}

	protected override bool PrintMembers(StringBuilder builder)
	{
		// The separator is added only when the base record printed members.
		if (base.PrintMembers(builder))
			builder.Append(ResourceStrings.ResolveString(1898437567));
		builder.Append(ResourceStrings.ResolveString(1898433718));
		builder.Append(GetAlignment().ToString());
		return true;
	}
}

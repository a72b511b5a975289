using System.IO;
using System.Text;

/// <summary>
/// An EMR_SETTEXTCOLOR record that carries a ContentData color. Create gives it a 12-byte size.
/// Read4 reads the color from the stream as ARGB and keeps the type and size it was given.
/// WriteBody lets the color write itself. Apply converts the color to Brush4 and sets it as the
/// tracker's stroke style.
/// </summary>
internal sealed record SetTextColorRecord2 : Box
{
	private readonly ContentData color;

	public SetTextColorRecord2(ResourceContext2 type, uint size, ContentData color) : base(type, size)
	{
		this.color = color;
	}

	public ContentData GetColor()
	{
		return color;
	}

	public static SetTextColorRecord2 Create(ContentData color)
	{
		return new SetTextColorRecord2(ResourceContext2.EMR_SETTEXTCOLOR, 12u, color);
	}

	public static SetTextColorRecord2 Read4(Stream stream, ResourceContext2 type, uint size)
	{
		ContentData color = ContentData.ReadArgb(stream);
		return new SetTextColorRecord2(type, size, color);
	}

	protected override void WriteBody(Stream stream)
	{
		GetColor().WriteTo(stream);
	}

	public override void Apply(GraphicsStateTracker state)
	{
		state.SetStrokeStyle((Brush4)GetColor());
	}

	protected override bool PrintMembers(StringBuilder builder)
	{
		// The separator is added only when the base record printed members.
		if (base.PrintMembers(builder))
			builder.Append(ResourceStrings.ResolveString(1898437567));
		builder.Append(ResourceStrings.ResolveString(1898434469));
		builder.Append(GetColor().ToString());
		return true;
	}
}

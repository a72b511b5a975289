/*
 * An EMR_SETMAPMODE record with a fixed size of 12 bytes that carries a MapMode. The body is
 * written as the raw struct. Apply passes the mode to the tracker's SetShadingStyle. PrintMembers
 * adds the mode to the record's text form.
 */
using System.IO;
using System.Text;

internal sealed record Mapping : Box
{
	private readonly MapMode mode;

	private Mapping(ResourceContext2 type, uint size, MapMode mode) : base(type, size)
	{
		this.mode = mode;
	}

	public MapMode GetMode()
	{
		return mode;
	}

	public static Mapping Create(MapMode mode)
	{
		return new Mapping(ResourceContext2.EMR_SETMAPMODE, 12u, mode);
	}

	protected override void WriteBody(Stream stream)
	{
		StreamExtensions5.WriteStruct<MapMode>(stream, GetMode());
	}

	public override void Apply(GraphicsStateTracker state)
	{
		state.SetShadingStyle(GetMode());
	}

	protected override bool PrintMembers(StringBuilder builder)
	{
		// The separator is added only when the base record printed members, as record PrintMembers
		// requires.
		if (base.PrintMembers(builder))
			builder.Append(ResourceStrings.ResolveString(1898437567));
		builder.Append(ResourceStrings.ResolveString(1898433586));
		builder.Append(GetMode().ToString());
		return true;
	}
}

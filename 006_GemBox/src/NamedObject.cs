/// <summary>
/// Keyed node that carries a name set by its only constructor and returned by GetName, so the field
/// initializer's resource string is always replaced. The kind, category and type labels are fixed
/// resource strings, and the protected fields are slots for subclasses.
/// </summary>
internal class NamedObject : KeyedBase
{
	protected ObjectOwner Owner;

	protected LayoutInfo Layout;

	protected NamedStyleDefaults Style;

	protected MetricsInfo Metrics;

	protected PaletteInfo Palette;

	protected HeaderInfo Header;

	protected OutlineInfo Outline;

	protected SpacingInfo Spacing;

	protected NamedPart Cursor;

	protected RegionInfo Region;

	protected int Width;

	protected int Height;

	private string name = ResourceStrings.GetString(-1865396010);

	public NamedObject(PackageNode node, string name) : base(node)
	{
		this.name = name;
	}

	public override string GetName()
	{
		return this.name;
	}

	public override string GetKindLabel()
	{
		return ResourceStrings.GetString(-1865393295);
	}

	public override string GetCategoryLabel()
	{
		return ResourceStrings.GetString(-1865394417);
	}

	public override string GetTypeLabel()
	{
		return ResourceStrings.GetString(-1865394320);
	}
}

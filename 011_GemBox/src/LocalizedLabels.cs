/// <summary>
/// A resource descriptor, created with 0 for its base, whose label, tooltip and caption are looked
/// up in the string table; its suffix is empty.
/// </summary>
internal sealed class LocalizedLabels : ResourceDescriptor
{
	public LocalizedLabels(DefinitionContext context) : base(context, 0)
	{
	}

	public override string Label() => StringTable.GetString(-1060848296);

	public override string Tooltip() => StringTable.GetString(-1060847894);

	public override string Caption() => StringTable.GetString(-1060848075);

	public override string Suffix() => string.Empty;
}

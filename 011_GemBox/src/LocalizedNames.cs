/*
 * Supplies fixed display strings for a resource descriptor, each looked up from the string table,
 * with an empty prefix; the base is built with the context and 0.
 */
using System.Runtime.CompilerServices;

sealed class LocalizedNames : ResourceDescriptor
{
	internal LocalizedNames(DefinitionContext context) : base(context, 0)
	{
	}

	[SpecialName]
	public override string DisplayName()
	{
		return StringTable.bvwc(-1060848920);
	}

	[SpecialName]
	public override string Description()
	{
		return StringTable.bvwc(-1060848958);
	}

	[SpecialName]
	public override string Category()
	{
		return StringTable.bvwc(-1060849125);
	}

	[SpecialName]
	public override string Tooltip()
	{
		return StringTable.bvwc(-1060852062);
	}

	[SpecialName]
	public override string Prefix()
	{
		return string.Empty;
	}
}

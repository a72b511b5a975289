/*
 * Supplies display text for one indexed resource descriptor: title and description come from the
 * shared string table, the qualified name adds the index to a table prefix, and the default text
 * is empty.
 */
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 162

internal sealed class SlotEntry : ResourceDescriptor {

	public SlotEntry( DefinitionContext context, int index ) : base( context, index ) { }

	[System.Runtime.CompilerServices.SpecialName]
	public override string Title() => StringTable.GetString( -1060847629 );

	[System.Runtime.CompilerServices.SpecialName]
	public override string Description() => StringTable.GetString( -1060847869 );

	/// <summary>
	/// If GetIndex() returns 3, the result is the table string followed by "3".
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override string QualifiedName() => ( StringTable.GetString( -1060851540 ) + this.GetIndex().ToString() );

	[System.Runtime.CompilerServices.SpecialName]
	public override string DefaultText() => string.Empty;

}

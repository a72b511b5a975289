/*
 * A NamedObject for a package node and a name that only supplies fixed kind and type labels taken
 * from resource strings.
 */
using System;

internal sealed class NamedPart : NamedObject
{
	#region Constructors

	/// <summary>
	/// Passes node and name unchanged to the base class.
	/// </summary>
	public NamedPart(PackageNode node, System.String name) : base(node, name)
	{
	}
	#endregion
	#region PublicOverrideMethods

	[global::System.Runtime.CompilerServices.SpecialName]
	public override System.String GetKindLabel() { return ResourceStrings.GetString(-1865395940); }

	[global::System.Runtime.CompilerServices.SpecialName]
	public override System.String GetTypeLabel() { return ResourceStrings.GetString(-1865395791); }
	#endregion
}

/// <summary>
/// An RTF token whose kind is always GroupStart and whose text form is a fixed resource string.
/// </summary>
internal sealed class GroupStartOperation : RtfToken
{
	public GroupStartOperation() : base() { }

	[System.Runtime.CompilerServices.SpecialName]
	public override RtfTokenKind GetKind()
	{
		return RtfTokenKind.GroupStart;
	}

	public override string ToString()
	{
		return ResourceStrings.GetString(-1865225984);
	}
}

/// <summary>
/// Attaches one string to an assembly. It can be applied several times, is not inherited, and
/// GetTag returns the string given to the constructor.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
internal sealed class AssemblyTagAttribute : System.Attribute
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string tag;

	public AssemblyTagAttribute(string tag)
	{
		this.tag = tag;
	}

	public string GetTag()
	{
		return tag;
	}
}

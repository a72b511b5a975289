using System.Linq;

[global::System.AttributeUsage(global::System.AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
internal sealed class SizeAttribute : global::System.Attribute
{
	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private int size;

	
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool sizeIsVariable;

	
	public int Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	
	public bool SizeIsVariable
	{
		get
		{
			return sizeIsVariable;
		}
		set
		{
			sizeIsVariable = value;
		}
	}
}

/// <summary>
/// Marker attribute for methods, properties and parameters, not inherited; it is excluded from code
/// coverage and marked as debugger non-user code.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.AttributeUsage(global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Parameter, Inherited = false)]
internal sealed class NonUserCodeAttribute : global::System.Attribute
{
	public NonUserCodeAttribute()
	{
	}
}

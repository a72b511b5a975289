namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// Compiler support attributes declared here because .NET Standard 2.0 lacks them.
	/// </summary>
	internal sealed class IsReadOnlyAttribute : Attribute { }

	internal sealed class IsByRefLikeAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
	internal sealed partial class RefSafetyRulesAttribute : Attribute
	{
		/// <summary>
		/// Records the ref safety rules version for the module.
		/// </summary>
		public RefSafetyRulesAttribute(int version) => Version = version;
	}
}

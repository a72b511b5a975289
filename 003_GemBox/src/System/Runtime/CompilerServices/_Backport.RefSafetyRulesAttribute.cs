namespace System.Runtime.CompilerServices
{

	[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
	internal sealed partial class RefSafetyRulesAttribute : Attribute
	{
		/// <summary>
		/// Records the ref safety rules version for the module.
		/// </summary>
		public RefSafetyRulesAttribute(int version) => Version = version;
	}
}

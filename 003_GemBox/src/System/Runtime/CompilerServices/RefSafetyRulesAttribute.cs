namespace System.Runtime.CompilerServices
{
	/// <summary>Indicates what version of C# ref safety rules were used when compiling. This is set on an assembly level.</summary>
	[global::System.AttributeUsageAttribute(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
	internal sealed class RefSafetyRulesAttribute : global::System.Attribute
	{
		/// <summary>
		/// The ref safety rules version given at construction, applied to the whole module.
		/// </summary>
		public readonly int Version;

		/// <summary>
		///   Initializes a new instance of the <see cref="RefSafetyRulesAttribute" /> class, with the specified version.
		/// </summary>
		public RefSafetyRulesAttribute(int version) => Version = version;
	}
}

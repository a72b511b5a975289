namespace Microsoft.CodeAnalysis
{
	/// <summary>Indicates that the attributed type is exposed for use by a compiler, not by user code.</summary>
	internal sealed class EmbeddedAttribute : global::System.Attribute
	{
	}
}

/*
 * Serializable exception whose message places a feature name between two resource strings, or, in
 * the two-argument form, follows the feature with different resource text and a contact value.
 */
using System;

[System.Serializable()]
#nullable disable
internal sealed class ProcessingException3 : Exception
{
	public ProcessingException3(string feature) : base(ResourceStrings.GetString(-1865398270) + feature + ResourceStrings.GetString(-1865398168))
	{
	}

	public ProcessingException3(string feature, string contact) : base(ResourceStrings.GetString(-1865398270) + feature +
		ResourceStrings.GetString(-1865398090) + contact)
	{
	}

	/// <summary>
	/// Private constructor used by binary serialization to rebuild the exception from
	/// SerializationInfo.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S3880:Exceptions should have at least the standard 3 constructors",
		Justification = "This is a standard constructor needed for binary serialization and should not have 'public' modifier.")]
	private ProcessingException3(System.Runtime.Serialization.SerializationInfo info,
		System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{
	}
}

using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Represents an invalid record error that carries an additional tag.
/// </summary>
internal sealed class TaggedMessage : InvalidRecordException
{
	/// <summary>
	/// The tag is stored as given, with no null check.
	/// </summary>
	private readonly string tag;

	/// <summary>
	/// Initializes a new instance of this class.
	/// </summary>
	/// <param name="message">The error message.</param>
	/// <param name="tag">The tag attached to the error.</param>
	public TaggedMessage(string message, string tag) : base(message) => this.tag = tag;

	/// <summary>
	/// Returns the tag attached to the error.
	/// </summary>
	public string GetTag() => tag;
}

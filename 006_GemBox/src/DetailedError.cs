/*
 * An exception whose message is built from a subject and zero or more detail strings before the
 * base constructor runs. Both inputs are kept for callers to read later. BuildMessage picks one of
 * three layouts by detail count: subject only, one detail on the same line, or each detail on its
 * own indented line.
 */
using System;

internal sealed class DetailedError : ValidationException2
{
	#region Constructors

	/// <summary>
	/// Passes an empty array, so the message takes the no-details form.
	/// </summary>
	public DetailedError(String subject) : this(subject, System.Array.Empty<System.String>())
	{
	}

	/// <summary>
	/// details must not be null, because BuildMessage reads its Count before the fields are set.
	/// </summary>
	public DetailedError(String subject, System.Collections.Generic.IReadOnlyCollection<String> details) : base(DetailedError.BuildMessage(subject, details))
	{
		this.subject = subject;
		this.details = details;
	}
	#endregion
	#region PrivateStaticMethods

	private static String BuildMessage(System.String subject, System.Collections.Generic.IReadOnlyCollection<System.String> details)
	{
		if (details.Count == 0)
			return ResourceStrings.GetString(-1865257841) + subject + ResourceStrings.GetString(-1865257741);

		// With exactly one detail, it is appended after a separator on the same line as the
		// subject.
		if (details.Count == 1)
			return ResourceStrings.GetString(-1865257841) + subject + ResourceStrings.GetString(-1865257764) + System.Linq.Enumerable.First<System.String>(details);

		// With two or more details, a newline follows the header and each detail is prefixed by
		// Indent and joined with Environment.NewLine. The Indent delegate is created on first use
		// and cached in LineIndenter.transform.
		return ResourceStrings.GetString(-1865257841) + subject + ResourceStrings.GetString(-1865260264) + System.Environment.NewLine + System.String.Join(System.Environment.NewLine, System.Linq.Enumerable.Select<System.String, System.String>(details, DetailedError.LineIndenter.transform ?? (DetailedError.LineIndenter.transform = DetailedError.LineIndenter.instance.Indent)));
	}
	#endregion
	#region PublicMethods

	public System.String GetSubject() { return this.subject; }

	public System.Collections.Generic.IReadOnlyCollection<System.String> GetDetails() { return this.details; }
	#endregion
	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.String subject;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.IReadOnlyCollection<System.String> details;
	#endregion
	#region Nested Classes

	[System.Serializable]
	private sealed class LineIndenter
	{
		#region PublicStaticFields

		/// <summary>
		/// Null until the first message with several details is built. From then on it holds the
		/// Indent delegate.
		/// </summary>
		public static System.Func<System.String, System.String> transform;

		public static readonly DetailedError.LineIndenter instance = new DetailedError.LineIndenter();
		#endregion

		public LineIndenter() { }

		/// <summary>
		/// Adds the same resource-string prefix to every detail line.
		/// </summary>
		internal System.String Indent(System.String line) { return ResourceStrings.GetString(-1865257831) + line; }
	}
	#endregion
}

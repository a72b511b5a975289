/// <summary>Comment kind.</summary>
internal enum CommentKind
{
	/// <summary>Undetermined</summary>
	[ValueLabel(null, false)]
	Unknown,
	/// <summary>Reply</summary>
	[ValueLabel("R", false)]
	Reply,
	/// <summary>Group</summary>
	Group
}

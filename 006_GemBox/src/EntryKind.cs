/*
 * Lists kinds of entry, with NotSet as zero.
 */
#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum EntryKind
{
	NotSet,
	Link,
	File,
	/// <summary>
	/// Presentation is pinned to 5, which leaves the values 3 and 4 without members.
	/// </summary>
	Presentation = 5
}

/*
 * Relationship kinds with gaps: NotSet 0, Link 1, File 2, then Presentation 5.
 */
#nullable disable

enum RelationshipKind : int
{
	NotSet = 0,
	Link = 1,
	File = 2,
	Presentation = 5,
}

/// <summary>
/// Defines two shared ContentTypeHandler instances, Heading and Body, built once in the static
/// constructor. Each gets a content type, relationship type, default name and namespace fetched
/// from StringTable by numeric id, and is then published through a readonly static field.
/// </summary>
internal abstract class TextStyles : ImageRelationshipTypes
{
	public static readonly ContentTypeHandler Heading;

	public static readonly ContentTypeHandler Body;

	protected TextStyles()
	{
	}

	static TextStyles()
	{
		ContentTypeHandler heading = new ContentTypeHandler();
		heading.SetContentType(StringTable.Get(-1060853755));
		heading.SetRelationshipType(StringTable.Get(-1060853519));
		heading.SetDefaultName(StringTable.Get(-1060669654));
		heading.SetNamespace(StringTable.Get(-1060923567));
		Heading = heading;
		ContentTypeHandler body = new ContentTypeHandler();
		body.SetContentType(StringTable.Get(-1060853058));
		body.SetRelationshipType(StringTable.Get(-1060853404));
		body.SetDefaultName(StringTable.Get(-1060681179));
		body.SetNamespace(StringTable.Get(-1060935495));
		Body = body;
	}
}

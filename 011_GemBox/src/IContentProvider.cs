/// <summary>
/// Something that can return its content as a ContentStream.
/// </summary>
internal interface IContentProvider
{
    ContentStream GetContent();
}

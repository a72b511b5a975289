/// <summary>
/// A single query that tells whether the object holds content.
/// </summary>
internal interface IHasContent
{
    bool HasContent();
}

/// <summary>
/// Represents text properties.
/// </summary>
internal interface ITextProperties
{
    string GetTitle();
    string GetName();
    DocumentPermissions GetPermissions();
    ResourceLink GetOwner();
    ContentBlock GetContent();
    /// <summary>
    /// The extent is nullable and may be absent, so check HasValue before use.
    /// </summary>
    ExtentSize? GetExtent();
}

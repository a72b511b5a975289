/// <summary>
/// Returns the bytes of a named resource via ReadResource.
/// </summary>
internal interface IResourceReader
{
    byte[] ReadResource(string name);
}

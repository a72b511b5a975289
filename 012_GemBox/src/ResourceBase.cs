/// <summary>
/// Abstract base with only a protected constructor, so it can be instantiated only through
/// subclasses.
/// </summary>
internal abstract class ResourceBase {
    protected ResourceBase() {
    }
}

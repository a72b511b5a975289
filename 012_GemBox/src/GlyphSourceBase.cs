/// <summary>
/// Abstract base with one parameterless int-returning member for subclasses to supply.
/// </summary>
internal abstract class GlyphSourceBase {
public abstract int __n96fafa62bde46d62f28f39c9();
}

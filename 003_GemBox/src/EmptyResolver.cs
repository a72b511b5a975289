/*
 * Resolver that never resolves anything. Each TryResolveType overload returns false with index -1,
 * both image lookups return false with a null image, and Resolve hands back the writer it
 * receives. It fits wherever a resolver is required but no lookup should succeed.
 */
using System.Diagnostics.CodeAnalysis;

internal sealed class EmptyResolver : ResolverBase {
    public EmptyResolver() {
    }
    /// <summary>
    /// -1 marks "not found"; callers must check the false result before using the index.
    /// </summary>
    public override bool TryResolveType(FontHandle font, out int index) {
        index = -1;
        return false;
    }
    public override bool TryResolveType(ShapeModel.Outline outline, out int index) {
        index = -1;
        return false;
    }
    public override bool TryResolveType(GlyphData[] glyphs, out int index) {
        index = -1;
        return false;
    }
    public override bool TryResolveType(DrawableElement element, out int index) {
        index = -1;
        return false;
    }
    public override bool TryResolveType(Brush3 brush, out int index) {
        index = -1;
        return false;
    }
    public override bool TryResolveType(Pen pen, out int index) {
        index = -1;
        return false;
    }
    public override bool TryResolveType(ItemList<byte> data, out int index) {
        index = -1;
        return false;
    }
    public override bool TryResolveObject(object source, out CachedImage image) {
        image = null;
        return false;
    }
    public override bool TryResolveSized(object source, ImageSize size, PageCursor cursor, [NotNullWhen(true)] out CachedImage image) {
        image = null;
        return false;
    }
    /// <summary>
    /// Pass-through: the same writer comes back unchanged, so a chain of resolver calls keeps its
    /// original writer.
    /// </summary>
    public override ContentWriter3 Resolve(ContentWriter3 writer) {
        return writer;
    }
}

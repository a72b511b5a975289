/// <summary>
/// Base for lookup subtables: stores the parse context given at construction and leaves applying a
/// lookup at a glyph index to each subclass's TryApply.
/// </summary>
abstract class LookupSubtable
{
    protected LookupSubtable(ParseContext2 context)
    {
        this.context = context;
    }

    abstract public bool TryApply(ShapingContext context, GlyphLayout layout, AnnotationCollection glyphs, FourCharCode feature, int index, int limit);

    public ParseContext2 GetContext()
    {
        return this.context;
    }

    private readonly ParseContext2 context;
}

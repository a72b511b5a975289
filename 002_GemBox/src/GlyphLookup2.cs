/// <summary>
/// An abstract glyph lookup whose Create factory returns a SingleSubstitution; Reset does nothing
/// and CanApply returns false, leaving Substitute, Adjust and Position to subclasses.
/// </summary>
abstract class GlyphLookup2 : TableCursorBase, ArrayStorage, IDrawingMetrics
{
   public abstract int Substitute(int p0);

   public abstract PixelFormat4 Adjust(PixelFormat4 p0, int p1);

   public abstract PixelFormat4 Position(PixelFormat4 p0, int p1);

   public GlyphLookup2(IGlyphMap2 glyphMap, LookupContext context) : base(glyphMap, context) { }

   public static GlyphLookup2 Create(IFontTableTransform transform, LookupContext context) => new SingleSubstitution(transform, context);

   public void Reset()
   {
   }

   public bool CanApply(int p0)
   {
      return false;
   }
}

/// <summary>
/// A lookup subtable that never applies: TryApply returns false for any input and leaves the layout
/// and annotations untouched.
/// </summary>
internal sealed class EmptySubtable : LookupSubtable
    {
        public EmptySubtable()
            : base(ParseContext2.White)
        {
        }

        public override bool TryApply(ShapingContext context, GlyphLayout layout, AnnotationCollection annotations, FourCharCode tag, int start, int count) => false;
    }

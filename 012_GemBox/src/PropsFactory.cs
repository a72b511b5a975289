/*
 * Interns paragraph, text-run and line styles so that equal property sets share one instance. Each
 * dictionary stores the same object as key and value, and equality is whatever these types define
 * for Equals and GetHashCode. InternNode interns its nested run style through InternShape, which
 * interns the decorations and effects styles through InternLineStyle.
 */
using System.Collections.Generic;

internal sealed class PropsFactory
{
    private readonly Dictionary<ParagraphProps, ParagraphProps> paragraphCache = new Dictionary<ParagraphProps, ParagraphProps>();
    private readonly Dictionary<TextRunStyle, TextRunStyle> runStyleCache = new Dictionary<TextRunStyle, TextRunStyle>();
    private readonly Dictionary<LineStyle, LineStyle> lineStyleCache = new Dictionary<LineStyle, LineStyle>();

    public PropsFactory()
    {

    } // PropsFactory()

    internal ParagraphProps InternNode(ParagraphProps props)
    {
        ParagraphProps interned;
        if (!paragraphCache.TryGetValue(props, out interned))
        {
            // On a miss, a fresh instance is built from the input's parts with the nested style
            // already interned. That instance, not the caller's, is cached and returned.
            interned = new ParagraphProps(InternShape(props.gnz()), props.goa(), props.goc(), props.goe(), props.gog());
            paragraphCache.Add(interned, interned);
        }
        return interned;

    } // InternNode(ParagraphProps)

    internal TextRunStyle InternShape(TextRunStyle style)
    {
        TextRunStyle interned;
        if (!runStyleCache.TryGetValue(style, out interned))
        {
            interned = new TextRunStyle(style.GetFontFamily(), style.GetFontSize(), style.GetCulture(), style.GetForeground(), style.GetTypography(), InternLineStyle(style.GetTextDecorations()), InternLineStyle(style.GetTextEffects()));
            runStyleCache.Add(interned, interned);
        }
        return interned;

    } // InternShape(TextRunStyle)

    private LineStyle InternLineStyle(LineStyle style)
    {
        if (style == null)
        {
            return null;
        }
        LineStyle interned;
        if (!lineStyleCache.TryGetValue(style, out interned))
        {
            // Unlike the other two caches, this one stores the caller's own instance, so that
            // instance becomes the shared one.
            interned = style;
            lineStyleCache.Add(interned, interned);
        }
        return interned;

    } // InternLineStyle(LineStyle)

} // class PropsFactory

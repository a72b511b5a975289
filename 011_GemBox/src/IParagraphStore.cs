/*
 * Exposes header and footer ranges, a body, numbering and a content check, plus range resolution
 * from animation state and font assignment.
 */
using System.Collections.Generic;

internal interface IParagraphStore
{
    Anchor GetHeaderRange();

    Anchor GetFooterRange();

    Geometry3 GetBody();

    AnnotationCollection GetNumbering();

    bool HasContent();

    BreakKind2 ResolveRange(AnimationState state);

    void SetFonts(IList<BoxElement> fonts);
}

/*
 * Models an item in a vertical layout whose space before and after depends on its GraphicsState,
 * its neighbours in the owning content, and an optional frame. GetLeadingOffset combines the
 * previous item's trailing offset with this item's top border space, so adjacent gaps collapse
 * rather than add up.
 */
using GemBox.Pdf.Content;
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
internal sealed partial class LayoutItem : ContentNode2, ElementGroup {
    private GraphicsState spacing;
    private IndexedElement frame;
    private bool isSelected;
    private TextStyle textStyle;
    public LayoutItem() {
        elements = new ContentCollection(this);
    }
    public ContentCollection Elements {
        get {
            return elements;
        }
    }
    /// <summary>
    /// Creates the GraphicsState on first access, so the spacing methods below never see null.
    /// </summary>
    public GraphicsState GetSpacing() {
        return spacing ?? (spacing = new GraphicsState());
    }
    public void SetSpacing(GraphicsState value) {
        spacing = value;
    }
    public IndexedElement GetFrame() {
        return frame;
    }
    /// <summary>
    /// An attached frame is given this item's element collection. A null frame is stored without
    /// that call.
    /// </summary>
    public void SetFrame(IndexedElement value) {
        frame = value;
        if (frame != null) {
            frame.SetElements(Elements);
        }
    }
    /// <summary>
    /// After a LayoutItem the gap collapses: offset 14, a previous trailing offset of 14 and a
    /// 2-point top border give max(14 - 14 + 2, 0) = 2. Otherwise the border space is simply added
    /// to offset, with no floor at zero.
    /// </summary>
    public double GetLeadingOffset(double offset) {
        int index = GetContent().IndexOf(this);
        if (index > 0) {
            if (GetContent()[index - 1] is LayoutItem previous) {
                return Math.Max(offset - previous.GetTrailingOffset() + GetLeadingSpaceValue(), 0);
            }
        }
        return offset + GetLeadingSpaceValue();
    }
    /// <summary>
    /// When reversed, the result is 14 points, except for the first item or a framed item, which
    /// get 0. Otherwise the flatness value is used.
    /// </summary>
    public double GetLeadingSpace() {
        GraphicsState state = GetSpacing();
        if (state.GetReversed()) {
            if ((object)GetContent().First != (object)this && frame == null) {
                return 14;
            }
            return 0;
        } else {
            return state.GetFlatness();
        }
    }
    /// <summary>
    /// Only a plain border counts. No pattern, a ConfigurableElement owner, or a shaded or drawn
    /// border all give 0.
    /// </summary>
    public double GetTrailingSpace() {
        if (!GetSpacing().HasPattern() || GetContent().GetOwner() is ConfigurableElement) {
            return 0;
        }
        BorderStyle2 border = GetSpacing().GetPattern();
        if (border.GetIsShaded() || border.GetIsDrawn()) {
            return 0;
        }
        return border.GetBottom().ToPoints();
    }
    /// <summary>
    /// When dashed, the last item gets 0. A framed item gets 14 only when the next item is a
    /// LayoutItem with no frame or a different frame tag, and 0 otherwise. An unframed item gets
    /// 14. When not dashed, the miter limit is used.
    /// </summary>
    public double GetTrailingOffset() {
        GraphicsState state = GetSpacing();
        if (state.GetDashed()) {
            if ((object)GetContent().Last == (object)this) {
                return 0;
            }
            if (frame != null) {
                if (GetContent()[GetContent().IndexOf(this) + 1] is LayoutItem next) {
                    if (next.frame == null || next.frame.GetTag() != frame.GetTag()) {
                        return 14;
                    }
                }
                return 0;
            }
            return 14;
        } else {
            return state.GetMiterLimit();
        }
    }
    /// <summary>
    /// Mirrors GetTrailingSpace but uses the top border and treats a rounded border, not a drawn
    /// one, as giving 0.
    /// </summary>
    public double GetLeadingSpaceValue() {
        if (!GetSpacing().HasPattern() || GetContent().GetOwner() is ConfigurableElement) {
            return 0;
        }
        BorderStyle2 border = GetSpacing().GetPattern();
        if (border.GetIsShaded() || border.GetIsRounded()) {
            return 0;
        }
        return border.GetTop().ToPoints();
    }
    public bool GetIsSelected() {
        return isSelected;
    }
    public void SetIsSelected(bool value) {
        isSelected = value;
    }
    public TextStyle GetTextStyle() {
        return textStyle;
    }
    public void SetTextStyle(TextStyle value) {
        textStyle = value;
    }
    public override ContentItem CreateItem() {
        return new IPdfVisitor();
    }
}

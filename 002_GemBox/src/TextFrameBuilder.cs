/*
 * Measures a block of flowing text by serving as its own layout context. ApplyTextFormat hands
 * this object to a FlowLayouter, keeps the runs passed back through IPageLayoutContext.SetItems,
 * and stores their total height as the base height. The same object acts as a geometry processor:
 * it collects floating objects in a lazily created list and forwards modifier checks to
 * FxkExtensions. It also acts as a stroke style that reads brushes from the style given to
 * BindSource. The first layout area is built from GetBounds, so SetBounds has to come before
 * ApplyTextFormat, and BindSource must come before any brush getter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TextFrameBuilder : IPageLayoutContext, IGeometryProcessor, IStrokeStyle
{
    private ConfigurableElement _element;
    private NameTable3 _nameTable;
    private FlowLayouter _layout;
    private List<RenderedItem> _runs;
    private bool _isFittable;
    /// <summary>
    /// Height computed by the last ApplyTextFormat; _height, when set, takes precedence over it.
    /// </summary>
    private double _measuredHeight;
    private double? _height;
    private LayoutBudget _options;
    private List<FloatingObject> _floatingObjects;
    private Rectangle2 _bounds;
    private IStrokeStyle _style;
    private double _opacity;
    private double _lineOpacity;

    internal TextFrameBuilder(ConfigurableElement element, LayoutBudget options, NameTable3 nameTable)
    {
        _element = element;
        _nameTable = nameTable;
        _options = options;
    }

    internal Rectangle2 GetBounds()
    {
        return this._bounds;
    }

    internal void SetBounds(Rectangle2 bounds)
    {
        _bounds = bounds;
    }

    internal void BindSource(IStrokeStyle style)
    {
        // Opacities are copied here, while brushes are read from the style on each call, so later
        // opacity changes on the source are not seen.
        _style = style;
        _opacity = style.GetOpacity();
        _lineOpacity = style.GetLineOpacity();
    }

    internal void ApplyTextFormat()
    {
        // Starts true so the first area is offered during either layout below.
        this._isFittable = true;
        var lastItem = this._element.GetRegistry().LastOrDefault() as LayoutItem;

        if (lastItem != null && lastItem.Elements.GetItemCount() == 1)
        {
            var formattedText = lastItem.Elements.First() as External.Rendering.DocumentObjectModel.FormattedText;

            if (formattedText != null)
            {
                // Check if the text holds only blanks and white space.
                var test2 = formattedText.Elements.All(
                o => o is SpaceElement space
                    ? space.GetKind() is SpaceKind.None or SpaceKind.Blank
                    : o is OutlineItem text && text.GetName().All(character => char.IsWhiteSpace(character)));

                if (test2)
                {
                    // Changes the blank white space font to the item's own text style, instead of the default fallback font.

                    var resetFont = formattedText.Font;
                    formattedText.Font = lastItem.GetTextStyle();
                    var adapter = new ElementListAdapter(_element);
                    adapter.Add(lastItem);
                    this._layout = new FlowLayouter(this, this._options, this._element.GetRegistry(), true);
                    this._layout.LayoutFrom(null);

                    var keepBlankFont = false;

                    // _runs holds only what a layout passed back through SetItems, or what an
                    // earlier call left behind; null or empty means the font is restored.
                    if (this._runs?.Count > 0)
                    {
                        var lastTextSegment = this._runs.LastOrDefault().GetContent() as TextSegment;
                        // A final run whose content is a TextSegment of length 1 keeps the item's
                        // font and marks the frame unfittable. The normal layout below is then
                        // skipped, and GetFirstArea returns null afterwards.
                        keepBlankFont = lastTextSegment != null && lastTextSegment.GetLength() == 1;
                    }

                    if (keepBlankFont)
                    {
                        this._isFittable = false;
                    }
                    else
                    {
                        // Restore font.
                        formattedText.Font = resetFont;
                        this._isFittable = true;
                    }
                }
            }
        }

        if (this._isFittable)
        {
            // Otherwise measure as normal.
            this._layout = new FlowLayouter(this, this._options, this._element.GetRegistry(), true);
            this._layout.LayoutFrom(null);
        }

        // Measured from whichever layout ran last; with no runs the array is empty.
        this._measuredHeight = RenderedItem.GetTotalHeight(GetLinesArray(), false);
    }

    public bool ContainsFlaggedItem()
    {
        if (this._floatingObjects != null)
        {
            // True as soon as any floating object reports IsAnchored.
            return this._floatingObjects.FindIndex(item => item.IsAnchored()) >= 0;
        }

        return false;
    }

    public bool ScanItems(int index, out bool fit, out bool justFitted)
    {
        fit = false;
        justFitted = false;

        if (this._floatingObjects != null)
        {
            // Every frame is checked with the same flags and there is no early exit, so each one
            // may set fit or justFitted.
            for (int i = 0; i < this._floatingObjects.Count; i++)
            {
                this._floatingObjects[i].GetFrame().CheckFit(index, ref fit, ref justFitted);
            }
        }

        return fit || justFitted;
    }

    public bool HasNonBlankContent()
    {
        if (this._floatingObjects != null)
        {
            for (int i = 0; i < this._floatingObjects.Count; i++)
            {
                var item = this._floatingObjects[i];

                if (item.HasOpenContainers())
                {
                    // Only objects with open containers count, and only when their anchor
                    // paragraph's kind is neither None nor Paragraph.
                    var kind = item.GetAnchor().GetParagraph().GetKind();

                    if (kind != ParagraphKind.None
                        && kind != ParagraphKind.Paragraph)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    internal ConfigurableElement GetDocument()
    {
        return this._element;
    }

    public double GetHeight()
    {
        return this._height ?? GetBaseHeight();
    }

    public void SetHeight(double height)
    {
        this._height = height;
    }

    public double GetBaseHeight()
    {
        return this._measuredHeight;
    }

    internal RenderedItem[] GetLinesArray()
    {
        if (this._runs != null)
        {
            // Returns a copy, so callers cannot change the stored runs through it.
            return this._runs.ToArray();
        }

        return Array.Empty<RenderedItem>();
    }

    #region IPageLayoutContext

    NameTable3 IPageLayoutContext.GetNameTable()
    {
        return this._nameTable;
    }

    IGeometryProcessor IPageLayoutContext.GetGeometryProcessor()
    {
        return this;
    }

    bool IPageLayoutContext.IsNested()
    {
        return false;
    }

    BoundingBoxBase IPageLayoutContext.GetFirstArea()
    {
        if (!this._isFittable)
            return null;

        // Gives the area the bounds' left, top and width, with double.MaxValue as a practically
        // unlimited height.
        return new Rectangle2(GetBounds().GetLeft(), GetBounds().GetTop(), GetBounds().GetWidth(), double.MaxValue);
    }

    BoundingBoxBase IPageLayoutContext.GetLastArea()
    {
        return null;
    }

    void IPageLayoutContext.SetItems(IList<RenderedItem> value)
    {
        // A List is stored as is, so later changes the caller makes to it show here; any other
        // IList is copied.
        this._runs = value as List<RenderedItem> ?? new List<RenderedItem>(value);
    }

    RenderCommands IPageLayoutContext.GetCommands(LayoutSource source)
    {
        return RenderCommands.None;
    }

    #endregion

    #region IGeometryProcessor

    bool IGeometryProcessor.IsClosed()
    {
        // Reports true once at least one floating object has been added to the list from
        // GetSegments.
        return this._floatingObjects != null && this._floatingObjects.Count > 0;
    }

    List<FloatingObject> IGeometryProcessor.GetSegments()
    {
        if (this._floatingObjects == null)
        {
            // Created on first request, so callers add floating objects to the same list this
            // class scans.
            this._floatingObjects = new List<FloatingObject>();
        }

        return this._floatingObjects;
    }

    PreciseRect IGeometryProcessor.Offset(in PreciseRect rect, double offset)
    {
        return FxkExtensions.ApplyModifiers(this, in rect, offset);
    }

    bool IGeometryProcessor.TryApply(in PreciseRect rect, bool force, out double? position, out bool moved, out PreciseRect result)
    {
        if (!this._element.GetEnabled())
        {
            // A disabled element skips the modifiers and reports success with no position, no move
            // and a default rectangle.
            return SkipModifiers(in rect, out position, out moved, out result);
        }

        return FxkExtensions.TryApplyModifiers(this, rect, force, out position, out moved, out result);
    }

    bool IGeometryProcessor.TryValidate(in PreciseRect rect, bool force, out double? position, out bool moved, out PreciseRect result)
    {
        if (!this._element.GetEnabled())
        {
            return SkipModifiers(in rect, out position, out moved, out result);
        }

        return FxkExtensions.TryValidateModifiers(this, in rect, force, out position, out moved, out result);
    }

    private static bool SkipModifiers(in PreciseRect rect, out double? position, out bool moved, out PreciseRect result)
    {
        position = null;
        moved = false;
        result = default;
        return true;
    }

    #endregion

    #region IStrokeStyle

    PreciseRect IStrokeStyle.GetFillBrush()
    {
        return this._style.GetFillBrush();
    }

    void IStrokeStyle.SetFillBrush(PreciseRect value)
    {
        // Brushes come only from the bound style and cannot be set here.
        throw new NotSupportedException();
    }

    PreciseRect IStrokeStyle.GetLineBrush()
    {
        return this._style.GetLineBrush();
    }

    void IStrokeStyle.SetLineBrush(PreciseRect value)
    {
        throw new NotSupportedException();
    }

    double IStrokeStyle.GetOpacity()
    {
        return this._opacity;
    }

    double IStrokeStyle.GetLineOpacity()
    {
        return this._lineOpacity;
    }

    bool IStrokeStyle.HasStyle(FloatingObject item)
    {
        // No item has its own style; GetStyleBrush throws if it is called anyway.
        return false;
    }

    PreciseRect IStrokeStyle.GetStyleBrush(FloatingObject item)
    {
        throw new NotSupportedException();
    }

    IStrokeStyle IStrokeStyle.Clone()
    {
        // Returns this same instance, so the clone shares all state with the builder.
        return this;
    }

    #endregion
}

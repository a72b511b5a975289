internal sealed partial class FilterState : IGeometryProcessor, IStrokeStyle
{
    /// <summary>
    /// Built from the constructor's size and fixed afterwards, because SetFillBrush throws instead
    /// of replacing it.
    /// </summary>
    private readonly PreciseRect fillBrush;

    /// <summary>
    /// When true, GetEffectiveBrush may narrow the fill brush to the vertical span of the line
    /// brush.
    /// </summary>
    private readonly bool useLineExtent;

    /// <summary>
    /// Created on the first GetSegments call, so null means segments have never been asked for.
    /// </summary>
    private System.Collections.Generic.List<FloatingObject>? segments;

    /// <summary>
    /// Assigned only in the constructor, so GetInitialState keeps returning the constructor's line
    /// brush after SetLineBrush replaces lineBrush.
    /// </summary>
    private readonly PreciseRect initialState;

    private PreciseRect lineBrush;

    /// <summary>
    /// Optional. Offset and the Try methods run it after this object's own modifiers and before
    /// secondaryTransform.
    /// </summary>
    private TextFrameBuilder? primaryTransform;

    private TextFrameBuilder? secondaryTransform;

    private double leftBound;

    private double topBound;

    private double rightBound;

    private double bottomBound;

    private bool clipped;

    private bool inverted;

    public FilterState(DoubleSize size, PreciseRect lineBrush, bool useLineExtent)
    {
        this.fillBrush = new PreciseRect(size);
        this.useLineExtent = useLineExtent;
        SetLineBrush(lineBrush);
        initialState = lineBrush;
    }

    public PreciseRect GetInitialState()
    {
        return initialState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PreciseRect GetLineBrush()
    {
        return lineBrush;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLineBrush(PreciseRect value)
    {
        // Unlike fillBrush and initialState, the line brush can change after construction.
        lineBrush = value;
    }

    public TextFrameBuilder? GetPrimaryTransform()
    {
        return primaryTransform;
    }

    internal void SetPrimaryTransform(TextFrameBuilder? value)
    {
        primaryTransform = value;
    }

    public TextFrameBuilder? GetSecondaryTransform()
    {
        return secondaryTransform;
    }

    internal void SetSecondaryTransform(TextFrameBuilder? value)
    {
        secondaryTransform = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetOpacity()
    {
        return leftBound;
    }

    public void SetLeftBound(double value)
    {
        leftBound = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetTopBound()
    {
        return topBound;
    }

    public void SetTopBound(double value)
    {
        topBound = value;
    }

    public double GetRightBound()
    {
        return rightBound;
    }

    public void SetRightBound(double value)
    {
        rightBound = value;
    }

    public double GetBottomBound()
    {
        return bottomBound;
    }

    public void SetBottomBound(double value)
    {
        bottomBound = value;
    }

    public bool IsClipped()
    {
        return clipped;
    }

    public void SetClipped(bool value)
    {
        clipped = value;
    }

    public bool IsInverted()
    {
        return inverted;
    }

    public void SetInverted(bool value)
    {
        inverted = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PreciseRect GetFillBrush()
    {
        return fillBrush;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFillBrush(PreciseRect value)
    {
        throw new System.NotSupportedException();
    }

    public DoubleSize GetBaseStateSource()
    {
        return fillBrush.GetSize();
    }

    public System.Collections.Generic.Dictionary<gfu, RenderedItem[]> GetSpanCache()
    {
        // Creates the cache on first use, so later calls share one dictionary.
        if (spanCache == null)
        {
            spanCache = new System.Collections.Generic.Dictionary<gfu, RenderedItem[]>();
        }

        return spanCache;
    }

    public bool HasActiveFilter()
    {
        if (segments != null)
        {
            // True when at least one segment is anchored. False when the list was never created or
            // when no segment is anchored.
            return segments.FindIndex(segment =>
            {
                return segment.IsAnchored();
            }) >= 0;
        }

        return false;
    }

    public void RemoveCachedEntries(ContentNode2 node)
    {
        // There is nothing to remove if the cache was never created. RemoveCacheKeys uses
        // spanCache without a null check, so its callers must make sure the cache exists first.
        if (spanCache == null)
        {
            return;
        }

        // Only the node's children that are gfu are used as keys.
        RemoveCacheKeys(System.Linq.Enumerable.
        ToArray<gfu>(System.Linq.Enumerable.
        OfType<gfu>((
        System.Collections.IEnumerable)node.EnumerateChildren())));
    }

    public void RemoveCacheKeys(gfu[] keys)
    {
        if (keys.Length == 0)
        {
            return;
        }

        var removed = false;
        foreach (var key in keys)
        {
            // The |= operator lets every Remove call run while recording whether any key was
            // present.
            removed |= spanCache.Remove(key);
        }

        if (!removed)
        {
            return;
        }

        // If exactly one entry survives and its key's bdcl() matches the resource string, the
        // cache is emptied. For example, removing two of three keys leaves one entry to test.
        if (spanCache.Count == 1)
        {
            if (System.Linq.Enumerable.
            First<System.Collections.Generic.KeyValuePair<gfu, RenderedItem[]>>((
            System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<gfu, RenderedItem[]>>)
            spanCache).Key.bdcl() ==
            ResourceStrings.ResolveString(1898335515))
            {
                spanCache.Clear();
            }
        }
    }

    bool IStrokeStyle.HasStyle(FloatingObject floatingObject)
    {
        return floatingObject.jje();
    }

    PreciseRect IStrokeStyle.GetEffectiveBrush(FloatingObject floatingObject)
    {
        // Returns the full fill brush unless useLineExtent is set and floatingObject.jir().ynl()
        // is false. In that case X and width come from the fill brush, and Y and height come from
        // the current line brush.
        if (!useLineExtent || floatingObject.jir().ynl())
        {
            return fillBrush;
        }

        return new PreciseRect(fillBrush.GetX(), GetLineBrush().GetY(), fillBrush.GetWidth(), GetLineBrush().GetHeight());
    }

    IStrokeStyle IStrokeStyle.Clone()
    {
        // Returns the same instance, so a clone shares every field with the original.
        return this;
    }

    bool IGeometryProcessor.IsClosed()
    {
        // True only once GetSegments has created the list and something has been added to it.
        return segments != null && segments.Count > 0;
    }

    System.Collections.Generic.List<FloatingObject> IGeometryProcessor.GetSegments()
    {
        if (segments == null)
        {
            segments = new System.Collections.Generic.List<FloatingObject>();
        }

        return segments;
    }

    PreciseRect IGeometryProcessor.Offset(in PreciseRect rect, double distance)
    {
        // Modifiers run in sequence: this object first, then the primary and secondary transforms
        // when set, each receiving the previous result.
        var result = FxkExtensions.ApplyModifiers(this, rect, distance);
        if (GetPrimaryTransform() != null)
        {
            result = FxkExtensions.ApplyModifiers(GetPrimaryTransform(), result, distance);
        }

        if (GetSecondaryTransform() != null)
        {
            result = FxkExtensions.ApplyModifiers(GetSecondaryTransform(), result, distance);
        }

        return result;
    }

    bool IGeometryProcessor.TryApplyModifiers(in PreciseRect rect, bool flag, out double? value, out bool changed, out PreciseRect result)
    {
        // Unlike Offset, every step gets the original rect, so the out values come from the last
        // step that ran. The first failing step stops the chain and returns false.
        if (!FxkExtensions.TryApplyModifiers(this, rect, flag, out value, out changed, out result))
        {
            return false;
        }

        if (GetPrimaryTransform() != null && !FxkExtensions.TryApplyModifiers(GetPrimaryTransform(), rect, flag, out value, out changed, out result))
        {
            return false;
        }

        if (GetSecondaryTransform() != null && !FxkExtensions.TryApplyModifiers(GetSecondaryTransform(), rect, flag, out value, out changed, out result))
        {
            return false;
        }

        return true;
    }

    bool IGeometryProcessor.TryValidateModifiers(in PreciseRect rect, bool flag, out double? value, out bool changed, out PreciseRect result)
    {
        // Uses the same order and early exit as TryApplyModifiers, but calls the validating
        // variant.
        if (!FxkExtensions.TryValidateModifiers(this, rect, flag, out value, out changed, out result))
        {
            return false;
        }

        if (GetPrimaryTransform() != null && !FxkExtensions.TryValidateModifiers(GetPrimaryTransform(), rect, flag, out value, out changed, out result))
        {
            return false;
        }

        if (GetSecondaryTransform() != null && !FxkExtensions.TryValidateModifiers(GetSecondaryTransform(), rect, flag, out value, out changed, out result))
        {
            return false;
        }

        return true;
    }
}

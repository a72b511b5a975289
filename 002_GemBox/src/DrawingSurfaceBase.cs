/// <summary>
/// Base for drawing surfaces. The owner cache and the opaque and cached flags are fixed at
/// construction, while nesting level, depth and optional width bounds can change.
/// CreateDrawingContext is a non-virtual entry point that passes its state argument unchanged to
/// the subclass's CreateDrawingContextCore.
/// </summary>
internal abstract class DrawingSurfaceBase
{
    private readonly BitmapCache ownerContext;
    private readonly bool isOpaque;
    private readonly bool isCached;
    private int nestingLevel;
    /// <summary>
    /// Null means no bound has been set.
    /// </summary>
    private double? minimumWidth;
    private double? maximumWidth;
    /// <summary>
    /// Depth starts at 1, while nesting level starts at 0.
    /// </summary>
    private int depth = 1;

    protected abstract DrawingContext3 CreateDrawingContextCore(object state);

    protected DrawingSurfaceBase(BitmapCache ownerContext, bool isOpaque, bool isCached)
    {
        this.ownerContext = ownerContext;
        this.isOpaque = isOpaque;
        this.isCached = isCached;
    }

    public BitmapCache GetOwnerContext()
    {
        return ownerContext;
    }

    public bool IsOpaque()
    {
        return isOpaque;
    }

    public bool IsCached()
    {
        return isCached;
    }

    internal int GetNestingLevel()
    {
        return nestingLevel;
    }

    internal void SetNestingLevel(int value)
    {
        nestingLevel = value;
    }

    internal int GetDepth()
    {
        return depth;
    }

    internal void SetDepth(int value)
    {
        depth = value;
    }

    internal double? GetMinimumWidth()
    {
        return minimumWidth;
    }

    internal void SetMinimumWidth(double? value)
    {
        minimumWidth = value;
    }

    internal double? GetMaximumWidth()
    {
        return maximumWidth;
    }

    internal void SetMaximumWidth(double? value)
    {
        maximumWidth = value;
    }

    /// <summary>
    /// The base returns null rather than an empty array, so callers must check for null unless a
    /// subclass overrides this.
    /// </summary>
    public virtual ImageFormat3[] ChildNodes
    {
        get
        {
            return null;
        }
    }

    public DrawingContext3 CreateDrawingContext(object state)
    {
        return CreateDrawingContextCore(state);
    }
}

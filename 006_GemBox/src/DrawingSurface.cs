/// <summary>
/// Base class of surfaces that create drawing contexts.
/// </summary>
internal abstract class DrawingSurface
{
    private readonly ImageCache _surface;
    private readonly bool _canRead;
    private readonly bool _canWrite;
    private int _drawingDepth;
    private double? _scaleX;
    private double? _scaleY;

    /// <summary>
    /// Creates the drawing context for the specified target.
    /// </summary>
    /// <param name="target">The rendering target.</param>
    protected abstract DrawingContextBase CreateDrawingContextCore(object target);

    /// <summary>
    /// Starts at 1 instead of 0; it is changed only through SetContextCount.
    /// </summary>
    private int _contextCount = 1;

    /// <summary>
    /// Initializes a new instance of a <see cref="DrawingSurface" /> class.
    /// </summary>
    /// <param name="surface">The image cache of the surface.</param>
    /// <param name="canRead">Indicates whether the surface can be read.</param>
    /// <param name="canWrite">Indicates whether the surface can be written.</param>
    protected DrawingSurface(ImageCache surface, bool canRead, bool canWrite)
    {
        _surface = surface;
        _canRead = canRead;
        _canWrite = canWrite;
    }

    #region Properties

    public ImageCache GetSurface()
    {
        return _surface;
    }

    public bool CanRead()
    {
        return _canRead;
    }

    public bool CanWrite()
    {
        return _canWrite;
    }

    internal int GetDrawingDepth()
    {
        return _drawingDepth;
    }

    internal void SetDrawingDepth(int value)
    {
        _drawingDepth = value;
    }

    internal int GetContextCount()
    {
        return _contextCount;
    }

    internal void SetContextCount(int value)
    {
        _contextCount = value;
    }

    internal double? GetScaleX()
    {
        return _scaleX;
    }

    internal void SetScaleX(double? value)
    {
        _scaleX = value;
    }

    internal double? GetScaleY()
    {
        return _scaleY;
    }

    internal void SetScaleY(double? value)
    {
        _scaleY = value;
    }

    public virtual ImageFormat2[] Clips
    {
        get
        {
            return null;
        }
    }

    #endregion

    /// <summary>
    /// A null result from the derived creator is passed through unchanged, so callers must check
    /// for null.
    /// </summary>
    public DrawingContextBase CreateDrawingContext(object target)
    {
        DrawingContextBase context = CreateDrawingContextCore(target);
        if (context == null)
            return null;

        return context;
    }
}

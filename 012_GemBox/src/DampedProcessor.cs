/// <summary>
/// Stores two Color3 inputs and a damping factor behind plain getters and setters. When asked for a
/// renderer, it passes itself, with the context, buffer and placement, to a new PixelRenderer for
/// the requested pixel type. Constructors that omit values fall back to Color3.eyt, Color3.etl and
/// a damping of 0.85, and all of them route through the setters.
/// </summary>
sealed class DampedProcessor : IEffect
{
    Color3 firstInput;
    Color3 secondInput;
    float damping;

    public DampedProcessor() : this(Color3.eyt, Color3.etl, 0.85f)
    {
    }

    public DampedProcessor(float damping) : this(Color3.eyt, Color3.etl, damping)
    {
    }

    public DampedProcessor(Color3 first, Color3 second) : this(first, second, 0.85f)
    {
    }

    public DampedProcessor(Color3 first, Color3 second, float damping)
    {
        SetFirstInput(first);
        SetSecondInput(second);
        SetDamping(damping);
    }

    public Color3 GetFirstInput()
    {
        return firstInput;
    }

    public void SetFirstInput(Color3 value)
    {
        firstInput = value;
    }

    public Color3 GetSecondInput()
    {
        return secondInput;
    }

    public void SetSecondInput(Color3 value)
    {
        secondInput = value;
    }

    public float GetDamping()
    {
        return damping;
    }

    public void SetDamping(float value)
    {
        damping = value;
    }

    public IRenderScope<TPixel> CreateRenderer<TPixel>(RenderContext context, BufferDescriptor<TPixel> buffer, Placement placement)
        where TPixel : unmanaged, IElement<TPixel>
    {
        return new PixelRenderer<TPixel>(context, this, buffer, placement);
    }
}

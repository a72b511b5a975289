/*
 * Holds two arguments and a float factor for a filter. On request, it builds a processor for a
 * given pixel type from them, together with the render context, shape, commands and two values
 * from base members.
 */
using System.Diagnostics;

internal sealed partial class ImageFilterFactory : bbj
{
    /// <summary>
    /// Never hides these fields from the debugger's variable windows.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Argument firstArgument;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Argument secondArgument;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float factor;

    public ImageFilterFactory(Argument first, Argument second, float amount, dgg source, params FloatWithValue[] values)
        : base(source, values)
    {
        firstArgument = first;
        secondArgument = second;
        factor = amount;
    }

    public override aqd<TPixel> CreateProcessor<TPixel>(RenderContext context, Shape shape, CommandList<TPixel> commands, LayoutOptions2 options)
    {
        return new ImageFilterFactory.bfp<TPixel>(context, shape, commands, firstArgument, secondArgument, factor, qvu(), qvt());
    }
}

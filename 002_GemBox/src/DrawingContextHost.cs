/// <summary>
/// A drawing surface whose context factory only casts the given object to DrawingContextImpl,
/// yielding null for any other type.
/// </summary>
sealed class DrawingContextHost : DrawingSurfaceBase
{
   public DrawingContextHost() : base(null, false, false) { }

   protected override DrawingContext3 CreateDrawingContextCore(object context) => context as DrawingContextImpl;
}

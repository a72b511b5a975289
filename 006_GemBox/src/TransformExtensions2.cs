/*
 * Extension methods that transform a canvas by a context; the width and height overload builds a
 * context anchored at (0,0).
 */
#pragma warning disable 0436

internal static class TransformExtensions2
{
  public static Canvas2 Transform(this Canvas2 canvas, int width, int height)
  {
    return canvas.Transform(new Context(0, 0, width, height));
  }

  public static Canvas2 Transform(this Canvas2 canvas, Context context)
  {
    return canvas.__n06625523b0600d6e1f3bf54b(new dfr(context, canvas.__nebd4fbc312c0d265fa71028d()));
  }
}

/// <summary>
/// Canvas2 extension overloads that each build a jwr from their arguments (none, an amount, two
/// colours, or two colours with an amount) and pass it to the canvas's __n06625523b0600d6e1f3bf54b.
/// The last two also pass a Context. Each returns whatever that call returns, so calls can be
/// chained.
/// </summary>
internal static class StyleExtensions
{
    #region Static methods

    public static Canvas2 ApplyStyle(this Canvas2 canvas) => canvas.__n06625523b0600d6e1f3bf54b(new jwr());
    public static Canvas2 ApplyStyle(this Canvas2 canvas, float amount) => canvas.__n06625523b0600d6e1f3bf54b(new jwr(amount));
    public static Canvas2 ApplyStyle(this Canvas2 canvas, Color2 first, Color2 second) => canvas.__n06625523b0600d6e1f3bf54b(new jwr(first, second));
    public static Canvas2 ApplyStyle(this Canvas2 canvas, Color2 first, Color2 second, float amount) => canvas.__n06625523b0600d6e1f3bf54b(new jwr(first, second, amount));
    public static Canvas2 ApplyStyle(this Canvas2 canvas, Color2 first, Color2 second, Context context) => canvas.__n06625523b0600d6e1f3bf54b(new jwr(first, second), context);
    public static Canvas2 ApplyStyle(this Canvas2 canvas, Color2 first, Color2 second, float amount, Context context) => canvas.__n06625523b0600d6e1f3bf54b(new jwr(first, second, amount), context);

    #endregion
}

/// <summary>
/// Overloads of WithStroke that fill in default stroke settings. Without an ExecutionContext they
/// take one from ContextExtensions.GetContext. Without a color they use ColorValue3.cibu. Without a
/// width they use StrokeWidth.adfs(0.5f), while a given width goes through StrokeWidth.adfu. They
/// all end in two private overloads that build a del from context, color and width: the overload
/// with RenderOptions applies it through WithStyle, and the one without applies it through
/// WithOptions.
/// </summary>
internal static class StrokeExtensions
{
	public static IStyleContext WithStroke(this IStyleContext styleContext)
	{
		return WithStroke(styleContext, ContextExtensions.GetContext(styleContext));
	}

	public static IStyleContext WithStroke(this IStyleContext styleContext, ColorValue3 color)
	{
		return WithStroke(styleContext, ContextExtensions.GetContext(styleContext), color);
	}

	public static IStyleContext WithStroke(this IStyleContext styleContext, float width)
	{
		return WithStroke(styleContext, ContextExtensions.GetContext(styleContext), width);
	}

	public static IStyleContext WithStroke(this IStyleContext styleContext, RenderOptions options)
	{
		return WithStroke(styleContext, ContextExtensions.GetContext(styleContext), options);
	}

	public static IStyleContext WithStroke(this IStyleContext styleContext, ColorValue3 color, float width, RenderOptions options)
	{
		return WithStroke(styleContext, ContextExtensions.GetContext(styleContext), color, StrokeWidth.adfu(width), options);
	}

	public static IStyleContext WithStroke(this IStyleContext styleContext, ExecutionContext executionContext)
	{
		return WithStroke(styleContext, executionContext, ColorValue3.cibu, StrokeWidth.adfs(0.5f));
	}

	public static IStyleContext WithStroke(this IStyleContext styleContext, ExecutionContext executionContext, ColorValue3 color)
	{
		return WithStroke(styleContext, executionContext, color, StrokeWidth.adfs(0.5f));
	}

	public static IStyleContext WithStroke(this IStyleContext styleContext, ExecutionContext executionContext, float width)
	{
		return WithStroke(styleContext, executionContext, ColorValue3.cibu, StrokeWidth.adfu(width));
	}

	public static IStyleContext WithStroke(this IStyleContext styleContext, ExecutionContext executionContext, RenderOptions options)
	{
		return WithStroke(styleContext, executionContext, ColorValue3.cibu, StrokeWidth.adfs(0.5f), options);
	}

	public static IStyleContext WithStroke(this IStyleContext styleContext, ExecutionContext executionContext, ColorValue3 color, float width, RenderOptions options)
	{
		return WithStroke(styleContext, executionContext, color, StrokeWidth.adfu(width), options);
	}

	private static IStyleContext WithStroke(this IStyleContext styleContext, ExecutionContext executionContext, ColorValue3 color, StrokeWidth strokeWidth, RenderOptions options)
	{
		return styleContext.WithStyle(new del(executionContext, color, strokeWidth), options);
	}

	private static IStyleContext WithStroke(this IStyleContext styleContext, ExecutionContext executionContext, ColorValue3 color, StrokeWidth strokeWidth)
	{
		return styleContext.WithOptions(new del(executionContext, color, strokeWidth));
	}
}

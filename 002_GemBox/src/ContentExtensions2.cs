/// <summary>
/// Extension methods that add a text-show operation to a graphics builder and return the builder
/// produced by CloneWith, so calls can be chained. The eight overloads differ only in which of
/// origin, filter, color profile and opacity the caller gives. A missing origin becomes
/// IntPoint.Empty. A missing filter or profile comes from the encoder options that
/// ContentHelpers.GetEncoderOptions reads from the builder. In the EncoderOptions2 overloads, the
/// passed options supply the filter, the profile and the opacity instead.
/// </summary>
internal static class ContentExtensions2
{
	public static IGraphicsBuilder AppendTextOperator(this IGraphicsBuilder builder, ImageCore content, float opacity, DrawOptions options)
	{
		// The builder's current encoder options supply both filter and profile here; only opacity
		// and draw options come from the caller.
		EncoderOptions2 current = ContentHelpers.GetEncoderOptions(builder);
		return builder.CloneWith(new TextShowOperation(content, IntPoint.Empty, current.GetFilter(), current.GetProfile(), opacity, options));
	}

	public static IGraphicsBuilder AppendTextOperator(this IGraphicsBuilder builder, ImageCore content, Filter filter, float opacity, DrawOptions options)
	{
		// Only the profile is read from the builder's encoder options; the caller's filter
		// replaces the one those options would give.
		return builder.CloneWith(new TextShowOperation(content, IntPoint.Empty, filter, ContentHelpers.GetEncoderOptions(builder).GetProfile(), opacity, options));
	}

	public static IGraphicsBuilder AppendTextOperator(this IGraphicsBuilder builder, ImageCore content, Filter filter, ColorProfile profile, float opacity, DrawOptions options)
	{
		return builder.CloneWith(new TextShowOperation(content, IntPoint.Empty, filter, profile, opacity, options));
	}

	public static IGraphicsBuilder AppendTextOperator(this IGraphicsBuilder builder, ImageCore content, EncoderOptions2 encoderOptions, DrawOptions options)
	{
		return builder.CloneWith(new TextShowOperation(content, IntPoint.Empty, encoderOptions.GetFilter(), encoderOptions.GetProfile(), encoderOptions.GetOpacity(), options));
	}

	public static IGraphicsBuilder AppendTextOperator(this IGraphicsBuilder builder, ImageCore content, IntPoint origin, float opacity, DrawOptions options)
	{
		EncoderOptions2 current = ContentHelpers.GetEncoderOptions(builder);
		return builder.CloneWith(new TextShowOperation(content, origin, current.GetFilter(), current.GetProfile(), opacity, options));
	}

	public static IGraphicsBuilder AppendTextOperator(this IGraphicsBuilder builder, ImageCore content, IntPoint origin, Filter filter, float opacity, DrawOptions options)
	{
		return builder.CloneWith(new TextShowOperation(content, origin, filter, ContentHelpers.GetEncoderOptions(builder).GetProfile(), opacity, options));
	}

	public static IGraphicsBuilder AppendTextOperator(this IGraphicsBuilder builder, ImageCore content, IntPoint origin, Filter filter, ColorProfile profile, float opacity, DrawOptions options)
	{
		return builder.CloneWith(new TextShowOperation(content, origin, filter, profile, opacity, options));
	}

	public static IGraphicsBuilder AppendTextOperator(this IGraphicsBuilder builder, ImageCore content, IntPoint origin, EncoderOptions2 encoderOptions, DrawOptions options)
	{
		return builder.CloneWith(new TextShowOperation(content, origin, encoderOptions.GetFilter(), encoderOptions.GetProfile(), encoderOptions.GetOpacity(), options));
	}
}

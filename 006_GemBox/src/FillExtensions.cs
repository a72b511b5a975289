/// <summary>
/// Fluent helpers that attach a fill to a Canvas2 and return the result of
/// ElementExtensions.Attach. The color overloads wrap the color in a FloatBufferProcessor, and the
/// unmasked overloads take their ViewTransform from PaintHelper.bkmf. All four end in
/// FillWithPatternMasked, which passes an opaque copy made by ToOpaqueSource.
/// </summary>
internal static class FillExtensions
{
public static Canvas2 FillWithColor(this Canvas2 builder, Color2 value)
{
return builder.FillWithPattern(new FloatBufferProcessor(value));
}

public static Canvas2 FillWithColorMasked(this Canvas2 builder, ViewTransform preferedDeviceColorMode, Color2 value)
{
return builder.FillWithPatternMasked(preferedDeviceColorMode, new FloatBufferProcessor(value));
}

public static Canvas2 FillWithPattern(this Canvas2 builder, Fill valueEnumerable)
{
return builder.FillWithPatternMasked(PaintHelper.bkmf(builder), valueEnumerable);
}

public static Canvas2 FillWithPatternMasked(this Canvas2 builder, ViewTransform preferedDeviceColorMode, Fill valueEnumerable)
{
return ElementExtensions.Attach(builder, preferedDeviceColorMode.ToOpaqueSource(), valueEnumerable);
}

internal static ViewTransform ToOpaqueSource(this ViewTransform color)
{
// Takes a state from the transform's document and sets it to fpa.Normal, juo.Src and 1.0f. It then
// wraps that state with the original context and transform, returning a new ViewTransform instead
// of altering color.
var colorSpace = color.GetDocument().__n015fc52748ef41f36c39f572();
		colorSpace.bjuc(fpa.Normal);
		colorSpace.bjue(juo.Src);
		colorSpace.bjua(1.0f);

		return new ViewTransform(colorSpace, color.GetContext(), color.GetTransform());
}
}

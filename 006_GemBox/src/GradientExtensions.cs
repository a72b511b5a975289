/// <summary>
/// Extension methods that apply a jij, built from a dku and a two-color array, to a Canvas2 through
/// __n06625523b0600d6e1f3bf54b. The overloads without colors pass Color2.arhi and Color2.arby, and
/// the WithOptions variants also forward a Context.
/// </summary>
internal static class GradientExtensions
	{
	public static Canvas2 ApplyGradient(this Canvas2 graphicsOperation, dku objectName)
	{
		return graphicsOperation.ApplyGradientColors(objectName, Color2.arhi, Color2.arby);
	}

public static Canvas2 ApplyGradientColors(this Canvas2 graphicsOperation, dku objectName, Color2 h, Color2 v)
{
// The array keeps the argument order, h first and v second.
return graphicsOperation.__n06625523b0600d6e1f3bf54b(new jij(objectName, new Color2[] { h, v }));
}

public static Canvas2 ApplyGradientWithOptions(this Canvas2 graphicsOperation, dku objectName, Context density)
{
return graphicsOperation.ApplyGradientColorsWithOptions(objectName, Color2.arhi, Color2.arby, density);
}

public static Canvas2 ApplyGradientColorsWithOptions(this Canvas2 graphicsOperation, dku objectName, Color2 h, Color2 v, Context density)
{
return graphicsOperation.__n06625523b0600d6e1f3bf54b(new jij(objectName, new Color2[] { h, v }), density);
}
	}

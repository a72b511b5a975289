/// <summary>
/// Function that evaluates once. The first call caches a result built from its input's first
/// argument, and every later call returns that cached result without reading its input.
/// </summary>
internal sealed class SymbolCache : PdfFunction
{
private bool evaluated;

private readonly GlyphTransform glyphTransform;

	private FunctionResult? cachedResult;

	public SymbolCache(GlyphTransform glyphTransform)
	{
		this.glyphTransform = glyphTransform;
	}

	public override FunctionResult Evaluate(FunctionInput input)
	{
		if (evaluated)
		{
			return cachedResult ??= FunctionResult.Create(glyphTransform);
		}
		evaluated = true;
		return cachedResult ??= FunctionResult.Create(input.GetArgument(0).GetValue());
	}
}

/// <summary>
/// Style that exposes a color space, a variable scope that may be null, and a scope container.
/// </summary>
internal interface IScopedStyle
{
	ColorSpace4 GetColorSpace();

	VariableScope? GetScope();

	ScopeContainer GetContainer();
}

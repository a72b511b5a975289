/// <summary>
/// Matrix effect fixed to the shared high-contrast matrix from ColorMatrices.
/// </summary>
internal sealed class HighContrastEffect : MatrixEffect
{

public HighContrastEffect() : base(ColorMatrices.GetHighContrast())
	{
	}
}

/// <summary>
/// Copies PaintState.atty into g; a positive value yields null, and any other value yields the
/// string fbk.anch returns for its constant argument.
/// </summary>
internal sealed class FallbackTextProvider : ValueElement
{
    public FallbackTextProvider() { }

    protected override string GetFallbackText(
        bool a, PaintState b, ym c, ref yi d, ref string e, ref string f, ref int g)
    {
        g = b.atty;
        if (g > 0)
            return null;

        return fbk.anch(-958188682);
    }
}

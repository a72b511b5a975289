/// <summary>
/// Replaces one glyph with the substitute stored at its coverage index, and leaves any glyph the
/// coverage does not include unchanged.
/// </summary>
internal sealed class CoverageSubstitution : Block {
    private readonly Coverage coverage;
    private readonly Substitute[] substitutes;
    private CoverageSubstitution(Substitute[] substituteList, Coverage coverageTable, LookupFlags flags) : base(flags) {
        substitutes = substituteList;
        coverage = coverageTable;
    }
    /// <summary>
    /// Glyph id 0 is never replaced. An index above -1 selects the substitute, which czk.ahyt
    /// applies at index, and the method returns true.
    /// </summary>
    public override bool Apply(IColorSpace space, vj state, epu glyphs, ElementContent content, int index, int count) {
        ushort glyphId = glyphs[index].bgnm();
        if (glyphId == 0) {
            return false;
        }
        int coverageIndex = coverage.__n24a321d46b077fefdb1d235d(glyphId);
        if (coverageIndex > -1) {
            Substitute substitute = substitutes[coverageIndex];
            czk.ahyt(glyphs, index, substitute);
            return true;
        }
        return false;
    }
}

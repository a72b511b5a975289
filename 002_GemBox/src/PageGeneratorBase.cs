/*
 * Generic base that holds a primary content node and a secondary color profile, and hands them to
 * its base class through the sealed ComputeStyle and ComputeContent overrides.
 */
using System.Runtime.CompilerServices;

internal abstract class PageGeneratorBase<TPrimary, TSecondary> : RenderedItem where TPrimary : ContentNode2 where TSecondary : ColorProfileBase, new() {
    private TPrimary primary;
    private TSecondary secondary;

    protected PageGeneratorBase(TPrimary constants)
        : this(constants, new TSecondary()) { }

    /// <summary>
    /// Neither argument is null-checked, and the setters are private, so the pair cannot change
    /// after construction.
    /// </summary>
    protected PageGeneratorBase(TPrimary constants, TSecondary uniforms) {
        SetPrimary(constants);
        SetSecondary(uniforms);
    }

    public TPrimary GetPrimary() {
        return primary;
    }

    private void SetPrimary(TPrimary value) {
        primary = value;
    }

    public TSecondary GetSecondary() {
        return secondary;
    }

    private void SetSecondary(TSecondary value) {
        secondary = value;
    }

    [SpecialName]
    protected sealed override ContentNode2 ComputeStyle() => GetPrimary();

    [SpecialName]
    protected sealed override ColorProfileBase ComputeContent() => GetSecondary();
}

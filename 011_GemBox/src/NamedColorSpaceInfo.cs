/// <summary>
/// Descriptor returning fixed strings: name "Markup extension", alternate "{", tint "}", and an
/// empty description.
/// </summary>
internal sealed class NamedColorSpaceInfo : ResourceDescriptor
{
    private ColorantSet colorants;

    public NamedColorSpaceInfo(DefinitionContext a) : base(a, 0)
    {
    }

    public override string GetName() => "Markup extension";

    public override string GetAlternateName() => "{";

    public override string GetTintName() => "}";

    public override string GetDescription() => string.Empty;
}

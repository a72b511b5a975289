/// <summary>
/// Fills in the XmlNodeWriter overrides with StringTable lookups and passes its context and index
/// unchanged to the base constructor.
/// </summary>
internal sealed class LabelledItem : XmlNodeWriter
{
    public LabelledItem(DefinitionContext src, int index)
        : base(src, index)
    {
    }

    public override string XmlElementName() => StringTable.GetString(-1060848237);

    public override string XmlNamespace() => StringTable.GetString(-1060848345);

    /// <summary>
    /// Appends the level to the looked-up prefix, so level 3 adds "3" to the end.
    /// </summary>
    public override string GetNumberedLabel() => StringTable.GetString(-1060848312) + GetLevel().ToString();

    public override string GetCaption() => StringTable.GetString(-1060848253);
}

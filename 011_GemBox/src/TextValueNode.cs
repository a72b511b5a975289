/*
 * Node writer whose element name, namespace and key are fixed strings read from the string table.
 */
#pragma warning disable

internal sealed class TextValueNode : XmlNodeWriter
{
    public TextValueNode(DefinitionContext context, int level) : base(context, level) { }
    public override string XmlElementName() => StringTable.GetString(-1060849402);
    public override string XmlNamespace() => StringTable.GetString(-1060849340);
    /// <summary>
    /// Uses the same entry as Key, then appends the level number.
    /// </summary>
    public override string DisplayText() => StringTable.GetString(-1060849004) + GetLevel().ToString();
    public override string Key() => StringTable.GetString(-1060849004);
}

/// <summary>
/// An XML node writer whose element name, namespace, description and prefix all come from the
/// string table, built on a definition context passed to the base with 0.
/// </summary>
internal sealed class NamedPartDefinition : XmlNodeWriter
{
	internal NamedPartDefinition(DefinitionContext context) : base(context, 0)
	{
	}

	public override string XmlElementName => StringTable.Get(-1060853519);

	public override string XmlNamespace => StringTable.Get(-1060853755);

	public override string GetDescription => StringTable.Get(-1060853333);

	public override string GetPrefix => StringTable.Get(-1060853315);
}

/*
 * XML node writer built on the given context, with 0 as the base's second argument. It returns
 * fixed string-table values for the element name, the namespace and the third and fourth labels.
 */
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class TextLabels : XmlNodeWriter {
	internal TextLabels(DefinitionContext context) : base(context, 0) { }
	[SpecialName]
	public override string XmlElementName() => StringTable.GetString(-1060853364);
	[SpecialName]
	public override string XmlNamespace() => StringTable.GetString(-1060853299);
	[SpecialName]
	public override string GetTertiaryLabel() => StringTable.GetString(-1060853487);
	[SpecialName]
	public override string GetQuaternaryLabel() => StringTable.GetString(-1060853315);
}

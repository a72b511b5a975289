/*
 * Named node that also carries a font resources entry, a font descriptor array and an index, all
 * fixed at construction. Its operand is the resources entry, and the name and value go to the base
 * node.
 */
using System.Diagnostics;

internal sealed class FontResourceReference : NamedNode {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TypedEntry fontResources;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfArray fontDescriptor;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int fontIndex;
	internal FontResourceReference(string name, TypedEntry resources, PdfArray descriptor, int index, PdfValue value) : base(name, value) {
		fontResources = resources;
		fontDescriptor = descriptor;
		fontIndex = index;
	}
	internal TypedEntry GetFontResources() => fontResources;
	public PdfArray GetFontDescriptor() => fontDescriptor;
	public int GetFontIndex() => fontIndex;
	private protected override OperandBase GetOperand() => GetFontResources();
}

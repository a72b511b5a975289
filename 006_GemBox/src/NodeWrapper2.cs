/// <summary>
/// Keyed collection of ContentItem entries backed by a PdfArray; the constructor links the array
/// back to the wrapper through cyty, and the static constructor registers with DataSource2.bnmd a
/// factory that builds a wrapper from an array. Entries are created from operands and keyed by
/// their bdjb value.
/// </summary>
sealed class NodeWrapper2 : EntryCollectionBase<ContentItem> {
	NodeWrapper2(PdfArray array) : base(null) {
		sourceArray = array;
		sourceArray.cyty = this;
	}

	internal override DataSource2 Source => sourceArray;
	[System.Runtime.CompilerServices.SpecialName]
	internal override PdfArray GetSourceNode() => sourceArray;
	private readonly PdfArray sourceArray;

	static NodeWrapper2() {
		DataSource2.bnmd(TypeFactory.axrj<NodeWrapper2>(array => new NodeWrapper2(array)));
	}

	private protected override ContentItem CreateEntry(Operand operand) {
		return new ContentItem(operand);
	}

	private protected override Operand GetEntryKey(ContentItem item) {
		return item.bdjb;
	}
}

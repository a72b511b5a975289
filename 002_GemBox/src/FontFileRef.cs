/// <summary>
/// An equatable font file reference that exposes a symbol key and a parameterless equivalence
/// check.
/// </summary>
internal interface FontFileRef : System.IEquatable<FontFileRef> {
	EntryKey GetSymbol();
	bool IsEquivalentTo();
}

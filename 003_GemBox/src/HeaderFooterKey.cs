/*
 * Hash key pairing a name with a header/footer: keys are equal when names match ordinally and the
 * header/footer objects are equal or both null, and the hash mixes both parts.
 */
using System;
using GemBox.Spreadsheet;

internal class HeaderFooterKey
{
	public override int GetHashCode()
	{
		return HashBuilder.Combine<int, int>(HashCodeExtensions.SafeHashCode<string>(this.name), this.headerFooter?.GetHashCode() ?? 0);
	}

	public override bool Equals(object obj)
	{
		HeaderFooterKey other = obj as HeaderFooterKey;
		return other != null && this.name == other.name && object.Equals(this.headerFooter, other.headerFooter);
	}

	public string name;

	public SheetHeaderFooter headerFooter;
}

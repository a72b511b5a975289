/*
 * Node holding character-data text that refuses null or empty text both when it is built and when
 * it is changed, so GetText never returns either.
 */
using System;

internal sealed class CDataNode : INode2
{
	private string text;
	public CDataNode(string text)
	{
		// Whitespace-only text passes this check.
		if (string.IsNullOrEmpty(text))
		{
			throw new ArgumentException(StringTable.bvwc(-1060905054), StringTable.bvwc(-1060905062));
		}
		this.text = text;
	}
	public override NodeKind2 __n23a697e793f3eb11b066fbec()
	{
		return NodeKind2.CData;
	}
	public string GetText()
	{
		return text;
	}
	public void SetText(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			throw new ArgumentException(StringTable.bvwc(-1060904979), StringTable.bvwc(-1060905014));
		}
		text = value;
	}
}

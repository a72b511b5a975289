/*
 * Syntax node of kind 0 wrapping a single token; its text form is three lines built from fixed
 * labels, the last one picked from the shared label list by the shared index.
 */
using System.Linq;
using System.Text;

internal sealed class IndexedNode : SyntaxNodeBase
{
	private IndexedNode(Curve token)
		: base(token)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetNodeKind()
	{
		return 0;
	}

	public static SyntaxNodeBase Create(Curve token)
	{
		return new IndexedNode(token);
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535563447) + SyntaxNodeBase.LineBreak);
		stringBuilder.Append(StringTable.GetLabel(-535563417) + SyntaxNodeBase.LineBreak).Append(SyntaxNodeBase.Labels[SyntaxNodeBase.LabelIndex]).Append(SyntaxNodeBase.LineBreak);
		return stringBuilder.ToString();
	}
}

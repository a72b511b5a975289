/*
 * Holds a label, an enabled flag and a kind for one node, linked to its neighbours through
 * previous and next references. The link setters change only this node, so callers must update
 * both sides of a pair. The overrides hand this node to visitor callbacks.
 */
using System.Globalization;

internal sealed class NamedNode : NodeBase
{
	private bool isEnabled;
	private string label;
	private NamedNode previous;
	private NamedNode next;
	private NodeKind kind;

	/// <summary>
	/// Links start null, and kind keeps its default value until it is set.
	/// </summary>
	public NamedNode(string label, bool isEnabled)
	{
		this.label = label;
		this.SetEnabled(isEnabled);
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	private void SetEnabled(bool value)
	{
		isEnabled = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public override string ToString()
	{
		return GetLabel();
	}

	/// <summary>
	/// Index must lie inside text or the string indexer throws; 'A' is UppercaseLetter, so it
	/// yields false before the second check runs.
	/// </summary>
	public static bool IsLetterAt(string text, int index)
	{
		return char.GetUnicodeCategory(text[index]) == UnicodeCategory.OtherLetter && !CharClassifier.aeqo(text, index);
	}

	public NamedNode GetPrevious()
	{
		return previous;
	}

	public void SetPrevious(NamedNode node)
	{
		previous = node;
	}

	public NamedNode GetNext()
	{
		return next;
	}

	public void SetNext(NamedNode node)
	{
		next = node;
	}

	public NodeKind GetKind()
	{
		return kind;
	}

	public void SetKind(NodeKind value)
	{
		kind = value;
	}

	public override INodeVisitor.VisitResult __n4c8b133eabb824da84282859(INodeVisitor visitor)
	{
		return visitor.apjr(this);
	}

	public override void __n4c8b133eabb824da84282859(INodeVisitor visitor, Sequence sequence)
	{
		visitor.apjh(sequence, this);
	}

	public override double AcceptNumericVisitor(INodeVisitor visitor)
	{
		return visitor.apjg(this);
	}

	public override bool __n4c8b133eabb824da84282859(IBoolVisitor visitor)
	{
		return visitor.yxf(this);
	}
}

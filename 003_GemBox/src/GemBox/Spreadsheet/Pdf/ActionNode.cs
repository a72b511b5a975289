/*
 * Holds a tab alignment, a tab leader and an indent kind, all fixed at construction, plus a
 * visited flag that callers can change. It has zero length, and visiting or writing it is handed
 * back to the NewNode passed in.
 */
namespace GemBox.Spreadsheet.Pdf;

internal sealed class ActionNode : Cell
{
	private readonly TabAlignment2 field;

	private readonly TabLeader target;

	private readonly IndentKind fieldContext;

	/// <summary>
	/// Starts false, and only SetVisited changes it, so any walk that uses it must reset it itself.
	/// </summary>
	private bool visited;

	public ActionNode(TabAlignment2 alignment, TabLeader leader, IndentKind indentKind, IValueSource3 valueSource = null)
	{
		field = alignment;
		target = leader;
		fieldContext = indentKind;
		bdie(valueSource);
	}

	public TabAlignment2 GetField()
	{
		return field;
	}

	public TabLeader GetTarget()
	{
		return target;
	}

	public IndentKind GetFieldContext()
	{
		return fieldContext;
	}

	public bool IsVisited()
	{
		return visited;
	}

	public void SetVisited(bool value)
	{
		visited = value;
	}

	public override NewNode.mog Accept(NewNode visitor)
	{
		return visitor.dbuk(this);
	}

	public override void Write(NewNode writer, DrawingContext2 context)
	{
		writer.dbsr(context, this);
	}

	/// <summary>
	/// Returns zero whatever node is passed, so this cell adds no length when lengths are summed.
	/// </summary>
	public override double GetLength(NewNode node)
	{
		return 0.0;
	}

	/// <summary>
	/// Returns false for every argument.
	/// </summary>
	public override bool __ndca8de6057ea03491e8b9063(rr value)
	{
		return false;
	}
}

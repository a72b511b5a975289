/*
 * Calls a PostScriptVisitor method for a PostScript node according to the node's operator.
 * Operators up to Expression go through nodeActions and receive the node. Later operators go
 * through operatorActions and receive the visitor alone. Both arrays are indexed by the operator's
 * numeric value.
 */
using System.Linq;

internal static class ActionDispatcher
{
	private static readonly System.Action<PostScriptVisitor, PostScriptNode>[] nodeActions;
	private static readonly System.Action<PostScriptVisitor>[] operatorActions;

	/// <summary>
	/// Maps each operator from first to last to the public PostScriptVisitor method of the same
	/// name. Slots below first stay null. A name with no method throws KeyNotFoundException, and
	/// two public methods sharing a name make ToDictionary throw.
	/// </summary>
	private static TDelegate[] CreateDelegates<TDelegate>()
		where TDelegate : System.Delegate
	{
		PostScriptOperator first, last;
		var methods = typeof(PostScriptVisitor).GetMethods().ToDictionary(method => method.Name);
		System.Type delegateType = typeof(TDelegate);
		if (delegateType == typeof(System.Action<PostScriptVisitor>))
		{
			first = PostScriptOperator.@add;
			last = PostScriptOperator.roll;
		}
		else
		{
			first = PostScriptOperator.Unknown;
			last = PostScriptOperator.Expression;
		}

		var result = new TDelegate[(int)last + 1];
		for (int i = (int)first; i < result.Length; i++)
		{
			result[i] = (TDelegate)System.Delegate.CreateDelegate(delegateType, methods[((PostScriptOperator)i).ToString()]);
		}

		return result;
	}

	public static void Dispatch(this PostScriptNode node, PostScriptVisitor visitor)
	{
		PostScriptOperator op = node.GetOperator();
		if (op > PostScriptOperator.Expression)
		{
			ActionDispatcher.operatorActions[(int)op](visitor);
			return;
		}

		ActionDispatcher.nodeActions[(int)op](visitor, node);
	}

	public static void Dispatch(this System.Collections.Generic.IList<PostScriptNode> nodes, PostScriptVisitor visitor)
	{
		for (int i = 0, count = nodes.Count; i < count; i++)
		{
			Dispatch(nodes[i], visitor);
		}
	}
}

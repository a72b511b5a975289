/*
 * Stores a root filter spec, a style set, an enabled flag and an optional result factory through
 * plain getters and setters, and wraps itself in a NodeAdapter when a node is requested.
 */
using System;

internal class DeferredValueHolder : ResourceBase
{
	private Func<ResultValue> resultFactory;
	private FilterSpec root;
	private StyleSet styles;
	private bool enabled;

	public DeferredValueHolder()
	{
	}

	public FilterSpec GetRoot()
	{
		return root;
	}

	public void SetRoot(FilterSpec value)
	{
		root = value;
	}

	public StyleSet GetStyles()
	{
		return styles;
	}

	public void SetStyles(StyleSet value)
	{
		styles = value;
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public ResultValue CreateResult()
	{
		// Without a factory, each call yields a fresh default ResultValue.
		if (resultFactory == null)
			return new ResultValue();

		return resultFactory();
	}

	public void SetResultFactory(Func<ResultValue> factory)
	{
		resultFactory = factory;
	}

	public override NodeBase CreateNode()
	{
		return new NodeAdapter(this);
	}
}

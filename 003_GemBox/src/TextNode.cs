/*
 * Wraps a plain string as a node that sends both visitor entry points to the visitor's aiwc
 * overloads.
 */
using i8f3db59ff346b9aa;
using yba;

internal sealed class TextNode : ffe
{
	public TextNode(string text, aqr properties = null)
	{
		aras = text;
		mlz(properties);
	}

	public string GetText()
	{
		return aras;
	}

	public override egg.egk Accept(egg visitor)
	{
		return visitor.aiwc(this);
	}

	public override void Apply(egg visitor, ehn context)
	{
		visitor.aiwc(context, this);
	}

	/// <summary>
	/// Adds nothing to any weight total, whatever the visitor.
	/// </summary>
	public override double Weight(egg visitor)
	{
		return 0.0;
	}

	public override bool IsTerminal(cwk context)
	{
		return true;
	}
}

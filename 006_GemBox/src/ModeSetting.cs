/*
 * Stores a mode string limited to a fixed list of allowed values and a label with no checks, and
 * passes visitors to visitor methods that take this node. Modes must go through SetMode, which
 * checks the list before storing.
 */
using System;

internal abstract partial class ModeSetting : VisitableNode
{
	/// <summary>
	/// The empty string is an allowed mode.
	/// </summary>
	public static readonly string[] allowedModes = new string[5]
	{
		string.Empty,
		StringResolver.aphn(-2013161559),
		StringResolver.aphn(-2013161563),
		StringResolver.aphn(-2013161551),
		StringResolver.aphn(-2013161918)
	};

	private static bool IsAllowedMode(string value)
	{
		return Array.IndexOf(allowedModes, value) >= 0;
	}

	public string GetMode()
	{
		return mode;
	}

	public void SetMode(string value)
	{
		// A value not in the list throws ArgumentException and leaves the current mode unchanged.
		if (IsAllowedMode(value))
		{
			mode = value;
			return;
		}
		throw new ArgumentException(string.Format(StringResolver.aphn(-2013161901), value));
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		// Any value, including null, is stored as is.
		label = value;
	}

	protected ModeSetting()
	{
	}

	public sealed override IVisitor.VisitResult __n2ca61726de15094d7e82e547(IVisitor visitor)
	{
		return visitor.acti(this);
	}

	public sealed override void __n2ca61726de15094d7e82e547(IVisitor visitor, VisitContext context)
	{
		visitor.actg(context, this);
	}

	public sealed override double __nea5dd01dcbce5f0b0e31b989(IVisitor visitor)
	{
		return visitor.actj(this);
	}

	public sealed override bool __n2ca61726de15094d7e82e547(IReferenceVisitor visitor)
	{
		return visitor.acfy(this);
	}
}

/*
 * Stores a mode and a label for a node and accepts a mode only if it matches one of five fixed
 * strings; each Accept method passes this node to the SessionCache or CheckVisitor method for this
 * type.
 */
using System;
using System.Globalization;

namespace GemBox.Presentation;

internal abstract partial class ValidatorBase : Node
{
	protected ValidatorBase()
	{
	}

	static ValidatorBase()
	{
		// The type initializer builds the table once, before any SetMode call checks a value
		// against it.
		zjv = new string[5] { string.Empty, StringResources.txe(20129596), StringResources.txe(20129600), StringResources.txe(20129620), StringResources.txe(20129635) };
	}

	private static bool IsValidMode(string mode)
	{
		// Array.IndexOf uses default string equality, so matching is ordinal and case-sensitive.
		return Array.IndexOf(zjv, mode) >= 0;
	}

	public string GetMode()
	{
		return this.zjw;
	}

	public void SetMode(string value)
	{
		if (IsValidMode(value))
		{
			this.zjw = value;
			return;
		}
		// A rejected value leaves the stored mode unchanged and is put into the exception message.
		throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringResources.txe(20129650), value));
	}

	public string GetLabel()
	{
		return this.zjx;
	}

	public void SetLabel(string value)
	{
		// Unlike the mode, the label is stored without any check.
		this.zjx = value;
	}

	public sealed override SessionCache.ax Accept(SessionCache cache)
	{
		return cache.gcl(this);
	}

	public sealed override void AcceptWithState(SessionCache cache, DrawingContext context)
	{
		cache.gci(context, this);
	}

	public sealed override double AcceptAsDouble(SessionCache cache)
	{
		return cache.gcm(this);
	}

	public sealed override bool AcceptChecker(CheckVisitor checker)
	{
		return checker.sus(this);
	}
}

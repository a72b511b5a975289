/*
 * Abstract base for elements identified by an IccTagType key and carrying a mutable CurveKind
 * mode. Equality and hashing use the key alone, so two elements with the same key but different
 * modes are equal.
 */
using System;
using System.Diagnostics;

internal abstract class ElementBase : IEquatable<ElementBase>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IccTagType key;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CurveKind mode;

	/// <summary>
	/// Mode starts as CurveKind.Unknown until SetMode is called.
	/// </summary>
	protected ElementBase(IccTagType key) : this(key, CurveKind.Unknown)
	{
	}

	protected ElementBase(IccTagType key, CurveKind mode)
	{
		this.key = key;
		SetMode(mode);
	}

	public IccTagType GetKey()
	{
		return key;
	}

	public CurveKind GetMode()
	{
		return mode;
	}

	public void SetMode(CurveKind value)
	{
		mode = value;
	}

	public override bool Equals(object obj)
	{
		ElementBase other = obj as ElementBase;
		return other != null && Equals(other);
	}

	public virtual bool Equals(ElementBase other)
	{
		if (other == null)
		{
			return false;
		}
		// The reference check short-circuits before keys are compared.
		if ((object)this == other)
		{
			return true;
		}
		return GetKey() == other.GetKey();
	}

	public override int GetHashCode()
	{
		return GetKey().GetHashCode();
	}
}

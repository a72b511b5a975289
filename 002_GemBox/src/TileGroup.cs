/*
 * Groups a non-empty array of curve-set elements that must all share the channel counts of the
 * first element. That element's input and output counts become startX and startY. Equality
 * compares the base element, both counts and the element sequence in order, and the hash combines
 * the key, the counts and every element, so the two agree.
 */
using System;
using System.Diagnostics;
using System.Linq;
internal sealed class TileGroup : ElementBase, IEquatable<TileGroup>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int startX;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int startY;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CurveSetBase[] elements;

	public TileGroup(CurveSetBase[] elements)
		: this(elements, CurveKind.Unknown)
	{
	}

	public TileGroup(CurveSetBase[] elements, CurveKind kind)
		: base(IccTagType.MultiProcessElements, kind)
	{
		// Rejects a null or empty array, so reading elements[0] below is valid.
		Guard2.RequireNotNull(elements, "bitmaps");
		Guard2.RequireTrue(elements.Length != 0, "bitmaps", ResourceStrings.ResolveString(1898409513));
		startX = elements[0].GetInputChannelCount();
		startY = elements[0].GetOutputChannelCount();
		this.elements = elements;
		// Runs after the fields are set because HasMismatchedChannels compares against startX and
		// startY. The first element always passes.
		Guard2.RequireFalse(elements.Any(HasMismatchedChannels), "bitmaps", ResourceStrings.ResolveString(1898409539));
	}

	public int GetStartX()
	{
		return startX;
	}

	public int GetStartY()
	{
		return startY;
	}

	public CurveSetBase[] GetElements()
	{
		return elements;
	}

	public override bool Equals(ElementBase other)
	{
		return Equals(other as TileGroup);
	}

	public bool Equals(TileGroup other)
	{
		if (other == null)
		{
			return false;
		}
		// Returns early when both references are the same instance.
		if (this == other)
		{
			return true;
		}
		if (base.Equals(other) && GetStartX() == other.GetStartX() && GetStartY() == other.GetStartY())
		{
			// Element order matters: the same elements in a different order are not equal.
			return GetElements().AsSpan().SequenceEqual(other.GetElements().AsSpan());
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as TileGroup);
	}

	public override int GetHashCode()
	{
		HashCode hashCode = default;
		hashCode.Add(GetKey());
		hashCode.Add(GetStartX());
		hashCode.Add(GetStartY());
		foreach (CurveSetBase element in GetElements())
		{
			hashCode.Add(element);
		}
		return hashCode.ToHashCode();
	}

	/// <summary>
	/// True when either the input count differs from startX or the output count differs from
	/// startY.
	/// </summary>
	private bool HasMismatchedChannels(CurveSetBase element)
	{
		if (element.GetInputChannelCount() == GetStartX())
		{
			return element.GetOutputChannelCount() != GetStartY();
		}
		return true;
	}
}

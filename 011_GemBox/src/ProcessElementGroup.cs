/*
 * Holds a non-empty array of element positions that must all share one X/Y pair, kept as
 * firstX/firstY, as multi-process-element data with an optional color space. The constructor
 * rejects null, empty or mismatched arrays through Guard. Equality combines base equality, the
 * shared coordinates and the ordered elements.
 */
using System;
using System.Diagnostics;
using System.Linq;

internal sealed class ProcessElementGroup : DataBase, IEquatable<ProcessElementGroup>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int firstX;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int firstY;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ElementPosition[] elements;

	public ProcessElementGroup(ElementPosition[] elements) : this(elements, ColorSpaceKind2.Unknown)
	{
	}

	public ProcessElementGroup(ElementPosition[] elements, ColorSpaceKind2 colorSpace) : base(DataKind.MultiProcessElements, colorSpace)
	{
		Guard.NotNull(elements, StringTable.Get(-1060721220));
		// This is checked before element 0 is read, so an empty array fails here rather than with
		// an index exception.
		Guard.IsTrue(elements.Length != 0, StringTable.Get(-1060721220), StringTable.Get(-1060755382));
		this.firstX = elements[0].GetX();
		this.firstY = elements[0].GetY();
		// The array is kept by reference, and GetElements hands back that same array.
		this.elements = elements;
		// Every element, the first included, is compared with the stored pair. For example,
		// positions (3,4),(3,4) pass, while (3,4),(3,5) fail.
		Guard.IsFalse(elements.Any(this.DiffersFromFirst), StringTable.Get(-1060721220), StringTable.Get(-1060755012));
	}

	public int GetFirstX() => this.firstX;

	public int GetFirstY() => this.firstY;

	public ElementPosition[] GetElements() => this.elements;

	public override bool Equals(DataBase other)
	{
		var group = other as ProcessElementGroup;
		return group != null && this.Equals(group);
	}

	public bool Equals(ProcessElementGroup other)
	{
		if ( other == null )
			return false;
		if ( ReferenceEquals(this, other) )
			return true;
		return base.Equals(other)
			&& this.GetFirstX() == other.GetFirstX()
			&& this.GetFirstY() == other.GetFirstY()
			&& this.GetElements().AsSpan().SequenceEqual(other.GetElements());
	}

	public override bool Equals(object other)
	{
		var group = other as ProcessElementGroup;
		return group != null && this.Equals(group);
	}

	public override int GetHashCode()
	{
		// Folds the kind, the shared coordinates and each element in order into one HashCode.
		var hash = new HashCode();
		hash.Add(this.GetKind());
		hash.Add(this.GetFirstX());
		hash.Add(this.GetFirstY());
		foreach ( var element in this.GetElements() )
			hash.Add(element);
		return hash.ToHashCode();
	}

	private bool DiffersFromFirst(ElementPosition position)
	{
		return position.GetX() != this.GetFirstX() || position.GetY() != this.GetFirstY();
	}
}

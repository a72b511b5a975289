/*
 * Holds one optional border per position in a fixed-length array and treats the set as a value:
 * every change returns a new set built on a copied array, so a set already handed out never
 * changes. A null slot means no border was given, which is kept apart from an explicit
 * SingleBorder.None that ReplaceEmptyWithNone can fill in. MergeWith layers one set over another,
 * and equality and hashing compare slot by slot so sets can be compared or used as keys. A default
 * instance has no array and reads as length zero with no borders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Document;

internal struct BorderSet2 : IEquatable<BorderSet2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly SingleBorder?[] borders;

	public BorderSet2(int length)
	{
		this.borders = new SingleBorder?[length];
	}

	public BorderSet2(int length, SingleBorder? border) : this(length)
	{
		for (int i = 0; i < length; i++)
		{
			this.borders[i] = border;
		}
	}

	/// <summary>
	/// Copies the source array first so the new set owns its storage; a duplicate index just writes
	/// the same border again.
	/// </summary>
	private BorderSet2(BorderSet2 source, IEnumerable<int> indexes, SingleBorder? border)
	{
		this.borders = new SingleBorder?[source.borders.Length];
		source.borders.CopyTo(this.borders, 0);
		foreach (int index in indexes)
		{
			this.borders[index] = border;
		}
	}

	private BorderSet2(BorderSet2 source, int index, SingleBorder? border)
	{
		this.borders = new SingleBorder?[source.borders.Length];
		source.borders.CopyTo(this.borders, 0);
		this.borders[index] = border;
	}

	public BorderSet2 SetBorders(IEnumerable<int> indexes, SingleBorder? border)
	{
		return new BorderSet2(this, indexes, border);
	}

	public BorderSet2 SetBorder(int index, SingleBorder? border)
	{
		return new BorderSet2(this, index, border);
	}

	/// <summary>
	/// Turns "not given" into an explicit no-border, e.g. [A, null] becomes [A, None], while slots
	/// that are set keep their border.
	/// </summary>
	public BorderSet2 ReplaceEmptyWithNone()
	{
		BorderSet2 result = new BorderSet2(this.borders.Length);
		this.borders.CopyTo(result.borders, 0);
		for (int i = 0; i < this.borders.Length; i++)
		{
			if (this.borders[i] == null)
			{
				result.borders[i] = new SingleBorder?(SingleBorder.None);
			}
		}
		return result;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public SingleBorder? this[int index]
	{
		get
		{
			return this.borders[index];
		}
	}

	/// <summary>
	/// Two sets without arrays are equal, and a set with an array never equals one without.
	/// Otherwise the lengths must match and each slot must match in both presence and value, so
	/// null equals null but not None.
	/// </summary>
	public bool Equals(BorderSet2 other)
	{
		if (this.borders != null)
		{
			if (other.borders == null)
			{
				return false;
			}
			if (this.borders.Length != other.borders.Length)
			{
				return false;
			}
			for (int i = 0; i < this.borders.Length; i++)
			{
				SingleBorder? left = this.borders[i];
				SingleBorder? right = other.borders[i];
				if (((left.GetValueOrDefault() == right.GetValueOrDefault()) & (left != null == (right != null))) != true)
				{
					return false;
				}
			}
			return true;
		}
		return other.borders == null;
	}

	public override bool Equals(object obj)
	{
		return obj is BorderSet2 && this.Equals((BorderSet2)obj);
	}

	/// <summary>
	/// Built only from the slot hashes, so equal sets give equal hashes; the array-less default
	/// hashes to 0.
	/// </summary>
	public override int GetHashCode()
	{
		if (this.borders == null)
		{
			return 0;
		}
		HashBuilder hash = default(HashBuilder);
		foreach (SingleBorder? border in this.borders)
		{
			hash.Add(border.GetHashCode());
		}
		return (int)hash;
	}

	public static bool operator ==(BorderSet2 left, BorderSet2 right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(BorderSet2 left, BorderSet2 right)
	{
		return !(left == right);
	}

	public bool HasAnyBorder()
	{
		if (this.borders != null)
		{
			foreach (SingleBorder? border in this.borders)
			{
				if (border != null)
				{
					return true;
				}
			}
			return false;
		}
		return false;
	}

	public int GetLength()
	{
		if (this.borders != null)
		{
			return this.borders.Length;
		}
		return 0;
	}

	/// <summary>
	/// Non-null slots of this set win over the same slots of other, e.g. this [A, null] over other
	/// [null, B] gives [A, B]; if either side has length zero the other set is returned as is. Each
	/// SetBorder copies the array again, so the other set passed in is never changed.
	/// </summary>
	internal BorderSet2 MergeWith(BorderSet2 other)
	{
		int length = this.GetLength();
		if (length == 0)
		{
			return other;
		}
		if (other.GetLength() == 0)
		{
			return this;
		}
		for (int i = 0; i < length; i++)
		{
			if (this.borders[i] != null)
			{
				other = other.SetBorder(i, this.borders[i]);
			}
		}
		return other;
	}
}

/*
 * Holds five integers as a mutable value type with value equality, so two sets are equal and hash
 * alike whenever all five fields match. Getters are readonly, but setters change only the copy
 * they are called on. ToString, equality, hashing and Deconstruct all read the fields in the same
 * first-to-fifth order.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal struct BorderSet : IEquatable<BorderSet>
{
	private int first;
	private int second;
	private int third;
	private int fourth;
	private int fifth;
	
	public BorderSet(int first, int second, int third, int fourth, int fifth)
	{
		this.first = first;
		this.second = second;
		this.third = third;
		this.fourth = fourth;
		this.fifth = fifth;
	}
	
	public readonly int First()
	{
		return first;
	}
	
	public void SetFirst(int value)
	{
		first = value;
	}
	
	public readonly int Second()
	{
		return second;
	}
	
	public void SetSecond(int value)
	{
		second = value;
	}
	
	public readonly int Third()
	{
		return third;
	}
	
	public void SetThird(int value)
	{
		third = value;
	}
	
	public readonly int Fourth()
	{
		return fourth;
	}
	
	public void SetFourth(int value)
	{
		fourth = value;
	}
	
	public readonly int Fifth()
	{
		return fifth;
	}
	
	public void SetFifth(int value)
	{
		fifth = value;
	}
	
	#region Methods
	
	/// <summary>
	/// Writes an opening label and then the labelled fields from PrintMembers. PrintMembers always
	/// returns true, so a space always comes before the closing brace.
	/// </summary>
	public override readonly string ToString()
	{
		var sb = new StringBuilder(StringTable.GetLabel(-535534297));
		sb.Append(StringTable.GetLabel(-535621294));
		if (PrintMembers(sb)) {
			sb.Append(' ');
		}
		sb.Append('}');
		return sb.ToString();
	}
	
	/// <summary>
	/// Puts a fixed label before each value, first to fifth, and formats each int with its default
	/// ToString.
	/// </summary>
	private readonly bool PrintMembers(StringBuilder sb)
	{
		sb.Append(StringTable.GetLabel(-535534261));
		sb.Append(First().ToString());
		sb.Append(StringTable.GetLabel(-535534210));
		sb.Append(Second().ToString());
		sb.Append(StringTable.GetLabel(-535534233));
		sb.Append(Third().ToString());
		sb.Append(StringTable.GetLabel(-535534461));
		sb.Append(Fourth().ToString());
		sb.Append(StringTable.GetLabel(-535534421));
		sb.Append(Fifth().ToString());
		return true;
	}
	
	public static bool operator !=(BorderSet left, BorderSet right)
	{
		return !(left == right);
	}
	
	public static bool operator ==(BorderSet left, BorderSet right)
	{
		return left.Equals(right);
	}
	
	/// <summary>
	/// Folds each field's hash into a running value in field order: multiply by a fixed constant,
	/// then add the next field. Unless checked arithmetic is on, overflow wraps instead of
	/// throwing.
	/// </summary>
	public override readonly int GetHashCode()
	{
		return (((EqualityComparer<int>.Default.GetHashCode(first) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(second)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(third)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(fourth)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(fifth);
	}
	
	public override readonly bool Equals(object obj)
	{
		// Null and any object that is not a boxed BorderSet compare unequal.
		return obj is BorderSet && Equals((BorderSet)obj);
	}
	
	public readonly bool Equals(BorderSet other)
	{
		return EqualityComparer<int>.Default.Equals(first, other.first) && EqualityComparer<int>.Default.Equals(second, other.second) && EqualityComparer<int>.Default.Equals(third, other.third) && EqualityComparer<int>.Default.Equals(fourth, other.fourth) && EqualityComparer<int>.Default.Equals(fifth, other.fifth);
	}
	
	public readonly void Deconstruct(out int first, out int second, out int third, out int fourth, out int fifth)
	{
		first = First();
		second = Second();
		third = Third();
		fourth = Fourth();
		fifth = Fifth();
	}
	#endregion Methods
}

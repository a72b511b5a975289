/*
 * Ratio is a comparable value whose equality, hash code and text all come from one byte, read
 * through a single accessor. Both constructors store through the same setter; the float one
 * converts with izk first.
 */
using System;
using System.Runtime.CompilerServices;

internal partial struct Ratio : IComparableValue
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(Ratio a, Ratio b)
	{
		return a.Equals(b);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(Ratio a, Ratio b)
	{
		return !a.Equals(b);
	}

	public Ratio(byte a)
	{
		this.__nc09394849e21330bfea627b4(a);
	}

	public Ratio(float a)
	{
		this.__nc09394849e21330bfea627b4(izk(a));
	}

	public override readonly bool Equals(object a)
	{
		// A boxed value of any other type, or null, is reported unequal rather than raising an
		// error.
		if (a is Ratio)
		{
			Ratio by = (Ratio)a;
			return this.Equals(by);
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly bool Equals(Ratio a)
	{
		// Two ratios are equal exactly when their stored bytes match, which keeps GetHashCode
		// consistent with equality.
		return this.__n43105300636cb6be9043fe6a().Equals(a.__n43105300636cb6be9043fe6a());
	}

	public override readonly string ToString()
	{
		ValueFormatter a = new ValueFormatter(4, 1);
		a.owe(StringLookup.aoha(-1295014162));
		// The byte's text sits between two looked-up pieces of text.
		a.owf<byte>(this.__n43105300636cb6be9043fe6a());
		a.owe(StringLookup.aoha(-1295047504));
		return a.owb();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override readonly int GetHashCode()
	{
		return this.__n43105300636cb6be9043fe6a().GetHashCode();
	}

	internal sealed partial class DefaultComparerHolder : ComparerBase<Ratio>
	{
		static DefaultComparerHolder()
		{
			// The comparer is built only on first use, with thread-safe initialization, from the
			// single InstanceHolder instance.
			DefaultComparerHolder.izl = new Lazy<ValueComparer>(new Func<ValueComparer>(InstanceHolder.Instance.izn), true);
		}

		[Serializable]
		internal sealed partial class InstanceHolder
		{
			public static readonly InstanceHolder Instance = new InstanceHolder();
		}
	}
}

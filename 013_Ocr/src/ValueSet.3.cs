/*
 * A sealed set of struct values whose static constructor fills hkp with one instance built by
 * CreateDefault.
 */
using System;
using System.Collections.Generic;

internal sealed class ValueSet<T0> : arc<T0> where T0 : struct, IEquatable<T0>
{
	public ValueSet()
	{
	}

	public ValueSet(IEnumerable<T0> c) : base(c)
	{
	}

	static ValueSet()
	{
		hkp = CreateDefault();
	}

	/// <summary>
	/// Only the static constructor calls this, so it runs once per T0.
	/// </summary>
	private static ValueSet<T0> CreateDefault()
	{
		var c = new ValueSet<T0>();
		c.__n0500d59f51e096452dc22a9f((object)null);
		return c;
	}

	public bool Equals(ValueSet<T0> c)
	{
		return ium(c);
	}
}

/*
 * Defines a set of struct values whose equality compares the value lists through
 * SequenceHelpers.tjw and whose hash feeds each element's hash in list order. A shared empty
 * instance is built once by CreateEmpty.
 */
using GemBox.Pdf;
using GemBox.Pdf.Actions;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Operations;
using GemBox.Pdf.Font;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Graph2D;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;

internal sealed class ValueSet<T0> : ValueSetBase<T0> where T0 : struct, IEquatable<T0>
{
	/// <summary>
	/// Shared by all callers, so this instance must not be modified.
	/// </summary>
	internal static readonly ValueSet<T0> EmptyInstance = ValueSet<T0>.CreateEmpty();

	public ValueSet()
	{
	}

	public ValueSet(IEnumerable<T0> values)
		: base(values)
	{
	}

	private static ValueSet<T0> CreateEmpty()
	{
		ValueSet<T0> set = new ValueSet<T0>();
		// CreateEmpty passes null to __nc3d76bdb06111eab05782aef on a freshly built set.
		set.__nc3d76bdb06111eab05782aef(null);
		return set;
	}

	public bool Equals(ValueSet<T0> other)
	{
		return kxz(other);
	}

	protected override bool __n89befd0838e6930ef4009837(IList<T0> first, IList<T0> second)
	{
		return SequenceHelpers.tjw<T0>(first, second);
	}

	protected override void AddHashCodes(ref HashBuilder builder, IList<T0> values)
	{
		for (int i = 0; i < values.Count; i++)
		{
			// Elements are fed in list order, one hash per element.
			builder.zqk(values[i].GetHashCode());
		}
	}
}

/*
 * Fills in field text for an item. A negative index yields the literal "Out of range". Otherwise,
 * when p reports a value, the text is taken from the nearest ancestor layer whose level offset
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class TextFieldResolver : hvf
{
	public TextFieldResolver() { }

	protected override string? ResolveText(bool m, fgd n, lkf o, ref fca p, ref string q, ref string r, ref int s)
	{
		s = n.bbiz;
		if (s < 0)
		{
			return "Out of range";
		}

		if (p?.baud() is { } value)
		{
			r = ResolveFieldText(this, p.baub(), bsde());
		}

		return null;
	}

	/// <summary>
	/// An index of −1 means there is no field, so null is returned. For each offset i from 0 up to
	/// n, the ancestor chain is scanned for a layer where n minus its level equals i, and the first
	/// match wins. With n = 2, a level-2 ancestor is preferred over level 1, and level 1 over level
	/// 0.
	/// </summary>
	internal static string? ResolveFieldText(ktn m, int n, string p)
	{
		if (n == -1)
		{
			return null;
		}

		for (int i = 0; i <= n; i++)
		{
			foreach (awx value in EnumerateAncestors(m))
			{
				if (value.yqv() is { } value2 && (n - value.yqt().cdte()) == i)
				{
					return hay.bmnw(value2.aofs()[value2.aofw()], value2.aofu(), p);
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Climbs the parent chain lazily, yielding each parent paired with its owning layer. The walk
	/// stops at the first parent whose owner is missing or is not a lay.
	/// </summary>
	private static IEnumerable<awx> EnumerateAncestors(ktn m)
	{
		var p = m;
		while (true)
		{
			var value = p.cmhx();
			if (value is null || value.aobd() is not { } value2 || value2 is not lay layer)
			{
				break;
			}

			yield return new awx(value, layer);
			p = layer;
		}
	}

	/// <summary>
	/// Walks up the owners until a parent is the collection of an fwe. It then returns that
	/// collection and m's index in it, or null and −1 if none is found.
	/// </summary>
	private static bp? FindParentCollection(ktn m, out int n)
	{
		for (dbv? value = m.cmhx(); value != null; value = m.cmhx())
		{
			if (value.aobd() is fwe value2 && ReferenceEquals(value, value2.__nfdce54b8319ca27821039a65()))
			{
				n = value2.__nfdce54b8319ca27821039a65().IndexOf((lay)m);
				return value2.__nfdce54b8319ca27821039a65();
			}

			m = value.aobd();
		}

		n = -1;
		return null;
	}
}

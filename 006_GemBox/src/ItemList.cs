/*
 * Base for color items that hold an optional list of ColorTransform2 entries. Build gets a
 * ColorCoordinates from the subclass's CreateBuilder and applies each transform in list order.
 * Append produces a new item through CreateFromItems rather than changing this one. Default
 * equality and hashing both use built values.
 */
using System;

internal abstract class ItemList : IEquatable<ItemList>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.IList<ColorTransform2> transforms;

	public abstract ColorKind GetKey();
	public abstract ColorName GetCategory();
	protected abstract ItemList CreateFromItems(System.Collections.Generic.IList<ColorTransform2> a);
	protected abstract ColorCoordinates CreateBuilder(ColorCatalogBase a);

	/// <summary>
	/// An empty list is stored as null, so null means no transforms, and an empty list compares
	/// equal to a missing one in ItemsEqual.
	/// </summary>
	protected ItemList(System.Collections.Generic.IList<ColorTransform2> a)
	{
		if (a != null && a.Count == 0)
			a = null;

		transforms = a;
	}

	public System.Collections.Generic.IList<ColorTransform2> GetItems()
	{
		return transforms;
	}

	public ColorCoordinates Build(ColorCatalogBase a)
	{
		// A null catalog is replaced by dje_zSSEPM7ALHRD98HX3EACQCG6UXAWA_ejd.cuys.
		ColorCoordinates b = CreateBuilder(a ?? dje_zSSEPM7ALHRD98HX3EACQCG6UXAWA_ejd.cuys);
		if (transforms != null)
		{
			foreach (var transform in transforms)
				transform.rmq(b);
		}

		return b;
	}

	/// <summary>
	/// A null a returns this. With no current transforms, an IList argument is passed on as the
	/// same instance and other sequences are copied to an array. Otherwise the current list is
	/// copied and a is appended after it.
	/// </summary>
	public ItemList Append(System.Collections.Generic.IEnumerable<ColorTransform2> a)
	{
		System.Collections.Generic.IList<ColorTransform2> items = null;

		if (transforms == null)
		{
			if (a is System.Collections.Generic.IList<ColorTransform2> list)
				items = list;
			else if (a != null)
				items = new System.Collections.Generic.List<ColorTransform2>(a).ToArray();
			else
				return this;
		}
		else
		{
			if (a != null)
			{
				var combined = new System.Collections.Generic.List<ColorTransform2>(transforms);
				combined.AddRange(a);
				items = combined;
			}
			else
				return this;
		}

		return CreateFromItems(items);
	}

	/// <summary>
	/// Compares entries pairwise in order. Two null lists match through the reference check, and a
	/// null list never matches a non-null one.
	/// </summary>
	protected bool ItemsEqual(ItemList a)
	{
		if (object.ReferenceEquals(transforms, a.transforms))
			return true;

		if (transforms != null)
		{
			if (a.transforms == null)
				return false;

			if (transforms.Count != a.transforms.Count)
				return false;

			for (int i = 0; i < transforms.Count; i++)
			{
				if (!transforms[i].Equals(a.transforms[i]))
					return false;
			}

			return true;
		}
		else
		{
			return false;
		}
	}

	protected virtual bool IsEqualTo(ItemList a)
	{
		return Build(null).Equals(a.Build(null));
	}

	/// <summary>
	/// Hash comes from the built ARGB value, as in the RGB and HSL items, so equal items also
	/// hash equal.
	/// </summary>
	protected virtual int __nc0cbde02407da8aebe6b6433()
	{
		return (int)dje_zSSEPM7ALHRD98HX3EACQCG6UXAWA_ejd.FromArgb(Build(null).ToArgb());
	}

	public bool Equals(ItemList a)
	{
		if (a == null)
			return false;

		if (this == a)
			return true;

		return IsEqualTo(a);
	}

	public sealed override bool Equals(object a)
	{
		return Equals(a as ItemList);
	}

	public sealed override int GetHashCode()
	{
		return __nc0cbde02407da8aebe6b6433();
	}
}

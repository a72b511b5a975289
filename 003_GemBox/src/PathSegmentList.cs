/*
 * Presents the dash segments of an IDashTypeHolder as an editable sequence of SizeValue items.
 * Reads go through GetSegments. Every edit goes through ModifySegments, which switches the holder
 * to DashType.Custom and, if the holder was on a preset, first seeds the custom data with that
 * preset's segments so the edit starts from the preset pattern.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class PathSegmentList : IEnumerable<SizeValue>, IEnumerable
{
	private readonly IDashTypeHolder holder;

	internal PathSegmentList(IDashTypeHolder holder)
	{
		this.holder = holder;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly SizeValue[][] presets = new SizeValue[][]
	{
		new SizeValue[]
		{
			new SizeValue(1.0, 0.0)
		},
		new SizeValue[]
		{
			new SizeValue(1.0, 3.0)
		},
		new SizeValue[]
		{
			new SizeValue(4.0, 3.0)
		},
		new SizeValue[]
		{
			new SizeValue(4.0, 3.0),
			new SizeValue(1.0, 3.0)
		},
		new SizeValue[]
		{
			new SizeValue(8.0, 3.0)
		},
		new SizeValue[]
		{
			new SizeValue(8.0, 3.0),
			new SizeValue(1.0, 3.0)
		},
		new SizeValue[]
		{
			new SizeValue(8.0, 3.0),
			new SizeValue(1.0, 3.0),
			new SizeValue(1.0, 3.0)
		},
		new SizeValue[]
		{
			new SizeValue(1.0, 1.0)
		},
		new SizeValue[]
		{
			new SizeValue(3.0, 1.0)
		},
		new SizeValue[]
		{
			new SizeValue(3.0, 1.0),
			new SizeValue(1.0, 1.0)
		},
		new SizeValue[]
		{
			new SizeValue(3.0, 1.0),
			new SizeValue(1.0, 1.0),
			new SizeValue(1.0, 1.0)
		}
	};

	public int GetCount()
	{
		return this.GetSegments().Count;
	}

	internal DashType? GetMode()
	{
		return this.holder.GetDashType();
	}

	private void SetMode(DashType? mode)
	{
		this.holder.SetDashType(mode);
	}

	private void ModifySegments<TValue>(Action<DashList<SizeValue>, TValue> action, TValue argument)
	{
		// The old mode is read before being overwritten, because the seeding step below needs it.
		DashType? mode = this.GetMode();
		if (mode.GetValueOrDefault() != DashType.Custom)
		{
			this.SetMode(DashType.Custom);
		}
		// When the mode is null or already Custom, the current data is kept; only a preset mode
		// has its segments loaded into a new DashList first.
		if (mode.HasValue && mode.Value != DashType.Custom)
		{
			((IDataSeries<DashList<SizeValue>>)this.holder).SetData(new DashList<SizeValue>((IEnumerable<SizeValue>)presets[(int)mode.Value]));
		}
		((IDataSeries<DashList<SizeValue>>)this.holder).SetData<TValue>(action, argument);
	}

	public void Insert(int index, SizeValue value)
	{
		// A Tuple carries both the index and the value through the single-argument action.
		this.ModifySegments<Tuple<int, SizeValue>>((list, item) => list.Insert(item.Item1, item.Item2), Tuple.Create(index, value));
	}

	public void RemoveAt(int index)
	{
		// The index is checked against the current count before ModifySegments switches the mode.
		if (index < 0 || index >= this.GetCount())
		{
			throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535383590), FormatHelper.FormatRange(0, this.GetCount()));
		}
		this.ModifySegments<int>((list, position) => list.RemoveAt(position), index);
	}

	public void Clear()
	{
		this.ModifySegments<object>((list, unused) => list.Clear(), null);
	}

	public IEnumerator<SizeValue> GetEnumerator()
	{
		return this.GetSegments().GetEnumerator();
	}
}

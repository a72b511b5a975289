/*
 * Presents a PdfArray as a list of doubles, storing each value as a NumericValue and reading it
 * back through GetDouble. The static constructor fixes the default entry type as a required Number
 * and hands ObjectSource.tnn a factory that wraps a PdfArray in a new NumberSeries. Each instance
 * writes itself into its array's cfcv, so the array refers back to this view.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class NumberSeries : EnumerableView<double>
{
	static NumberSeries()
	{
		NumberSeries.DefaultEntry = new TypedEntry(PdfObjectType.Number, 0, ReferenceFlags.Required, default(ReferenceFlags?));
		ObjectSource.tnn(PdfObjectFactory.ForArray<NumberSeries>(new Func<PdfArray, NumberSeries>(NumberSeries.SeriesFactory.Instance.Create)));
	}

	internal sealed override ObjectSource Source
	{
		get
		{
			return this.Items;
		}
	}

	/// <summary>
	/// A null entry falls back to DefaultEntry.
	/// </summary>
	public NumberSeries(PdfArray items, TypedEntry entry = null) : base(entry ?? NumberSeries.DefaultEntry)
	{
		this.Items = items;
		// Stores the back-reference from the array to this series.
		this.Items.cfcv = this;
	}

	public NumberSeries(int capacity) : this(PdfArray.bbxq(capacity), null)
	{
	}

	public NumberSeries() : this(PdfArray.bbxq(), null)
	{
	}

	public static NumberSeries FromList(IList<double> values)
	{
		if (values == null)
		{
			return null;
		}
		// An argument that already is a NumberSeries is returned as is, not copied; other lists
		// are converted element by element.
		NumberSeries result = (object)values as NumberSeries;
		if (result != null)
		{
			return result;
		}
		PdfArray items = PdfArray.bbxq(values.Count);
		for (int i = 0; i < values.Count; i++)
		{
			items.Add(NumericValue.Create(values[i]));
		}
		return new NumberSeries(items, null);
	}

	internal sealed override PdfArray GetItems()
	{
		return this.Items;
	}

	private protected sealed override double ExtractValue(PdfValue value)
	{
		// The cast throws InvalidCastException when an item is not a NumericValue.
		return ((NumericValue)value).GetDouble();
	}

	private protected sealed override PdfValue WrapValue(double value)
	{
		return NumericValue.Create(value);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly TypedEntry DefaultEntry;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfArray Items;

	[Serializable]
	private sealed class SeriesFactory
	{
		public SeriesFactory()
		{
		}

		internal NumberSeries Create(PdfArray items)
		{
			return new NumberSeries(items, null);
		}

		public static readonly NumberSeries.SeriesFactory Instance = new NumberSeries.SeriesFactory();
	}
}

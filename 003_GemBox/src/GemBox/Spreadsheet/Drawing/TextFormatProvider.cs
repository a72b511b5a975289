/*
 * Serves text run formatting data from caller-supplied getter and setter delegates or, when they
 * are absent, from a private field. It builds fill, underline fill and outline sub-providers over
 * that data. Its data sequence starts with its own item and continues with whatever the optional
 * resolver yields, and each sub-provider projects the matching member of every item. Reads and
 * writes through the data-provider interface go to CachingHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Caching;
using GemBox.DrawingML;

namespace GemBox.Spreadsheet.Drawing;

internal sealed class TextFormatProvider : ITextFormatProvider
{
	private readonly Func<TextFormatData> dataGetter;
	private readonly Action<TextFormatData> dataSetter;
	private readonly Func<IEnumerable<TextFormatData>> dataResolver;
	/// <summary>
	/// Set when either delegate is supplied, and reported as IsDataAtomic.
	/// </summary>
	private readonly bool isAtomic;
	private TextFormatData localData;

	private FillFormatProvider FillProvider { get; }

	private FillFormatProvider UnderlineFillProvider { get; }

	private LineFormatProvider OutlineProvider { get; }

	internal IEnumerable<TextFormatData> EnumerateData()
	{
		// The own item comes first even when it is null, which is why the projections below use
		// "d?.".
		yield return Data;

		if (dataResolver != null)
			foreach (var item in dataResolver())
				yield return item;
	}

	public object Tag
	{
		get => Data?.Tag;
		set
		{
			var data = Data;

			// With no current data the tag is dropped, and the getter returns null.
			if (data != null)
				data.Tag = value;
		}
	}

	private TextFormatData Data
	{
		get => dataGetter();
		set => dataSetter(value);
	}

	public TextFormatProvider(IColorContext colorContext = null, Func<IEnumerable<TextFormatData>> dataResolver = null,
		Func<TextFormatData> dataGetter = null, Action<TextFormatData> dataSetter = null)
	{
		this.isAtomic = dataGetter != null || dataSetter != null;

		this.dataResolver = dataResolver;
		this.dataGetter = dataGetter ?? (() => localData);
		this.dataSetter = dataSetter ?? (data => localData = data);

		// Each sub-provider reads the current item's part through GetField and writes it back
		// through SetData with the matching setter, such as FillSet for Fill.
		this.FillProvider = new FillFormatProvider(colorContext,
			() => EnumerateData().Select(d => d?.Fill),
			() => this.GetField()?.Fill,
			data => this.SetData(TextFormatData.FillSet, data));

		this.UnderlineFillProvider = new FillFormatProvider(colorContext,
			() => EnumerateData().Select(d => d?.UnderlineFill),
			() => this.GetField()?.UnderlineFill,
			data => this.SetData(TextFormatData.UnderlineFillSet, data));

		this.OutlineProvider = new LineFormatProvider(colorContext,
			() => EnumerateData().Select(d => d?.Outline),
			() => this.GetField()?.Outline,
			data => this.SetData(TextFormatData.OutlineSet, data));
	}

	IEnumerable<TextFormatData> IDataProvider<TextFormatData>.Data => EnumerateData();

	IFillFormatProvider ITextFormatProvider.FillProvider => FillProvider;

	IFillFormatProvider ITextFormatProvider.UnderlineFillProvider => UnderlineFillProvider;

	ILineFormatProvider ITextFormatProvider.OutlineProvider => OutlineProvider;

	TextFormatData IFieldProvider<TextFormatData>.Field
	{
		get => Data;
		set => Data = value;
	}

	bool IDataProvider<TextFormatData>.IsDataAtomic => isAtomic;

	ICacheQueue<TextFormatData> IDataProvider<TextFormatData>.Queue => null;

	TValue IDataProvider<TextFormatData>.GetData<TValue>(Func<TextFormatData, TValue> func) =>
		CachingHelper.GetData<TextFormatData, TValue>(this, func);

	void IDataProvider<TextFormatData>.SetData<TValue>(Action<TextFormatData, TValue> action, TValue value) =>
		CachingHelper.SetData<TextFormatData, TValue>(this, action, value);
}

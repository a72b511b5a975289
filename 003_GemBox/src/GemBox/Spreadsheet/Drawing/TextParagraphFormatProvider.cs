/*
 * Provides paragraph formatting data, held in a private field unless getter and setter delegates
 * are supplied, and places any items from the resolver after it. It also exposes the character
 * provider it was given, along with text color, size and font read through delegates. Theme and
 * style color lookups are forwarded to the supplied color context. Data reads and writes through
 * the data-provider interface go through CachingHelper.
 */
using System;
using System.Collections.Generic;
using GemBox.Caching;
using GemBox.DrawingML;

namespace GemBox.Spreadsheet.Drawing;

internal class TextParagraphFormatProvider : ITextParagraphFormatProvider
{
	private readonly Func<TextParagraphFormatData> dataGetter;
	private readonly Action<TextParagraphFormatData> dataSetter;
	private readonly IColorContext colorContext;
	private readonly ITextFormatProvider characterFormatProvider;
	private readonly Func<IEnumerable<TextParagraphFormatData>> dataResolver;
	private readonly Func<ColorData> colorDataProvider;
	private readonly Func<Length> sizeDataProvider;
	private readonly Func<TextFontData> fontDataProvider;
	private TextParagraphFormatData localData;

	ITextFormatProvider ITextParagraphFormatProvider.CharacterProvider => characterFormatProvider;

	/// <summary>
	/// These three delegates default to null and are called on every read with no check, so a
	/// caller must supply the matching delegate before reading that property.
	/// </summary>
	public ColorData TextColor => colorDataProvider();

	public Length TextSize => sizeDataProvider();

	public TextFontData TextFont => fontDataProvider();

	private TextParagraphFormatData Data
	{
		get => dataGetter();
		set => dataSetter(value);
	}

	public TextParagraphFormatProvider(ITextFormatProvider characterFormatProvider, IColorContext colorContext = null,
		Func<IEnumerable<TextParagraphFormatData>> dataResolver = null,
		Func<TextParagraphFormatData> dataGetter = null, Action<TextParagraphFormatData> dataSetter = null,
		Func<ColorData> colorDataProvider = null,
		Func<Length> sizeDataProvider = null,
		Func<TextFontData> fontDataProvider = null)
	{
		this.colorContext = colorContext;
		this.characterFormatProvider = characterFormatProvider;

		this.dataResolver = dataResolver;
		this.dataGetter = dataGetter ?? (() => localData);
		this.dataSetter = dataSetter ?? (data => localData = data);

		this.colorDataProvider = colorDataProvider;
		this.sizeDataProvider = sizeDataProvider;
		this.fontDataProvider = fontDataProvider;
	}

	internal IEnumerable<TextParagraphFormatData> EnumerateData()
	{
		// The own item is yielded first, possibly null, and then the resolver's items in their
		// order; the resolver is called again on each enumeration.
		yield return Data;

		if (dataResolver != null)
			foreach (var item in dataResolver())
				yield return item;
	}

	TextParagraphFormatData IFieldProvider<TextParagraphFormatData>.Field
	{
		get => Data;
		set => Data = value;
	}

	IEnumerable<TextParagraphFormatData> IDataProvider<TextParagraphFormatData>.Data => EnumerateData();

	/// <summary>
	/// Always false here, even when getter and setter delegates are supplied.
	/// </summary>
	bool IDataProvider<TextParagraphFormatData>.IsDataAtomic => false;

	ICacheQueue<TextParagraphFormatData> IDataProvider<TextParagraphFormatData>.Queue => null;

	TValue IDataProvider<TextParagraphFormatData>.GetData<TValue>(Func<TextParagraphFormatData, TValue> func) =>
		CachingHelper.GetData<TextParagraphFormatData, TValue>(this, func);

	void IDataProvider<TextParagraphFormatData>.SetData<TValue>(Action<TextParagraphFormatData, TValue> action, TValue
		value) => CachingHelper.SetData<TextParagraphFormatData, TValue>(this, action, value);

	/// <summary>
	/// The color context parameter is optional, but both lookups call it directly, so they need
	/// one.
	/// </summary>
	ColorData IColorContext.GetThemeColor(ColorDataName themeColorName) =>
		colorContext.GetThemeColor(themeColorName);

	ColorData IColorContext.GetStyleColor() => colorContext.GetStyleColor();
}

/*
 * Declares contracts for reading DrawingML formatting through nested providers: a text format
 * provider hands out fill, outline and underline-fill providers, and a line format provider hands
 * out its fill and dash providers.
 */
namespace GemBox.DrawingML
{
	using System;
	using GemBox.Caching;

	internal interface IColorContext
	{
		ColorData GetThemeColor(ColorDataName themeColorName);

		ColorData GetStyleColor();
	}

	internal interface IContent
	{
		string ContentType { get; }

		byte[] Data { get; }
	}

	/// <summary>
	/// DashType is nullable, so callers must handle it having no value.
	/// </summary>
	internal interface IDashStopCollectionProvider : IDataProvider<ValueTypeCollection<DashStop>>
	{
		LineFormatDataDashType? DashType { get; set; }
	}

	/// <summary>
	/// A fill provider also serves as a color context, and each fill kind has its own sub-provider.
	/// </summary>
	internal interface IFillFormatProvider : IDataProvider<FillFormatData>, IColorContext
	{
		IDataProvider<SolidFillFormatData> SolidProvider { get; }

		IDataProvider<PatternFillFormatData> PatternProvider { get; }

		IDataProvider<GradientFillFormatData> GradientProvider { get; }

		IDataProvider<PictureFillFormatData> PictureProvider { get; }
	}

	internal interface ILineFormatProvider : IDataProvider<LineFormatData>
	{
		IFillFormatProvider FillProvider { get; }

		IDashStopCollectionProvider DashesProvider { get; }
	}

	internal interface IPictureContent
	{
		ImageCompressionLevel CompressionLevel { get; }

		IContent Content { get; }
	}

	internal interface ITextFormatProvider : IDataProvider<TextFormatData>
	{
		IFillFormatProvider FillProvider { get; }

		ILineFormatProvider OutlineProvider { get; }

		/// <summary>
		/// Underline fill has its own provider, separate from the text fill.
		/// </summary>
		IFillFormatProvider UnderlineFillProvider { get; }

		Object Tag { get; set; }
	}
}

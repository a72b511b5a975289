/*
 * Maps each fill-format data type to the collection getter that produces its handle, so callers
 * can ask for a fill by type parameter alone.
 */
using GemBox.DrawingML;
using System;
using System.Collections.Generic;

internal static class FillFormatFactory
{
	private static readonly Dictionary<Type, Func<IFillFormatCollection, object>> factories = new Dictionary<Type, Func<IFillFormatCollection, object>>
	{
		{ typeof(SolidFillFormatData), fills => fills.GetSolidFill() },
		{ typeof(PatternFillFormatData), fills => fills.GetPatternFill() },
		{ typeof(GradientFillFormatData), fills => fills.GetGradientFill() },
		{ typeof(PictureFillFormatData), fills => fills.GetPictureFill() },
	};

	public static FillFormatHandle<TFillFormatData> GetFillFormat<TFillFormatData>(this IFillFormatCollection fills)
		where TFillFormatData : FillFormat2
	{
		// A type missing from the table throws KeyNotFoundException. The cast relies on each
		// getter returning the matching handle type.
		return (FillFormatHandle<TFillFormatData>)factories[typeof(TFillFormatData)](fills);
	}
}

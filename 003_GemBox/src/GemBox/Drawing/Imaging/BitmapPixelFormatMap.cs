/*
 * A dictionary from one pixel-format type to another, where each target can carry a converter that
 * adjusts pixels after conversion; the two-argument Add stores a null converter.
 */
using System.Collections.Generic;

namespace GemBox.Drawing.Imaging
{
	internal sealed class BitmapPixelFormatMap<TPixelFormatKey, TPixelFormatValue> : Dictionary<TPixelFormatKey, BitmapPixelFormatAdjusted<TPixelFormatValue>>
	{
		public void Add(TPixelFormatKey keyFormat, TPixelFormatValue valueFormat)
		{
			base.Add(keyFormat, new BitmapPixelFormatAdjusted<TPixelFormatValue>(valueFormat, null));
		}

		public void Add(TPixelFormatKey keyFormat, TPixelFormatValue valueFormat, BitmapPixelFormatConverter adjustingConverter)
		{
			base.Add(keyFormat, new BitmapPixelFormatAdjusted<TPixelFormatValue>(valueFormat, adjustingConverter));
		}
	}
}

using System;
using System.Drawing;
using System.Linq;
using System.Text;

namespace GemBox.Spreadsheet
{

	internal struct LongRectangle
	{
		private readonly long x;
		private readonly long y;
		private readonly long width;
		private readonly long height;

		public LongRectangle(long x, long y, long width, long height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public long X
		{
			get
			{
				return this.x;
			}
		}

		public long Y
		{
			get
			{
				return this.y;
			}
		}

		public long Width
		{
			get
			{
				return this.width;
			}
		}

		public long Height
		{
			get
			{
				return this.height;
			}
		}

		/// <summary>
		/// Pixel values are rounded to int; round trips through pixels may lose sub-pixel EMUs.
		/// </summary>
		public System.Drawing.Rectangle ToRectangle()
		{
			return new System.Drawing.Rectangle(ConvertToPx(x), ConvertToPx(y), ConvertToPx(width), ConvertToPx(height));
		}

		private static int ConvertToPx(long value)
		{
			return (int)Math.Round(LengthUnitConverter.Convert(value, LengthUnit.Emu, LengthUnit.Pixel));
		}

		public static LongRectangle FromRectangle(System.Drawing.Rectangle rectangle)
		{
			return new LongRectangle(ConvertPxToEmu(rectangle.X), ConvertPxToEmu(rectangle.Y), ConvertPxToEmu(rectangle.Width), ConvertPxToEmu(rectangle.Height));
		}

		private static long ConvertPxToEmu(int value)
		{
			return (long)Math.Round(LengthUnitConverter.Convert(value, LengthUnit.Pixel, LengthUnit.Emu));
		}
	}
}

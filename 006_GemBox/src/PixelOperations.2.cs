/*
 * Replaces each pixel whose converted sample has aark equal to 0 with the Color2.arhe fill,
 * walking the grid row by row over byhy() rows and byhx() columns. PixelRowProcessor keeps one
 * shared instance in bhxr, created by its static constructor.
 */
using System;

internal sealed partial class PixelOperations : ImageEncoderBase, IDisposable
{
	private sealed class PixelTypeMarker<TPixel> where TPixel : unmanaged, IPixel<TPixel>
	{
		public PixelTypeMarker()
		{
		}
	}

	[Serializable]
	private sealed partial class PixelRowProcessor<TPixel> where TPixel : unmanaged, IPixel<TPixel>
	{
		static PixelRowProcessor()
		{
			PixelRowProcessor<TPixel>.bhxr = new PixelRowProcessor<TPixel>();
		}

		public PixelRowProcessor()
		{
		}

		internal void ProcessRows(IPixelGrid2<TPixel> grid)
		{
			ColorSample sample = default(ColorSample);
			ColorSample fillColor = (ColorSample)Color2.arhe;
			for (int row = 0; row < grid.byhy(); row++)
			{
				Span<TPixel> span = grid.byhz(row);
				for (int column = 0; column < grid.byhx(); column++)
				{
					// The same sample variable is passed by ref for every pixel, and its aark is
					// tested right after.
					span[column].__ndb9e82b8fe6828b36b95a6c9(ref sample);
					if (sample.aark == 0)
					{
						span[column].__nfdeb5965f54b4a9296c98407(fillColor);
					}
				}
			}
		}
	}
}

/*
 * Drives strip-by-strip reading of an image into a pixel buffer and hands that buffer to the
 * caller. TakeResult reads any strips not yet read, then gives up ownership of the buffer. Dispose
 * releases the chunk models, helper objects and any buffer that was never taken.
 */
using System;
using System.Threading;

internal partial class ChunkRenderer<T> : RenderJobBase, IDisposable where T : unmanaged, IPixel<T>
{
	public ChunkRenderer(RenderState pixelFormat)
	{
		_pixelsFormat = pixelFormat;
	}

	public ImageBuffer<T> TakeResult(CancellationToken cancellationToken)
	{
		if (!IsReadDataWithCalculateModel())
		{
			// Strip count rounds up, so a 100-row image with 32-row strips gives ceil(3.125) = 4
			// strips.
			Int32 count = (Int32)Math.Ceiling((Single)_currentImagePixelData.GetHeight() / (Single)readingStripSize);

			for (Int32 c = 0; c < count; c++)
			{
				// Checked before each strip, so a cancelled read stops between strips.
				cancellationToken.ThrowIfCancellationRequested();

				StartReadWithRowsCalculatingModel(c);
			}
		}

		ImageBuffer<T> imageData = _currentImagePixelData;
		// Clearing the field passes ownership to the caller, so Dispose will not release the
		// returned buffer.
		_currentImagePixelData = null;

		return imageData;
	}

	public override void ReadFullDataWithCalculateModel()
	{
		StartReadWithRowsCalculatingModel(0);

		// Runs only after the read starting at strip 0 has been started.
		foreach (RenderChunk calculatedModel in _calculatedModels)
		{
			calculatedModel.CalculateModel();
		}
	}

	public void Dispose()
	{
		if (_calculatedModels is not null)
		{
			foreach (RenderChunk calculatedModel in _calculatedModels)
			{
				calculatedModel.Dispose();
			}
		}

		(_colorOperation as IDisposable)?.Dispose();
		(_filterTypeReaderSecond as IDisposable)?.Dispose();
		_currentImagePixelData?.Dispose();
	}
}

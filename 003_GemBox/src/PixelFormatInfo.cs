/*
 * Records a pixel format's bit depth together with an optional alpha state, which stays null when
 * the one-argument constructor is used.
 */
#pragma warning disable

using System.Numerics;
using System.Runtime.CompilerServices;

sealed class PixelFormatInfo
{
	private readonly int m_bitDepth;
	private readonly AlphaState? m_alphaState;

	public PixelFormatInfo(int pixelDepth)
	{
		m_bitDepth = pixelDepth;
	}

	public PixelFormatInfo(int pixelDepth, AlphaState transparency)
	{
		m_bitDepth = pixelDepth;
		m_alphaState = transparency;
	}

	public int GetBitDepth()
	{
		return m_bitDepth;
	}

	public AlphaState? GetExtraInfo()
	{
		return m_alphaState;
	}

	/// <summary>
	/// Derives the depth from the unmanaged size of TPixel in bytes times 8; a 4-byte pixel gives
	/// 32.
	/// </summary>
	internal static PixelFormatInfo ForPixel<TPixel>() where TPixel : unmanaged, IPixel<TPixel>
	{
		return new PixelFormatInfo(
			Unsafe.SizeOf<TPixel>() * 8);
	}

	internal static PixelFormatInfo ForPixel<TPixel>(AlphaState transparency) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new PixelFormatInfo(
			Unsafe.SizeOf<TPixel>() * 8,
			transparency);
	}
}

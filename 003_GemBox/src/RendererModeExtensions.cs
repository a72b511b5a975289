/*
 * Checks renderer modes and maps them to text-formatting and engine enums. WPF and unrecognised
 * modes are rejected by the two checking methods but still mapped by the two converters.
 */
using System;
using System.Runtime.CompilerServices;

using GemBox.Drawing.Text.Formatting;

internal static class RendererModeExtensions
{
	public static void EnsureSupported(this RendererMode textRenderingType)
	{
		switch (textRenderingType)
		{
			case RendererMode.WPF:
				throw new NotSupportedException(StringTable.GetLabel(-535757869));

			case RendererMode.Skia:
				// Skia is accepted only after gia.bgyx() returns without throwing.
				gia.bgyx();
				break;

			case RendererMode.Internal:
				break;

			default:
				throw new NotSupportedException(StringTable.GetLabel(-535758057));
		}
	}

	public static RendererMode ResolveMode(this RendererMode textRenderingType, out bool isChanged)
	{
		// Always left false, since every accepted mode is returned as given.
		isChanged = false;

		switch (textRenderingType)
		{
			case RendererMode.WPF:
				throw new NotSupportedException(StringTable.GetLabel(-535757869));

			case RendererMode.Skia:
				return textRenderingType;

			case RendererMode.Internal:
				return textRenderingType;

			default:
				throw new NotSupportedException(StringTable.GetLabel(-535758057));
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static TextFormattingMode ToTextFormattingMode(this RendererMode textRenderingType)
	{
		// Never throws; an unrecognised mode falls back to TextFormattingMode.Default.
		return textRenderingType switch
		{
			RendererMode.WPF => TextFormattingMode.WPF,
			RendererMode.Skia => TextFormattingMode.HarfBuzz,
			RendererMode.Internal => TextFormattingMode.ImageSharp,
			_ => TextFormattingMode.Default,
		};
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ImageDimensions ToEngineMode(this RendererMode textRenderingType)
	{
		// Never throws; an unrecognised mode falls back to cukf.
		return textRenderingType switch
		{
			RendererMode.WPF => ImageDimensions.cukg,
			RendererMode.Skia => ImageDimensions.cuki,
			RendererMode.Internal => ImageDimensions.cukh,
			_ => ImageDimensions.cukf,
		};
	}
}

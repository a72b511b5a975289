/*
 * Converts between the text rendering mode enum and flag combinations through two lookup tables,
 * so flags can be tested or changed on a mode value.
 */
using System;

namespace GemBox.Pdf.Content
{
	internal static class PdfRenderingModeHelper
	{
		/// <summary>
		/// Indexed by rendering mode number: entry i holds the flags mode i uses, for example 2 is
		/// Fill|Stroke and 7 is Clip alone.
		/// </summary>
		private static readonly PdfRenderingModes[] modesArray =
		{
			PdfRenderingModes.Fill,
			PdfRenderingModes.Stroke,
			PdfRenderingModes.Fill | PdfRenderingModes.Stroke,
			PdfRenderingModes.None,
			PdfRenderingModes.Fill | PdfRenderingModes.Clip,
			PdfRenderingModes.Stroke | PdfRenderingModes.Clip,
			PdfRenderingModes.Fill | PdfRenderingModes.Stroke | PdfRenderingModes.Clip,
			PdfRenderingModes.Clip
		};

		/// <summary>
		/// Indexed by flag value: entry f is the mode whose flags equal f, so Array.IndexOf turns a
		/// mode into its flags.
		/// </summary>
		private static readonly PdfRenderingMode[] modeArray =
		{
			PdfRenderingMode.None,
			PdfRenderingMode.Fill,
			PdfRenderingMode.Stroke,
			PdfRenderingMode.FillStroke,
			PdfRenderingMode.Clip,
			PdfRenderingMode.FillClip,
			PdfRenderingMode.StrokeClip,
			PdfRenderingMode.FillStrokeClip
		};

		public static bool IsSet(this PdfRenderingMode mode, PdfRenderingModes flags)
		{
			return IsSet((PdfRenderingModes)Array.IndexOf(modeArray, mode), flags);
		}

		public static bool IsSet(this PdfRenderingModes modes, PdfRenderingModes flags)
		{
			return (modes & flags) == flags;
		}

		public static PdfRenderingMode Set(this PdfRenderingMode mode, PdfRenderingModes flags, bool value)
		{
			var modes = (PdfRenderingModes)Array.IndexOf(modeArray, mode);
			modes = Set(modes, flags, value);
			// Example: Fill with Stroke set finds Fill|Stroke at index 2 of modesArray and returns
			// that index as the mode.
			return (PdfRenderingMode)Array.IndexOf(modesArray, modes);
		}

		public static PdfRenderingModes Set(this PdfRenderingModes modes, PdfRenderingModes flags, bool value)
		{
			return value ? (modes | flags) : (modes & ~flags);
		}
	}
}

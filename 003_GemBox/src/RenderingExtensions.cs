/*
 * Helpers that run a rendering callback with a second-pass flag temporarily set, and that measure
 * text with default formatting options.
 */
using System.IO;
using GemBox.Spreadsheet;

internal static partial class RenderingExtensions
{
	internal delegate void RenderCallback(DocumentContext document, Stream stream, bool writing = true);

	public static void InvokeSuspended(this DocumentContext document, RenderCallback method, bool secondPass, Stream stream, bool writing)
	{
		// With no second pass the callback runs directly and options are not touched.
		if (!secondPass)
		{
			method(document, stream, writing);
			return;
		}
		bool isRenderingSecondPass = false;
		bool flag = false;
		RenderOptions2 options = null;
		// When options are found, the previous flag value is saved so it can be put back
		// afterwards.
		if (flag = bfkd(document, out options))
		{
			isRenderingSecondPass = options.bihh();
			options.bihi(true);
		}
		try
		{
			method(document, stream, writing);
		}
		finally
		{
			// Restoring in finally resets the flag even when the callback throws.
			if (flag)
			{
				options.bihi(isRenderingSecondPass);
			}
		}
	}

	public static RenderOptions2.gmo MeasureText(this RenderOptions2 options, RenderingMode renderingMode)
	{
		// This overload measures with no formatted text; both pass the default formatting mode and
		// the converted rendering mode.
		return options.bihd(null, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default, RenderingModeExtensions.ToGvr(renderingMode));
	}

	public static RenderOptions2.gmo MeasureText(this RenderOptions2 options, GemBox.Drawing.FormattedText formattedText, RenderingMode renderingMode)
	{
		return options.bihd(formattedText, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default, RenderingModeExtensions.ToGvr(renderingMode));
	}
}

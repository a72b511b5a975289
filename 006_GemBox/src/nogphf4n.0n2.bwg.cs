/*
 * Extension helpers for writing with layout suspended and for opening text render scopes.
 * WriteWithSuspendedLayout calls the write delegate directly when suspension is off. Otherwise it
 * suspends layout on the map's draw context, if one is found, for the duration of the write. The
 * CreateTextLayout overloads open a scope with default text formatting and a converted rendering
 * mode.
 */
using System.IO;

internal static partial class WriterExtensions
{
	public static void WriteWithSuspendedLayout(this IObjectMap map, DocumentWriteAction write, bool suspendLayout, Stream stream)
	{
		if (!suspendLayout)
		{
			write.Invoke(map, stream);
			return;
		}

		bool previous = false;
		bool found = false;
		DrawContext2 context = null;

		if (found = TryGetDrawContext(map, out context))
		{
			previous = context.IsLayoutSuspended();
			context.SetLayoutSuspended(true);
		}
		try
		{
			write.Invoke(map, stream);
		}
		finally
		{
			// Restores the earlier state rather than false, so a context that was already
			// suspended stays suspended. The restore runs even when write throws.
			if (found)
				context.SetLayoutSuspended(previous);
		}
	}

	public static DrawContext2.RenderScope CreateTextLayout(this DrawContext2 context, GemBox.Document.RenderingMode renderingMode)
	{
		return context.CreateScope(null, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default, RenderingModeHelper.ToTextRenderingMode(renderingMode));
	}

	public static DrawContext2.RenderScope CreateTextLayout(this DrawContext2 context, GemBox.Drawing.FormattedText text, GemBox.Document.RenderingMode renderingMode)
	{
		return context.CreateScope(text, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default, RenderingModeHelper.ToTextRenderingMode(renderingMode));
	}

	internal delegate void DocumentWriteAction(IObjectMap map, Stream stream);
}

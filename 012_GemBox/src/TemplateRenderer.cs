/*
 * Renders a path onto a Canvas2. It tokenizes the whole path into items, builds a header from all
 * of them, then replays each item's command against the canvas between Begin and End.
 */
using System;
using System.Collections.Generic;

internal sealed class TemplateRenderer
{
	#region Constructors

	private readonly Canvas2 processor;

	public TemplateRenderer(Canvas2 processor)
	{
		this.processor = processor;
	}

	#endregion

	#region Methods

	public static void Render(Canvas2 processor, ReadOnlySpan<char> path, Context options) =>
		new TemplateRenderer(processor).Render(path, options);

	public static void Render(Canvas2 processor, string path, Context options) =>
		new TemplateRenderer(processor).Render(path, options);

	/// <summary>
	/// The string overloads convert to a span and share the span implementation below.
	/// </summary>
	public void Render(string path, Context options) =>
		Render(path.AsSpan(), options);

	public void Render(ReadOnlySpan<char> path, Context options)
	{
		IReadOnlyList<MatchItem> drawings = Tokenizer.Tokenize(path, options);
		// The header is built from the complete token list, so tokenizing must finish before Begin
		// is called.
		MatchHeader attributes = HeaderFactory.CreateHeader(drawings, options.GetMediaOptions());

		processor.Begin(in attributes);
	
		// Items are processed in tokenizer order, each receiving its own start, length and data
		// plus the shared options.
		foreach (var drawing in drawings)
			drawing.GetCommand().Process(processor, drawing.GetStart(), drawing.GetLength(), drawing.GetData(), options);

		processor.End();
	}

	#endregion
}

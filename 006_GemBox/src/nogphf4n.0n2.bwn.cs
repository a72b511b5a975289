/*
 * Writes pages to an XPS stream through SkiaSharp. Each map entry gives a page size. A canvas is
 * opened at that size, the map draws the page onto it with the writer's options, and the page is
 * ended before the next one starts.
 */
using System.IO;
using SkiaSharp;

/// <summary>
/// Writes pages to XPS.
/// </summary>
internal sealed class XpsWriter : PageWriterBase
{
	#region Constructors

	public XpsWriter(RenderScope scope) : base(scope)
	{ }

	#endregion

	#region Methods

	public override void Write(IObjectMap pages, string name, Stream stream)
	{
		// The document is created at 96 dpi and disposed when Write returns.
		using var document = SKDocument.CreateXps(stream, 96f);
		for (int index = 0, count = pages.GetCount(); index < count; index++)
		{
			// Each entry must be a boxed SKSize, since the unboxing cast throws for anything else.
			var size = (SKSize)pages.GetEntry(index);
			var bounds = new SKRect(0, 0, size.Width, size.Height);
			using (var canvas = document.BeginPage(size.Width, size.Height, bounds))
			{
				// The canvas is disposed before EndPage is called.
				pages.Store(index, canvas, this.Options);
			}
			document.EndPage();
		}
	}

	#endregion
}

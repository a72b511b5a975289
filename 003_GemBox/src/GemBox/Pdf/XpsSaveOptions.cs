/*
 * Saves a PDF document as XPS through WPF rendering. Save holds a function compilation context for
 * the whole call, requires WPF to be usable (throwing otherwise) and commits pending document
 * changes. It then writes through a WPF XPS writer that uses a screen-device renderer context.
 */
namespace GemBox.Pdf;

using Functions;
using GemBox.Drawing;
using GemBox.Pagination;
using Rendering;
using System.IO;

internal sealed class XpsSaveOptions : SaveOptions
{
	public XpsSaveOptions()
	{
	}

	internal override void Save(PdfDocument document, Stream stream, string path)
	{
		using var functionContext = new PdfFunctionCompilationContext(document);

		WpfInterop.VerifyWpfUsage(throwException: true);

		// Runs only after the WPF check succeeds, so a failed check leaves pending changes
		// uncommitted.
		document.CommitChanges();

		this.SaveWithWpf(document, stream, path);
	}

	private void SaveWithWpf(PdfDocument document, Stream stream, string path)
	{
		// Text positioning hints are included and document structure hints are left out, so the
		// output carries no structure hints.
		using var context = new WpfRendererContext(includeTextPositioningHint: true, includeDocumentStructureHint: false, PdfOutputDeviceType.Screen);
		new WpfXpsDocumentWriter(context).WriteToStream(document, stream, path);
	}
}

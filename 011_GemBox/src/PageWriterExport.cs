/*
 * Writes each page of a document as UTF-8 text, putting a line made of a table string and the page
 * number before each page and a fixed table line after each one. The constructor flags choose the
 * output target and whether a template sink or a stream sink is used. Once all pages are written,
 * the target is completed with that sink.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class PageWriterExport : ContentRenderer
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected readonly ReportState state;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool useAlternateTarget;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string template;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool templateOption;

	public PageWriterExport(ReportState state, bool useAlternateTarget, string template, bool templateOption)
	{
		this.state = state;
		this.useAlternateTarget = useAlternateTarget;
		this.template = template;
		this.templateOption = templateOption;
	}

	public void Write(Document2 document, string name, Stream stream)
	{
		IOutputTarget target;
		if (!useAlternateTarget)
		{
			target = new NullResolver();
		}
		else
		{
			target = new AlternateOutputTarget();
		}
		using StreamWriter writer = new StreamWriter(stream, Encoding.UTF8, 4096, leaveOpen: true);
		// Only the stream sink gets the writer. A non-null template picks the templated sink
		// instead.
		IOutputSink sink = (template != null) ? (IOutputSink)new TemplatedOutputSink(target, template, templateOption) : new StreamOutputSink(target, writer);
		for (int pageIndex = 0; pageIndex < document.PageCount; pageIndex++)
		{
			// Page numbers are one-based, so index 0 prints 1.
			sink.Append(StringTable.Get(-1060903624)).Append(pageIndex + 1).WriteLine();
			RenderPage(document, sink, pageIndex, state);
			if (pageIndex != document.PageCount - 1)
			{
				sink.WriteLine(StringTable.Get(-1060903668));
			}
		}
		sink.WriteLine(StringTable.Get(-1060903668));
		target.Complete(sink);
	}

	private static void RenderPage(Document2 document, IOutputSink sink, int pageIndex, object state)
	{
		document.RenderPage(pageIndex, sink, state);
	}
}

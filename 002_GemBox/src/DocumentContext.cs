/*
 * Holds the shared state of one open PDF document: the source stream, the parser, the header, the
 * newest cross-reference section, the security handler and a dictionary set by Initialize.
 * GetReader loads the section chain on first access, while its state is still Reading. Close, and
 * IDisposable.Dispose through it, tears this state down in a fixed order. It disposes the security
 * handler, walks the loaded cross-reference sections calling annk on each table cache, runs the
 * parser step, and then optionally disposes the source.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

internal sealed partial class DocumentContext : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfDocumentParser parser;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfHeader header;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private XrefSection xrefSection;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private StreamFilter securityHandler;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SeekableStream source;

	internal DocumentContext(SeekableStream stream)
	{
		SetSource(stream);
	}

	public SeekableStream GetSource()
	{
		return source;
	}

	private void SetSource(SeekableStream stream)
	{
		source = stream;
	}

	internal PdfDocumentParser GetContext()
	{
		return parser;
	}

	internal bool HasContext()
	{
		return parser != null;
	}

	internal void SetContext(PdfDocumentParser value)
	{
		parser = value;
	}

	public PdfHeader GetInfo()
	{
		return header;
	}

	internal bool HasInfo()
	{
		return header != null;
	}

	internal void SetInfo(PdfHeader value)
	{
		header = value;
	}

	public XrefSection GetReader()
	{
		// A section still in the Reading state loads its chain before being returned, so callers
		// always get a loaded section. A reader must have been set first, because a null section
		// fails at GetState; Close checks for null before calling this.
		if (xrefSection.GetState() == PdfWriteMode.Reading)
		{
			xrefSection.LoadChain();
		}

		return xrefSection;
	}

	internal void SetReader(XrefSection value)
	{
		xrefSection = value;
	}

	internal PdfDictionary GetDictionary()
	{
		return aift;
	}

	internal StreamFilter GetSecurityHandler()
	{
		return securityHandler;
	}

	internal void SetSecurityHandlerValue(StreamFilter value)
	{
		securityHandler = value;
	}

	internal void Initialize(PdfDictionary dictionary, StreamFilter handler)
	{
		aift = dictionary;
		securityHandler = handler;
	}

	internal bool IsClosed()
	{
		// Counts as closed only when the source can neither read nor write, which is what a
		// disposed stream reports, so a second Close returns at once.
		return !GetSource().CanRead && !GetSource().CanWrite;
	}

	public void Close(bool disposeSource)
	{
		if (IsClosed())
		{
			return;
		}

		securityHandler?.Dispose();
		// Walks from the newest section back through Previous and stops at the first section that
		// is not loaded, so older sections are never loaded just to be torn down.
		for (XrefSection section = xrefSection != null ? GetReader() : null, previous; section != null; section = previous)
		{
			section.GetTableCache().annk();
			previous = section.IsLoaded() ? section.Previous : null;
		}

		// Skips the parser step when no parser was set.
		parser?.GetParseOptions().awhk();
		// With false the stream is left open for the caller; IDisposable.Dispose always passes
		// true.
		if (disposeSource)
		{
			GetSource().Dispose();
		}
	}

	public override string ToString()
	{
		return GetSource().ToString();
	}

	void IDisposable.Dispose()
	{
		Close(true);
	}
}

/*
 * Holds the parsing state that reads of indirect objects share: the active object table and
 * cross-reference section set by BeginContext, and the stream position. Both are changed through
 * disposable scope structs that snapshot the old state when created and put it back on Dispose, so
 * nested reads can switch context or seek and then return. ResolveIndirectObject looks identifiers
 * up in whichever table is active.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal abstract class PdfParseContext : PdfParserBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IndirectObjectTable objectTable;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private XrefSection section;

	internal PdfParseContext(SourceStream stream, FontSourceContext context) : base(stream, context)
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected XrefSection CurrentDocument => section;

	internal void SetObjectValue(PdfIndirectObject indirectObject, PdfBasicObject value)
	{
		// The content is set before OnContainerParsed, so handlers see the new value.
		indirectObject.SetContentInternal(value);
		OnContainerParsed(indirectObject);
	}

	protected PdfBasicObject ResolveObject(PdfIndirectObject indirectObject, bool flag)
	{
		PdfBasicObject value = ReadObject(flag);
		// Only when ComponentInfo.bkvx is set and bcn.wup yields a dictionary: the first two such
		// values raise the counter on the parent's table, and from the third on the dictionary
		// goes to bcn.wuq. indirectObject.Parent must be a PdfDictionary, or the cast throws.
		if (ComponentInfo.bkvx && bcn.wup(value, out PdfDictionary dictionary))
		{
			IndirectObjectTable table = ((PdfDictionary)indirectObject.Parent).State.bqur;
			if (table.counter >= 2)
				bcn.wuq(indirectObject, dictionary);
			else
				table.counter++;
		}

		return value;
	}

	protected sealed override PdfIndirectObject ResolveIndirectObject(PdfIndirectObjectIdentifier identifier)
	{
		// Needs an active BeginContext; before one is set, objectTable is null and the indexer
		// throws.
		return objectTable[identifier];
	}

	protected ContextRestoreScope BeginContext(IndirectObjectTable table, XrefSection xrefSection)
	{
		// The scope must be created before the fields change, because it snapshots the current
		// values it will restore.
		var scope = new ContextRestoreScope(this);
		objectTable = table;
		section = xrefSection;
		return scope;
	}

	protected ContextRestoreScope BeginContext(PdfIndirectObject indirectObject)
	{
		return BeginContext(indirectObject.Store, indirectObject.Xref.bqwr);
	}

	internal ReadPositionScope BeginPositionScope(long position)
	{
		// Captures the current position before seeking, so disposing the scope returns the reader
		// there.
		var scope = new ReadPositionScope(this);
		Seek(position);
		return scope;
	}

	internal struct ReadPositionScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfParseContext parser;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly long position;

		public ReadPositionScope(PdfParseContext parser)
		{
			this.parser = parser;
			position = parser.GetPosition();
		}

		public void Dispose()
		{
			parser.Seek(position);
		}
	}

	internal struct ContextRestoreScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfParseContext parser;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IndirectObjectTable objectTable;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly XrefSection section;

		internal ContextRestoreScope(PdfParseContext parser)
		{
			this.parser = parser;
			objectTable = parser.objectTable;
			section = parser.section;
		}

		public void Dispose()
		{
			parser.objectTable = objectTable;
			parser.section = section;
		}
	}
}

/*
 * Holds three internal helpers used while reading and writing documents. XmlWriterWrapper wraps an
 * XmlWriter: its element and attribute helpers write nothing for null values, and each element
 * start returns a disposable scope whose disposal closes that element. SimdShuffleTransforms
 * groups static entry points that pass a source and destination byte span to ByteTransform, each
 * with one fixed struct operation. DocumentFieldWriter turns a stream of text, inline and
 * paragraph calls into document model objects. Text is buffered and flushed into runs, and field
 * content is gathered through a block stack before being turned into a Field or a TableOfEntries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using GemBox.Document;

/// <summary>
/// Instances come only from the Create overloads. The wrapper owns the underlying writer, so
/// disposing the wrapper disposes the writer.
/// </summary>
internal sealed class XmlWriterWrapper : IDisposable
{
	/// <summary>
	/// Exposed so callers can reach the raw writer. Any elements they open or close on it directly
	/// must still nest correctly with the ElementScope values handed out here.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly XmlWriter Writer;

	private XmlWriterWrapper(XmlWriter writer)
	{
		this.Writer = writer;
	}

	public static XmlWriterWrapper Create(XmlWriter writer)
	{
		return new XmlWriterWrapper(writer);
	}

	/// <summary>
	/// Changes the caller's settings object in place rather than a copy, so a settings instance
	/// passed in comes back with CloseOutput set to true. A null argument gets fresh default
	/// settings.
	/// </summary>
	private static XmlWriterSettings PrepareSettings(XmlWriterSettings settings)
	{
		if (settings == null)
		{
			settings = new XmlWriterSettings();
		}
		// With CloseOutput true, disposing the writer (and so the wrapper) also closes the stream
		// passed to Create.
		settings.CloseOutput = true;
		return settings;
	}

	private static XmlWriter CreateXmlWriter(Stream stream, XmlWriterSettings settings)
	{
		return XmlWriter.Create(stream, XmlWriterWrapper.PrepareSettings(settings));
	}

	public static XmlWriterWrapper Create(Stream stream, XmlWriterSettings settings)
	{
		return new XmlWriterWrapper(XmlWriterWrapper.CreateXmlWriter(stream, settings));
	}

	private static XmlWriter CreateXmlWriter(StringBuilder output, XmlWriterSettings settings)
	{
		return XmlWriter.Create(output, XmlWriterWrapper.PrepareSettings(settings));
	}

	public static XmlWriterWrapper Create(StringBuilder output, XmlWriterSettings settings)
	{
		return new XmlWriterWrapper(XmlWriterWrapper.CreateXmlWriter(output, settings));
	}

	/// <summary>
	/// Builds the declaration text piece by piece. Each non-empty part is a resource prefix, then
	/// the value, then the same closing resource string. The text is written as a processing
	/// instruction, not through XmlWriter.WriteStartDocument.
	/// </summary>
	public void WriteXmlDeclaration(string version, string encoding, bool? standalone)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (!string.IsNullOrEmpty(version))
		{
			stringBuilder.Append(ResourceStrings.GetString(-1864749739)).Append(version).Append(ResourceStrings.GetString(-1865335400));
		}
		if (!string.IsNullOrEmpty(encoding))
		{
			stringBuilder.Append(ResourceStrings.GetString(-1864749755)).Append(encoding).Append(ResourceStrings.GetString(-1865335400));
		}
		if (standalone.HasValue)
		{
			stringBuilder.Append(ResourceStrings.GetString(-1864749644)).Append(standalone.Value ? ResourceStrings.GetString(-1865039863) : ResourceStrings.GetString(-1865323724)).Append(ResourceStrings.GetString(-1865335400));
		}
		// Drops the last character appended, which belongs to the closing piece that follows every
		// value. The length check keeps an all-empty call from setting a negative length; in that
		// case an instruction with empty text is still written.
		if (stringBuilder.Length > 0)
		{
			stringBuilder.Length--;
		}
		this.Writer.WriteProcessingInstruction(ResourceStrings.GetString(-1865388686), stringBuilder.ToString());
	}

	/// <summary>
	/// Every scope returned must be disposed exactly once, and in reverse order of creation.
	/// WriteEndElement always closes the innermost open element, so an out-of-order dispose closes
	/// the wrong tag.
	/// </summary>
	public XmlWriterWrapper.ElementScope WriteStartElement(string prefix, string localName, string namespaceUri)
	{
		this.Writer.WriteStartElement(prefix, localName, namespaceUri);
		return new XmlWriterWrapper.ElementScope(this);
	}

	public XmlWriterWrapper.ElementScope WriteStartElement(string localName, string namespaceUri)
	{
		return this.WriteStartElement(null, localName, namespaceUri);
	}

	public XmlWriterWrapper.ElementScope WriteStartElement(string localName)
	{
		return this.WriteStartElement(localName, null);
	}

	/// <summary>
	/// The prefix and namespace come from attk and attm on the cursor, and the local name comes
	/// from its explicit string conversion.
	/// </summary>
	public XmlWriterWrapper.ElementScope WriteStartElement(ChildCursor name)
	{
		return this.WriteStartElement(name.attk(), (string)name, name.attm());
	}

	public void WriteElement<T>(string prefix, string localName, string namespaceUri, T value)
	{
		// A null reference or null value produces no element at all, not an empty one. For a
		// non-nullable value type T this check always passes.
		if (value != null)
		{
			using (this.WriteStartElement(prefix, localName, namespaceUri))
			{
				this.WriteValue<T>(value);
			}
		}
	}

	public void WriteElement<T>(string localName, string namespaceUri, T value)
	{
		this.WriteElement<T>(null, localName, namespaceUri, value);
	}

	public void WriteElement<T>(string localName, T value)
	{
		this.WriteElement<T>(localName, null, value);
	}

	/// <summary>
	/// Overload for nullable structs: when HasValue is false nothing is written; otherwise the
	/// unwrapped value goes to WriteValue.
	/// </summary>
	public void WriteElement<T>(string prefix, string localName, string namespaceUri, Nullable<T> value) where T : struct
	{
		if (value.HasValue)
		{
			using (this.WriteStartElement(prefix, localName, namespaceUri))
			{
				this.WriteValue<T>(value.Value);
			}
		}
	}

	public void WriteElement<T>(string localName, string namespaceUri, Nullable<T> value) where T : struct
	{
		this.WriteElement<T>(null, localName, namespaceUri, value);
	}

	public void WriteElement<T>(string localName, Nullable<T> value) where T : struct
	{
		this.WriteElement<T>(localName, null, value);
	}

	/// <summary>
	/// Opening an element and disposing its scope at once leaves it with no content. XmlWriter then
	/// closes it in the short self-closing form.
	/// </summary>
	public void WriteEmptyElement(string prefix, string localName, string namespaceUri)
	{
		using (this.WriteStartElement(prefix, localName, namespaceUri))
		{
		}
	}

	public void WriteEmptyElement(string localName, string namespaceUri)
	{
		this.WriteEmptyElement(null, localName, namespaceUri);
	}

	public void WriteEmptyElement(string localName)
	{
		this.WriteEmptyElement(localName, null);
	}

	/// <summary>
	/// Follows the same null rule as WriteElement: a null value writes no attribute. A non-null
	/// value is written between WriteStartAttribute and WriteEndAttribute by the same WriteValue
	/// path that element content uses.
	/// </summary>
	public void WriteAttribute<T>(string prefix, string localName, string namespaceUri, T value)
	{
		if (value != null)
		{
			this.Writer.WriteStartAttribute(prefix, localName, namespaceUri);
			this.WriteValue<T>(value);
			this.Writer.WriteEndAttribute();
		}
	}

	public void WriteAttribute<T>(string localName, string namespaceUri, T value)
	{
		this.WriteAttribute<T>(null, localName, namespaceUri, value);
	}

	/// <summary>
	/// Passes null for both the prefix and the namespace, so the attribute is unqualified unless
	/// the writer resolves a prefix itself.
	/// </summary>
	public void WriteAttribute<T>(string localName, T value)
	{
		this.WriteAttribute<T>(null, localName, null, value);
	}

	public void WriteAttribute<T>(ChildCursor name, T value)
	{
		this.WriteAttribute<T>(name.attk(), (string)name, name.attm(), value);
	}

	public void WriteAttribute<T>(string prefix, string localName, string namespaceUri, Nullable<T> value) where T : struct
	{
		if (value.HasValue)
		{
			this.Writer.WriteStartAttribute(prefix, localName, namespaceUri);
			this.WriteValue<T>(value.Value);
			this.Writer.WriteEndAttribute();
		}
	}

	public void WriteAttribute<T>(string localName, string namespaceUri, Nullable<T> value) where T : struct
	{
		this.WriteAttribute<T>(null, localName, namespaceUri, value);
	}

	public void WriteAttribute<T>(string localName, Nullable<T> value) where T : struct
	{
		this.WriteAttribute<T>(null, localName, null, value);
	}

	/// <summary>
	/// All typed values, for elements and attributes alike, are converted and written by
	/// StoreAccessors.Write for T.
	/// </summary>
	public void WriteValue<T>(T value)
	{
		StoreAccessors.Write<T>(this, value);
	}

	/// <summary>
	/// Uses the same resource prefix as the declaration's processing-instruction target. A null
	/// value writes no attribute.
	/// </summary>
	public void WriteXmlSpace(string value)
	{
		this.WriteAttribute<string>(ResourceStrings.GetString(-1865388686), ResourceStrings.GetString(-1865397184), null, value);
	}

	/// <summary>
	/// A null argument becomes a null string, which WriteAttribute skips, so an unset flag emits
	/// nothing. true and false map to two distinct resource strings.
	/// </summary>
	public void WriteStandalone(bool? value)
	{
		this.WriteAttribute<string>(ResourceStrings.GetString(-1865388686), ResourceStrings.GetString(-1865263588), null, value.HasValue ? (value.Value ? ResourceStrings.GetString(-1865398656) : ResourceStrings.GetString(-1865399657)) : ((string)null));
	}

	/// <summary>
	/// Writes the given prefix as the local name of an attribute under a fixed resource prefix,
	/// with the namespace URI as its value. A null URI writes nothing.
	/// </summary>
	public void WriteNamespaceDeclaration(string prefix, string namespaceUri)
	{
		this.WriteAttribute<string>(ResourceStrings.GetString(-1865215691), prefix, null, namespaceUri);
	}

	public void WriteXmlnsDeclaration(string namespaceUri)
	{
		this.WriteAttribute<string>(ResourceStrings.GetString(-1865215828), ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865215854), namespaceUri);
	}

	/// <summary>
	/// Null or empty URIs return null at once without querying the writer. Otherwise the result is
	/// whatever XmlWriter.LookupPrefix finds in the current scope, which may itself be null.
	/// </summary>
	public string LookupPrefixFor(string namespaceUri)
	{
		if (string.IsNullOrEmpty(namespaceUri))
		{
			return null;
		}
		return this.Writer.LookupPrefix(namespaceUri);
	}

	public void Dispose()
	{
		this.Writer.Dispose();
	}

	/// <summary>
	/// A struct, so handing one out costs no heap allocation. A default instance has a null owner
	/// and fails when disposed, so only use instances returned by WriteStartElement.
	/// </summary>
	internal struct ElementScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly XmlWriterWrapper owner;

		public ElementScope(XmlWriterWrapper owner)
		{
			this.owner = owner;
		}

		public void Dispose()
		{
			this.owner.Writer.WriteEndElement();
		}
	}
}

/// <summary>
/// Every method here only forwards the two spans to one of ByteTransform's oog, ooj, ooi or ooh
/// routines with a fixed operation value. Several methods in different nested classes make
/// identical calls; for example, ShuffleIdentityPairs and ShuffleIdentityQuads both pass iav(0, 1,
/// 2, 3) to ooj.
/// </summary>
internal static class SimdShuffleTransforms
{
	internal static class StrideShuffles
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessDna(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<dna>(source, destination, default(dna));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessIwm(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<ByteSwapper>(source, destination, default(ByteSwapper));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessJhs(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<ByteSwapper2>(source, destination, default(ByteSwapper2));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleReversedPairs(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			// The four numbers are passed to the iav constructor in this order. Changing them
			// changes the operation that ooj applies to every call site using this method.
			ByteTransform.ooj<iav>(source, destination, new iav(0, 3, 2, 1));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleIdentityPairs(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooj<iav>(source, destination, new iav(0, 1, 2, 3));
		}
	}

	internal static class ChannelShuffles
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessJis(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<jis>(source, destination, default(jis));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessGze(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<gze>(source, destination, default(gze));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessIwmChannels(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<ByteSwapper>(source, destination, default(ByteSwapper));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessAauChannels(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooj<UInt32Copier>(source, destination, default(UInt32Copier));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleRotatedChannels(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooj<iav>(source, destination, new iav(3, 0, 1, 2));
		}
	}

	internal static class ByteShuffles
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessIwmBytes(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<ByteSwapper>(source, destination, default(ByteSwapper));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessGzeBytes(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<gze>(source, destination, default(gze));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessJisBytes(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<jis>(source, destination, default(jis));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleRotatedBytes(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooj<iav>(source, destination, new iav(3, 0, 1, 2));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessAauBytes(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooj<UInt32Copier>(source, destination, default(UInt32Copier));
		}
	}

	internal static class WordShuffles
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleForwardWords(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			// ColorKey takes four indices, like iav, but goes through ooi rather than ooj. Both
			// the struct type and the routine must stay paired as written.
			ByteTransform.ooi<ColorKey>(source, destination, new ColorKey(0, 1, 2, 3));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleRotatedWords(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooi<ColorKey>(source, destination, new ColorKey(3, 0, 1, 2));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessHwpWords(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooi<hwp>(source, destination, default(hwp));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleMirroredWords(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooi<ColorKey>(source, destination, new ColorKey(2, 1, 0, 3));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleTriplets(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			// The only operation here built from three indices; both triplet methods pass 0, 1, 2
			// to ooh.
			ByteTransform.ooh<ByteTripleShuffle>(source, destination, new ByteTripleShuffle(0, 1, 2));
		}
	}

	internal static class QuadShuffles
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessJhsQuads(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<ByteSwapper2>(source, destination, default(ByteSwapper2));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessIwmQuads(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<ByteSwapper>(source, destination, default(ByteSwapper));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessDnaQuads(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.oog<dna>(source, destination, default(dna));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleIdentityQuads(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooj<iav>(source, destination, new iav(0, 1, 2, 3));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleReversedQuads(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooj<iav>(source, destination, new iav(0, 3, 2, 1));
		}
	}

	internal static class PairShuffles
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ProcessHwpPairs(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooi<hwp>(source, destination, default(hwp));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleMirroredPairs(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooi<ColorKey>(source, destination, new ColorKey(2, 1, 0, 3));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleRotatedPairs(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooi<ColorKey>(source, destination, new ColorKey(3, 0, 1, 2));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleIdentityPairsAlt(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooi<ColorKey>(source, destination, new ColorKey(0, 1, 2, 3));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void ShuffleTripletsAlt(ReadOnlySpan<byte> source, Span<byte> destination)
		{
			ByteTransform.ooh<ByteTripleShuffle>(source, destination, new ByteTripleShuffle(0, 1, 2));
		}
	}
}

internal sealed partial class DocumentFieldWriter
{
	/// <summary>
	/// Tells which kind of content the writer is currently filling. FlushText reads it to decide
	/// whether buffered text may be altered.
	/// </summary>
	private enum FieldPart
	{
		None,
		Paragraph,
		FieldInstruction,
		FieldResult
	}

	/// <summary>
	/// Per-field accumulator kept on fieldStack while a field is open. Instruction content and
	/// result content go into two separate block collections, and the flags and form data are
	/// copied onto the final Field in BuildField.
	/// </summary>
	private sealed class FieldContext
	{
		private BlockCollection instructionBlocks;

		private BlockCollection resultBlocks;

		private bool isDirty;

		private bool isLocked;

		private FormFieldData formFieldData;

		private string bookmarkName;

		public FieldContext(DocumentModel document)
		{
			// A temporary If field serves only as the parent of both block collections. The field
			// actually inserted is built from scratch in BuildField, and its type is detected from
			// the instruction.
			Field field = new Field(document, FieldType.If);
			this.SetInstructionBlocks(new BlockCollection(field));
			this.SetResultBlocks(new BlockCollection(field));
		}

		public BlockCollection GetInstructionBlocks()
		{
			return this.instructionBlocks;
		}

		public void SetInstructionBlocks(BlockCollection value)
		{
			this.instructionBlocks = value;
		}

		public BlockCollection GetResultBlocks()
		{
			return this.resultBlocks;
		}

		public void SetResultBlocks(BlockCollection value)
		{
			this.resultBlocks = value;
		}

		public bool GetIsDirty()
		{
			return this.isDirty;
		}

		public void SetIsDirty(bool value)
		{
			this.isDirty = value;
		}

		public bool GetIsLocked()
		{
			return this.isLocked;
		}

		public void SetIsLocked(bool value)
		{
			this.isLocked = value;
		}

		public FormFieldData GetFormFieldData()
		{
			return this.formFieldData;
		}

		public void SetFormFieldData(FormFieldData value)
		{
			this.formFieldData = value;
		}

		public string GetBookmarkName()
		{
			return this.bookmarkName;
		}

		public void SetBookmarkName(string value)
		{
			this.bookmarkName = value;
		}
	}

	/// <summary>
	/// Snapshot of the enclosing part and inline list, saved by PushState and restored by PopState,
	/// so that nested paragraphs return to the right parent.
	/// </summary>
	private struct ContextState
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly FieldPart parentPart;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IList<Inline> parentInlines;

		public ContextState(FieldPart parentPart, IList<Inline> parentInlines)
		{
			this.parentPart = parentPart;
			this.parentInlines = parentInlines;
		}

		public FieldPart GetParentPart()
		{
			return this.parentPart;
		}

		public IList<Inline> GetParentInlines()
		{
			return this.parentInlines;
		}
	}

	/// <summary>
	/// Holds one saved state per open paragraph. Pushes and pops must pair up, because PopState on
	/// an empty stack throws.
	/// </summary>
	private readonly Stack<ContextState> stateStack;

	/// <summary>
	/// Fields can nest; the top entry is the innermost open field, and SwitchToFieldResult and
	/// SetFormFieldData act only on it.
	/// </summary>
	private Stack<FieldContext> fieldStack;

	/// <summary>
	/// Pending text not yet turned into runs. It is emptied by FlushText whenever an inline is
	/// added or the state changes, so text and inlines keep their order.
	/// </summary>
	private readonly StringBuilder textBuffer;

	private readonly BlockCollectionStack blockStack;

	private readonly FormatStateTracker formatTracker;

	/// <summary>
	/// The inline list that flushed text and added inlines go to. It is null until the first
	/// CreateParagraph, so text and inline calls need an open paragraph first.
	/// </summary>
	private IList<Inline> currentInlines;

	private FieldPart currentPart;

	/// <summary>
	/// Stays null unless InitRandom is called. While null, FlushText never alters text.
	/// </summary>
	private Random random;

	/// <summary>
	/// List style in effect when the last paragraph ended. It is recorded even for non-printable
	/// paragraphs, and FindListFormat compares against it.
	/// </summary>
	private ListStyleOverrides lastListStyle;

	/// <summary>
	/// The stacks and buffer are built before the arguments are checked, and each null argument
	/// raises ArgumentNullException. The document is stored in aswh and used as the owner of every
	/// paragraph, run and field created here.
	/// </summary>
	public DocumentFieldWriter(DocumentModel document, BlockCollectionStack blockStack, FormatStateTracker formatTracker)
	{
		this.stateStack = new Stack<ContextState>();
		this.fieldStack = new Stack<FieldContext>();
		this.textBuffer = new StringBuilder();
		if (document == null)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(-1864906867));
		}
		this.aswh = document;
		if (blockStack == null)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(-1864906766));
		}
		this.blockStack = blockStack;
		if (formatTracker == null)
		{
			throw new ArgumentNullException(ResourceStrings.GetString(-1864906777));
		}
		this.formatTracker = formatTracker;
	}

	public void InitRandom()
	{
		this.random = new Random();
	}

	public void Append(string text)
	{
		this.textBuffer.Append(text);
	}

	public void Append(char character)
	{
		this.textBuffer.Append(character);
	}

	/// <summary>
	/// A null inline is ignored. Otherwise pending text is flushed first, so text appended before
	/// this call lands ahead of the inline.
	/// </summary>
	public void AddInline(Inline inline)
	{
		if (inline == null)
		{
			return;
		}
		this.FlushText();
		this.currentInlines.Add(inline);
	}

	public void Flush()
	{
		this.FlushText();
	}

	/// <summary>
	/// Makes the new paragraph's inlines the current target; the matching EndParagraph restores the
	/// previous target.
	/// </summary>
	public Paragraph CreateParagraph()
	{
		Paragraph paragraph = new Paragraph(this.aswh);
		this.PushState(FieldPart.Paragraph, paragraph.Inlines);
		return paragraph;
	}

	public void EndParagraph()
	{
		this.EndParagraph(false);
	}

	/// <summary>
	/// When nonPrintable is true, the paragraph built since CreateParagraph is not added to any
	/// block, but the state is still popped and the list style still recorded.
	/// </summary>
	public void EndParagraph(bool nonPrintable)
	{
		if (nonPrintable)
		{
			this.aswp = null;
		}
		else
		{
			// The paragraph comes from ckrn on the current inline collection. Formats are read
			// from the tracker at the moment the paragraph ends, not when it began.
			this.aswp = (Paragraph)((InlineCollection)this.currentInlines).ckrn();
			this.aswp.CharacterFormatForParagraphMark = this.formatTracker.GetCharacterFormat();
			this.aswp.ParagraphFormat = this.formatTracker.GetParagraphFormat();
			// List settings are copied only when the tracker reports a list style via
			// aogd().clhs(), and the level number indexes that style's ListLevelFormats.
			if (this.formatTracker.aogd().clhs() != null)
			{
				this.aswp.ListFormat.clht(this.formatTracker.aogd().clhs());
				this.aswp.ListFormat.ListLevelNumber = this.formatTracker.aogd().ListLevelNumber;
				ListLevelFormat listLevelFormat = this.formatTracker.aogd().clhs().aush.ListLevelFormats[this.formatTracker.aogd().ListLevelNumber];
				if (listLevelFormat != null)
				{
					// When cjju().bhog() has no value on the level's character format, the level's
					// Size is set to the paragraph mark's size. This changes the shared list level
					// object itself, not a copy.
					bool flag = listLevelFormat.CharacterFormat.cjju().bhog().HasValue;
					if (!flag)
					{
						listLevelFormat.CharacterFormat.Size = this.aswp.CharacterFormatForParagraphMark.Size;
					}
				}
			}
			// Goes into whichever block collection is current. Inside an open field that is the
			// field's instruction or result blocks, not the document body.
			this.blockStack.GetCurrent().Add(this.aswp);
		}
		this.lastListStyle = this.formatTracker.aogd().clhs();
		this.PopState();
	}

	/// <summary>
	/// Content written after this call goes into the new field's instruction blocks until
	/// SwitchToFieldResult, and each BeginField must be matched by one EndField.
	/// </summary>
	public void BeginField(bool isDirty, bool isLocked)
	{
		FieldContext item = new FieldContext(this.aswh);
		item.SetIsDirty(isDirty);
		item.SetIsLocked(isLocked);
		this.fieldStack.Push(item);
		this.blockStack.Enter(item.GetInstructionBlocks());
	}

	public void SwitchToFieldResult()
	{
		// A no-op when no field is open or when the current collection is not the top field's
		// instruction blocks. A second switch, or one made inside a nested collection, therefore
		// changes nothing.
		if (this.fieldStack.Count == 0 || this.fieldStack.Peek().GetInstructionBlocks() != this.blockStack.GetCurrent())
		{
			return;
		}
		this.blockStack.Leave();
		this.blockStack.Enter(this.fieldStack.Peek().GetResultBlocks());
	}

	/// <summary>
	/// Leave pops whichever collection is current: the result blocks after a switch, or the
	/// instruction blocks if no switch happened. Calling this with no open field throws from
	/// Stack.Pop.
	/// </summary>
	public void EndField()
	{
		this.blockStack.Leave();
		FieldContext current = this.fieldStack.Pop();
		this.FinishField(current);
	}

	private void FinishField(FieldContext context)
	{
		// A bookmark found at the start of the instruction is added to the current inlines before
		// the field, so it comes first in output order.
		Field field = this.BuildField(context, out BookmarkStart item);
		if (item != null)
		{
			this.currentInlines.Add(item);
		}
		// Field types listed in TableOfEntries.cmrh become a block-level TableOfEntries added to
		// the current block collection; all other types become an inline field.
		if (TableOfEntries.cmrh.Contains(field.FieldType))
		{
			Field tocField = field;
			BlockCollection instructionBlocks = context.GetInstructionBlocks();
			Block firstBlock;
			if (instructionBlocks == null)
			{
				firstBlock = null;
			}
			else
			{
				firstBlock = instructionBlocks.FirstOrDefault();
			}
			// Only a first instruction block that is a Paragraph is passed on; any other block
			// type, or an empty collection, passes null.
			TableOfEntries item2 = FieldUtilities.CreateTableOfEntries(tocField, firstBlock as Paragraph);
			this.blockStack.GetCurrent().Add(item2);
		}
		else
		{
			this.InsertField(field);
		}
	}

	private Field BuildField(FieldContext context, out BookmarkStart bookmark)
	{
		// Both lists are deep clones, so the Field owns copies independent of the temporary
		// collections in the context.
		IList<Element> ilist = DocumentFieldWriter.CollectElements(context.GetInstructionBlocks());
		IList<Element> source = DocumentFieldWriter.CollectElements(context.GetResultBlocks());
		// The leading bookmark is looked for before StripInstructionPrefix runs, so it is still
		// found among the unstripped instruction elements.
		bookmark = FieldUtilities.FindLeadingBookmark(ilist);
		CharacterFormat characterFormat = null;
		// The field takes its character format from the first instruction element only when that
		// element is a Run; the format is cloned so later edits do not alias the run.
		if (ilist.Count > 0)
		{
			Run run = ilist[0] as Run;
			if (run != null)
			{
				characterFormat = run.CharacterFormat;
			}
		}
		FieldType fieldType = FieldUtilities.GetFieldTypeFromInstruction(ilist);
		// The instruction prefix is stripped only when a nonzero field type was detected; a zero
		// type leaves the instruction elements untouched.
		if (fieldType != 0)
		{
			FieldUtilities.StripInstructionPrefix(ilist);
		}
		Field field = new Field(this.aswh, fieldType)
		{
			IsDirty = context.GetIsDirty(),
			IsLocked = context.GetIsLocked()
		};
		// Form field data and the bookmark name are passed through from the context even when they
		// are null.
		field.cksq(context.GetFormFieldData());
		field.ckso(context.GetBookmarkName());
		Field field2 = field;
		if (characterFormat != null)
		{
			field2.CharacterFormat = characterFormat.Clone();
		}
		CollectionHelper.bgsf<Element>(field2.InstructionElements, ilist);
		CollectionHelper.bgsf<Element>(field2.ResultElements, source);
		return field2;
	}

	/// <summary>
	/// Flattens blocks: the first paragraph contributes its inlines, not itself, and every later
	/// block is kept whole. For [Paragraph(runA, runB), Table] the result is clones of runA, runB
	/// and the Table; null or empty input yields an empty list.
	/// </summary>
	private static IList<Element> CollectElements(BlockCollection blocks)
	{
		List<Element> list = new List<Element>();
		if (blocks != null && blocks.Count > 0)
		{
			if (blocks[0] is Paragraph paragraph)
			{
				list.AddRange(paragraph.Inlines);
			}
			list.AddRange(blocks.Skip(blocks[0] is Paragraph ? 1 : 0));
		}
		return list.Select(e => e.Clone(true)).ToList();
	}

	private void InsertField(Field field)
	{
		this.currentInlines.Add(field);
		// Only a Hyperlink field with no result elements goes on to have its instruction parsed;
		// every other field is just added.
		if (field.FieldType != FieldType.Hyperlink || field.ResultElements.Count != 0)
		{
			return;
		}
		string address = null;
		bool hasBookmark = false;
		foreach (FieldInstruction item in FieldInstruction.cyce(field.GetInstructionText()))
		{
			string argument = item.cycm();
			// When both cvja and cviy accept the argument with the single-quote character, its
			// first and last characters are dropped.
			if (StringExtensions.cvja(argument, '\'') && StringExtensions.cviy(argument, '\''))
			{
				argument = argument.Substring(1, argument.Length - 2);
			}
			string switchName = item.cycl();
			// An argument without a switch becomes the address and clears hasBookmark, so a later
			// plain argument replaces anything gathered so far.
			if (switchName == "")
			{
				address = argument;
				hasBookmark = false;
				continue;
			}
			if (switchName != ResourceStrings.GetString(-1865225443))
			{
				continue;
			}
			// With the resource switch, an existing plain address is combined with this argument
			// through the resource format string. Otherwise the argument alone becomes the
			// address. For a plain "a" then the switch with "b", both reach the format call; with
			// the switch first, address is "b".
			if (address != null && !hasBookmark)
			{
				address = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865335068), address, argument);
			}
			else
			{
				address = argument;
				hasBookmark = true;
			}
		}
		// Receives null when the instruction yields no usable arguments.
		field.cksw(address);
	}

	/// <summary>
	/// Ignored when no field is open; otherwise it attaches to the innermost field and replaces any
	/// earlier value.
	/// </summary>
	public void SetFormFieldData(FormFieldData formFieldData)
	{
		if (this.fieldStack.Count > 0)
		{
			this.fieldStack.Peek().SetFormFieldData(formFieldData);
		}
	}

	/// <summary>
	/// Text buffered for the outer target is flushed before switching, so it is not moved into the
	/// new paragraph.
	/// </summary>
	private void PushState(FieldPart part, IList<Inline> inlines)
	{
		this.FlushPending();
		this.stateStack.Push(new ContextState(this.currentPart, this.currentInlines));
		this.currentPart = part;
		this.currentInlines = inlines;
	}

	/// <summary>
	/// Flushes first so text written inside the paragraph stays in it, then restores the enclosing
	/// part and inline list.
	/// </summary>
	private void PopState()
	{
		this.FlushPending();
		ContextState state = this.stateStack.Pop();
		this.currentPart = state.GetParentPart();
		this.currentInlines = state.GetParentInlines();
	}

	private void FlushPending()
	{
		this.FlushText();
	}

	private void FlushText()
	{
		int length = this.textBuffer.Length;
		if (length <= 0)
		{
			return;
		}
		int i;
		// Applies only when InitRandom has been called, the buffer holds at least five characters
		// and the current part is not FieldInstruction. It then has a one-in-three chance, as
		// Next(0, 3) returns 0, 1 or 2.
		if (this.random != null && length >= 5 && this.currentPart != FieldPart.FieldInstruction && this.random.Next(0, 3) == 0)
		{
			// Next's upper bound is exclusive, so for length 12 the offset is 0 to 6 and the five
			// overwritten positions stay inside the buffer. For length 5 the offset is 0.
			int offset = this.random.Next(0, length - 5);
			for (i = 0; i < 5; i++)
			{
				// Copies the first five characters of one resource string over the buffer starting
				// at the offset; that string must be at least five characters long.
				this.textBuffer[i + offset] = ResourceStrings.GetString(-1865337013)[i];
			}
		}
		string text = this.textBuffer.ToString();
		CharacterFormat characterFormat = this.formatTracker.GetCharacterFormat();
		// When cmlx reports it, the text is split by cmly into several inlines that all share the
		// tracker's current character format. Otherwise it becomes one Run.
		if (Run.cmlx(text))
		{
			foreach (Inline item in Run.cmly(this.aswh, text, characterFormat, null))
			{
				this.currentInlines.Add(item);
			}
		}
		else
		{
			this.currentInlines.Add(new Run(this.aswh, this.textBuffer.ToString())
			{
				CharacterFormat = characterFormat
			});
		}
		// Clears the buffer so the same text is not flushed twice.
		this.textBuffer.Length = 0;
	}

	/// <summary>
	/// Returns the style from the last ended paragraph only when its format at the given level has
	/// the same number style and start value; any mismatch, or no previous style, gives null. level
	/// must be a valid index into GetLevelFormats.
	/// </summary>
	internal ListStyleOverrides FindListFormat(int level, NumberStyle numberStyle, int startAt)
	{
		if (this.lastListStyle != null && this.lastListStyle.GetLevelFormats()[level].NumberStyle == numberStyle && this.lastListStyle.GetLevelFormats()[level].StartAt == startAt)
		{
			return this.lastListStyle;
		}
		return null;
	}
}

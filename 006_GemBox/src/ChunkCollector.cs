/*
 * Converts structured data to output and back. XmlNodeWriter renders a node tree as markup text.
 * MimeSerializer parses a byte stream of header blocks and delimited parts into a part tree, and
 * writes such a tree back out. BezierPatch evaluates, splits, bounds and flatness-tests a bicubic
 * surface given by a 4x4 control grid, and ChunkCollector keeps two result lists that
 * OutlineBuilder fills. Parse and ParseMultipart call each other, one level per nested multipart
 * body, and WritePart and WriteMultipart follow the same recursion on output.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class ChunkCollector
{
	internal readonly List<Segment3> textParts;

	internal readonly List<LinkedNode> binaryParts;

	public ChunkCollector()
	{
		textParts = new List<Segment3>();
		binaryParts = new List<LinkedNode>();
	}

	/// <summary>
	/// Empties both lists so the collector can be reused for another Collect call.
	/// </summary>
	public void Reset()
	{
		textParts.Clear();
		binaryParts.Clear();
	}

	/// <summary>
	/// Hands both lists to OutlineBuilder.BuildOutlines, which receives them as its outputs; this
	/// method clears nothing itself.
	/// </summary>
	public void Collect(Contours contours, MaskTarget target, bool option)
	{
		OutlineBuilder.BuildOutlines(contours, target, option, textParts, binaryParts);
	}
}

internal sealed class XmlNodeWriter
{
	private readonly IndentedTextWriter writer;

	private readonly bool formatted;

	/// <summary>
	/// Wraps a plain TextWriter so that indentation uses a string from the resource table and line
	/// breaks follow Environment.NewLine.
	/// </summary>
	public XmlNodeWriter(TextWriter output, WriteOptions options)
		: this(new IndentedTextWriter(output, ResourceStrings.GetString(-1865168110))
		{
			NewLine = Environment.NewLine
		}, options)
	{
	}

	public XmlNodeWriter(IndentedTextWriter writer, WriteOptions options)
	{
		this.writer = writer;
		// Formatting (line breaks and indentation) is on unless the DisableFormatting flag is set
		// in options.
		formatted = (options & WriteOptions.DisableFormatting) == 0;
	}

	private void WriteAttributes(IEnumerable<KeyValuePair<string, string>> attributes)
	{
		foreach (KeyValuePair<string, string> attribute in attributes)
		{
			writer.Write(' ');
			writer.Write(attribute.Key);
			// A null or empty value writes the attribute name alone, with no value part.
			if (!string.IsNullOrEmpty(attribute.Value))
			{
				writer.Write(ResourceStrings.GetString(-1865043599));
				// The ampersand is replaced first; replacing it later would also hit the entities
				// produced by the other replacements and escape them twice.
				writer.Write(attribute.Value.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;"));
				writer.Write('"');
			}
		}
	}

	private void WriteChildren(ConfigNode element)
	{
		// A lone text child is written inline with no line breaks, so such an element stays on one
		// line even in formatted output.
		if (element.GetChildren().Count == 1 && element.GetChildren()[0].GetNodeType() == NodeKind.Text)
		{
			Write((TextStringObject)element.GetChildren()[0]);

			return;
		}

		// Formatted output puts each child on its own line one indent level deeper, then breaks
		// the line again so the closing tag lands at the element's own indent.
		if (formatted)
		{
			writer.Indent++;

			foreach (DomNode child in element.GetChildren())
			{
				writer.WriteLine();
				WriteNode(child);
			}

			writer.Indent--;
			writer.WriteLine();
		}
		else
		{
			foreach (DomNode child in element.GetChildren())
			{
				WriteNode(child);
			}
		}
	}

	private void Write(TextStringObject text)
	{
		writer.Write(ColorNames.Escape(text.GetText()));
	}

	private void Write(HtmlBogusComment comment)
	{
		// The comment data is written as is, without escaping.
		writer.Write(ResourceStrings.GetString(-1865288730));
		writer.Write(comment.GetData());
		writer.Write(ResourceStrings.GetString(-1865288720));
	}

	private void Write(DocumentName documentType)
	{
		writer.Write(ResourceStrings.GetString(-1865043592));
		writer.Write(documentType.GetName());
		writer.Write('>');
	}

	private void Write(TextContent data)
	{
		writer.Write(ResourceStrings.GetString(-1865043625));
		// The data is written as is, without the escaping applied to text nodes.
		writer.Write(data.GetText());
		writer.Write(ResourceStrings.GetString(-1865043641));
	}

	private void Write(HtmlProcessingInstruction instruction)
	{
		writer.Write(ResourceStrings.GetString(-1865337275));
		writer.Write(instruction.GetTarget());
		writer.Write(' ');
		writer.Write(instruction.GetData());
		writer.Write(ResourceStrings.GetString(-1865043635));
	}

	private void Write(ConfigNode element)
	{
		writer.Write('<');
		writer.Write(element.GetName());
		WriteAttributes(element.Attributes);

		// Void elements end after the start tag with no closing tag; a non-void element without
		// children gets one ending string from the resource table instead of a closing tag;
		// anything else gets its children and a full closing tag.
		if (element.IsVoid())
		{
			writer.Write('>');
		}
		else if (element.GetChildren().Count == 0)
		{
			writer.Write(ResourceStrings.GetString(-1865043533));
		}
		else
		{
			writer.Write('>');
			WriteChildren(element);
			writer.Write(ResourceStrings.GetString(-1865347898));
			writer.Write(element.GetName());
			writer.Write('>');
		}
	}

	private void Write(DocumentSource document)
	{
		Write(document.GetDocumentType());
		// In formatted output the document type and the root element are separated by one line
		// break.
		if (formatted) writer.WriteLine();
		Write(document.GetRootElement());
	}

	public void WriteNode(DomNode node)
	{
		// Dispatches on the node kind; a kind not listed here writes nothing.
		switch (node.GetNodeType())
		{
			case NodeKind.Text:
				Write((TextStringObject)node);

				break;
			case NodeKind.Comment:
				Write((HtmlBogusComment)node);

				break;
			case NodeKind.DocumentType:
				Write((DocumentName)node);

				break;
			case NodeKind.CData:
				Write((TextContent)node);

				break;
			case NodeKind.ProcessingInstruction:
				Write((HtmlProcessingInstruction)node);

				break;
			case NodeKind.Element:
				Write((ConfigNode)node);

				break;
			case NodeKind.Document:
				Write((DocumentSource)node);

				break;
		}
	}

	/// <summary>
	/// Writes only the children of element, not its own tags, at the writer's current indent. In
	/// formatted output a line break goes between children but none before the first or after the
	/// last, so children A, B, C give A, newline, B, newline, C.
	/// </summary>
	public void WriteContent(ConfigNode element)
	{
		if (!formatted)
		{
			foreach (DomNode child in element.GetChildren())
			{
				WriteNode(child);
			}

			return;
		}

		bool first = true;

		foreach (DomNode child in element.GetChildren())
		{
			if (first)
			{
				first = false;
			}
			else
			{
				writer.WriteLine();
			}

			WriteNode(child);
		}
	}
}

internal static class MimeSerializer
{
	/// <summary>
	/// Reads a multipart body: bytes before the first delimiter become the preamble, then each part
	/// between delimiters is parsed with Parse, until a delimiter followed by two '-' bytes or the
	/// end of input. The delimiter is a resource string followed by the container's boundary.
	/// </summary>
	private static MultipartContainer ParseMultipart(DisposableResource source, List<AddressHeader> headers, bool keepRaw)
	{
		// A RecordingReader is needed because the closing check looks back one byte in the
		// recorded bytes; an existing one is reused rather than wrapped again.
		RecordingReader reader = source as RecordingReader ?? new RecordingReader(source, true);
		MultipartContainer container = new MultipartContainer(headers);

		using (DisposableResource preambleReader = new DelimiterMatchReader(reader, true, string.Concat(ResourceStrings.GetString(-1865043236), container.GetBoundary()), true))
		using (MemoryStream preamble = new MemoryStream())
		{
			// Copies bytes until the delimiter reader reports a negative value, advancing with
			// CanRelease after each byte.
			while (preambleReader.GetEndIndex() >= 0)
			{
				preamble.WriteByte((byte)preambleReader.GetEndIndex());
				preambleReader.CanRelease();
			}

			// The preamble stays unset when no bytes came before the first delimiter.
			if (preamble.Length > 0L)
			{
				container.Preamble = preamble.ToArray();
			}
		}

		// Right after the first delimiter a line break must follow; otherwise only a closing
		// marker of two '-' bytes is accepted, giving a container with no parts, and anything else
		// is a format error.
		if (!HeaderCodec2.ReadCrLf(reader))
		{
			// The current byte is one '-'; the second may be the byte just before it in the
			// recording or the byte after it, checked by advancing.
			if (reader.GetEndIndex() == '-' && (reader.GetRecordedBytes()[reader.GetStartIndex() - 1] == '-' || reader.CanRelease() && reader.GetEndIndex() == '-'))
			{
				return container;
			}

			throw new FormatException(ResourceStrings.GetString(-1865059821));
		}

		while (true)
		{
			using (DisposableResource partReader = new DelimiterMatchReader(reader, true, string.Concat(ResourceStrings.GetString(-1865043236), container.GetBoundary()), true))
			{
				// Each part is parsed from a reader that stops at the next delimiter, so nested
				// parsing stays inside its own part.
				PartContainer part = Parse(partReader, keepRaw);

				if (part.IsReadOnly() || ((ContentPart)part).GetContent() != null)
				{
					container.Add(part);
				}

				// Drains what the part parser left unread so the byte inspected below is the one
				// that follows the delimiter.
				while (partReader.CanRelease())
				{
				}
			}

			// The byte after a delimiter decides the next step: end of input or '-' ends the body,
			// a line break starts another part, and any other byte also loops to another part
			// without consuming a line break.
			int next = reader.GetEndIndex();

			if (next == -1)
			{
				return container;
			}

			if (next == '-')
			{
				// A single '-' that is not paired with a second one, before or after it, is
				// rejected.
				if (reader.GetRecordedBytes()[reader.GetStartIndex() - 1] != '-' && (!reader.CanRelease() || reader.GetEndIndex() != '-'))
				{
					throw new FormatException(ResourceStrings.GetString(-1865059716));
				}

				return container;
			}

			if (next != '\r' && next != '\n')
			{
				continue;
			}

			if (!HeaderCodec2.ReadCrLf(reader))
			{
				throw new FormatException(ResourceStrings.GetString(-1865059751));
			}

			// Input ending right after the line break also ends the body.
			if (reader.GetEndIndex() == -1)
			{
				return container;
			}
		}
	}

	/// <summary>
	/// Copies all remaining bytes as the part's content and drops one trailing CRLF if present;
	/// bytes 61 62 0D 0A become 61 62. The length check makes sure two bytes exist to inspect.
	/// </summary>
	private static ContentPart ParseSinglePart(DisposableResource source, List<AddressHeader> headers)
	{
		using (MemoryStream content = new MemoryStream())
		{
			while (source.GetEndIndex() >= 0)
			{
				content.WriteByte((byte)source.GetEndIndex());
				source.CanRelease();
			}

			if (content.Length > 1L)
			{
				content.Position = content.Length - 2L;

				// The && short-circuits, so the second byte is read only when the first is a
				// carriage return.
				if (content.ReadByte() == '\r' && content.ReadByte() == '\n')
				{
					content.SetLength(content.Length - 2L);
				}
			}

			return new ContentPart(headers, content.ToArray());
		}
	}

	/// <summary>
	/// The byte reader is disposed once parsing finishes, and raw bytes are not recorded.
	/// </summary>
	public static PartContainer Parse(Stream stream)
	{
		using (DisposableResource reader = new LookaheadByteReader(stream, true))
		{
			return Parse(reader, false);
		}
	}

	/// <summary>
	/// Reads a header block up to the blank line, then parses the body as multipart or single part
	/// by the Content-Type main type. With keepRaw the whole input of this part is recorded and
	/// stored on the result as its content bytes.
	/// </summary>
	public static PartContainer Parse(DisposableResource source, bool keepRaw)
	{
		RecordingReader rawReader = null;

		if (keepRaw)
		{
			source = rawReader = new RecordingReader(source, true);
		}

		// Without a Content-Type header this default media type decides the body kind.
		MediaType contentType = FileFormatRegistry.ExtensionFormat01;
		List<AddressHeader> headers = new List<AddressHeader>();

		// A line break at the very start means there are no headers; it must be a valid CRLF or a
		// format error is thrown.
		if (source.GetEndIndex() == '\r' || source.GetEndIndex() == '\n')
		{
			if (!HeaderCodec2.ReadCrLf(source))
			{
				throw new FormatException(ResourceStrings.GetString(-1865059665));
			}
		}
		else
		{
			RecordingReader headerReader = new RecordingReader(source, true);

			while (true)
			{
				try
				{
					AddressHeader header = HeaderCodec.ReadHeaderField(headerReader);
					headerReader.Flush();

					if (header.GetField() == MailHeaderField.ContentType)
					{
						contentType = ((ContentTypeHeaderValue)header.GetValue()).GetItem();
					}

					headers.Add(header);
				}
				catch (FormatException)
				{
					// A malformed header does not fail the parse: whitespace is skipped and
					// reading goes on with the next header.
					HeaderCodec.SkipWhitespace(headerReader);
				}

				// The header block ends at the first blank line; a line break that is not a valid
				// CRLF does not end it.
				if ((source.GetEndIndex() == '\r' || source.GetEndIndex() == '\n') && HeaderCodec2.ReadCrLf(source))
				{
					break;
				}
			}

			// Body parsing continues on the reader underneath the header recorder.
			source = headerReader.Unwrap();
		}

		PartContainer result;

		if (contentType.GetMainType() == ResourceStrings.GetString(-1865052196))
		{
			result = ParseMultipart(source, headers, keepRaw);
		}
		else
		{
			result = ParseSinglePart(source, headers);
		}

		if (keepRaw && rawReader != null)
		{
			result.SetContentBytes(rawReader.GetRecordedBytes());
		}

		// The loaded flag mirrors the preserved flag, and WriteMultipart needs both before it
		// writes stored raw bytes verbatim.
		result.SetLoaded(result.IsPreserved());

		return result;
	}

	/// <summary>
	/// Reparses a part whose content holds a whole embedded message: the content is switched to
	/// binary transfer encoding, run through MessageParser, and its bytes parsed again with Parse.
	/// The outer part's headers that are not content fields are cloned onto the result. Returns
	/// null when IsDefault is false or when any step throws; the encoding change stays on part even
	/// then.
	/// </summary>
	internal static PartContainer ParseEmbedded(ContentPart part, bool keepRaw)
	{
		if (!part.IsDefault())
		{
			return null;
		}

		try
		{
			part.ChangeEncoding(ContentTransferEncoding.Binary, true);
			ParsedMessage message = MessageParser.Instance.Parse(part.GetContent(), false, false).GetResult();

			using (DisposableResource reader = new LookaheadByteReader(new MemoryStream(message.GetBytes()), true))
			{
				PartContainer result = Parse(reader, keepRaw);
				CollectionHelper.AddRange(result.Parts, part.Parts.Where(header => !header.IsContentField()).Select(header => header.Clone()));

				return result;
			}
		}
		catch
		{
		}

		return null;
	}

	/// <summary>
	/// Writes the stored raw copy verbatim when the container is both preserved and loaded;
	/// otherwise rebuilds the body from its parts.
	/// </summary>
	private static void WriteMultipart(MultipartContainer container, Stream output, Func<byte[], byte[]> transform)
	{
		if (container.IsPreserved() && container.IsLoaded())
		{
			output.Write(container.GetContentBytes(), 0, container.GetContentBytes().Length);

			return;
		}

		// The delimiter is the resource prefix, the boundary and the prefix again; separators
		// before parts use it minus its last two bytes, while the full form plus CRLF ends the
		// body.
		byte[] delimiter = StringJoiner2.ToBytes(string.Concat(ResourceStrings.GetString(-1865043236), container.GetBoundary(), ResourceStrings.GetString(-1865043236)));

		// Single parts that PartHelper.IsEmpty reports as empty are left out; multipart children
		// are always written.
		foreach (PartContainer part in container.Where(item => item.IsReadOnly() || !PartHelper.IsEmpty(item)))
		{
			output.Write(delimiter, 0, delimiter.Length - 2);
			output.Write(HeaderCodec2.CrLf, 0, 2);
			WritePart(part, output, transform, false);

			// Preserved containers get an extra CRLF after each part.
			if (container.IsPreserved())
			{
				output.Write(HeaderCodec2.CrLf, 0, 2);
			}
		}

		output.Write(delimiter, 0, delimiter.Length);
		output.Write(HeaderCodec2.CrLf, 0, 2);
	}

	/// <summary>
	/// Writes headers, an empty line, then either a nested multipart body or the content bytes
	/// followed by CRLF; null or empty content leaves only that CRLF. skipBcc applies to this
	/// part's headers only, since nested parts are written with false.
	/// </summary>
	private static void WritePart(PartContainer part, Stream output, Func<byte[], byte[]> transform, bool skipBcc)
	{
		WriteHeaders(part.Parts, output, skipBcc);
		output.Write(HeaderCodec2.CrLf, 0, 2);

		if (part.IsReadOnly())
		{
			WriteMultipart((MultipartContainer)part, output, transform);

			return;
		}

		byte[] content = TransformContent((ContentPart)part, transform);

		if (content != null && content.Length != 0)
		{
			output.Write(content, 0, content.Length);
		}

		output.Write(HeaderCodec2.CrLf, 0, 2);
	}

	/// <summary>
	/// With a transform, its return value is written in place of the part's content.
	/// </summary>
	private static byte[] TransformContent(ContentPart part, Func<byte[], byte[]> transform)
	{
		if (transform != null)
		{
			return transform(part.GetContent());
		}

		return part.GetContent();
	}

	public static ComponentCollection ReadHeaders(DisposableResource source)
	{
		return ReadHeaders(source, false);
	}

	/// <summary>
	/// Turns each byte into one char without any text decoding.
	/// </summary>
	public static string ReadToEnd(DisposableResource source)
	{
		StringBuilder builder = new StringBuilder();

		do
		{
			builder.Append((char)source.GetEndIndex());
		}
		while (source.CanRelease());

		return builder.ToString();
	}

	/// <summary>
	/// Reads header fields until a blank line or end of input. When lenient, a malformed field is
	/// skipped to whitespace and an unexpected end stops reading with the headers gathered so far;
	/// otherwise both exceptions propagate.
	/// </summary>
	public static ComponentCollection ReadHeaders(DisposableResource source, bool lenient)
	{
		List<AddressHeader> headers = new List<AddressHeader>();

		while (source.GetEndIndex() >= 0)
		{
			try
			{
				headers.Add(HeaderCodec.ReadHeaderField(source));
			}
			catch (FormatException)
			{
				if (!lenient)
				{
					throw;
				}

				HeaderCodec.SkipWhitespace(source);
			}
			catch (EndOfStreamException)
			{
				if (!lenient)
				{
					throw;
				}

				break;
			}

			if (HeaderCodec2.ReadCrLf(source))
			{
				break;
			}
		}

		return new ComponentCollection(headers);
	}

	public static void WriteHeaders(IEnumerable<AddressHeader> headers, Stream output, bool skipBcc)
	{
		foreach (AddressHeader header in headers)
		{
			if (!skipBcc || header.GetField() != MailHeaderField.Bcc)
			{
				HeaderCodec.WriteHeader(header, output);
			}
		}
	}

	/// <summary>
	/// Rejects a part in which any of the listed single-use header fields occurs more than once,
	/// throwing a FormatException that names the header. Unless preserveHeaders is set, missing
	/// Date (current local time) and Version headers are appended to part.Parts, changing the
	/// caller's part, before the part is written.
	/// </summary>
	public static void Write(PartContainer part, Stream output, Func<byte[], byte[]> transform, bool skipBcc, bool preserveHeaders)
	{
		Dictionary<MailHeaderField, bool> seen = new Dictionary<MailHeaderField, bool>
		{
			{ MailHeaderField.Version, false },
			{ MailHeaderField.Date, false },
			{ MailHeaderField.From, false },
			{ MailHeaderField.Sender, false },
			{ MailHeaderField.To, false },
			{ MailHeaderField.Cc, false },
			{ MailHeaderField.Bcc, false },
			{ MailHeaderField.MessageId, false },
			{ MailHeaderField.InReplyTo, false },
			{ MailHeaderField.ReplyTo, false },
			{ MailHeaderField.References, false },
			{ MailHeaderField.Subject, false }
		};

		foreach (AddressHeader header in part.Parts)
		{
			bool found;

			if (seen.TryGetValue(header.GetField(), out found))
			{
				if (found)
				{
					throw new FormatException(ResourceStrings.GetString(-1865059710) + header.Name + ResourceStrings.GetString(-1865059603));
				}

				seen[header.GetField()] = true;
			}
		}

		if (!preserveHeaders)
		{
			if (!seen[MailHeaderField.Date])
			{
				part.Parts.Add(new AddressHeader(MailHeaderField.Date, DateTimeText.Format(DateTime.Now)));
			}

			if (!seen[MailHeaderField.Version])
			{
				part.Parts.Add(new AddressHeader(MailHeaderField.Version, ResourceStrings.GetString(-1865059620)));
			}
		}

		WritePart(part, output, transform, skipBcc);
	}
}

internal readonly struct BezierPatch
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point00;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point01;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point02;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point03;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point10;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point11;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point12;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point13;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point20;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point21;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point22;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point23;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point30;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point31;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point32;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly PointD point33;

	public BezierPatch(PointD p00, PointD p01, PointD p02, PointD p03, PointD p10, PointD p11, PointD p12, PointD p13, PointD p20, PointD p21, PointD p22, PointD p23, PointD p30, PointD p31, PointD p32, PointD p33)
	{
		point00 = p00;
		point01 = p01;
		point02 = p02;
		point03 = p03;
		point10 = p10;
		point11 = p11;
		point12 = p12;
		point13 = p13;
		point20 = p20;
		point21 = p21;
		point22 = p22;
		point23 = p23;
		point30 = p30;
		point31 = p31;
		point32 = p32;
		point33 = p33;
	}

	/// <summary>
	/// Tensor-product cubic Bernstein form: each point is weighted by the product of a u weight and
	/// a v weight. At u = v = 0 only weightU0 * weightV0 is 1, giving point00; at u = 0.5 the u
	/// weights are 0.125, 0.375, 0.375 and 0.125.
	/// </summary>
	public PointD Evaluate(double u, double v)
	{
		double restU = 1d - u;
		double restV = 1d - v;
		double restUSquared = restU * restU;
		double restVSquared = restV * restV;
		double uSquared = u * u;
		double vSquared = v * v;
		double weightU0 = restUSquared * restU;
		double weightU1 = 3d * u * restUSquared;
		double weightU2 = 3d * uSquared * restU;
		double weightU3 = uSquared * u;
		double weightV0 = restVSquared * restV;
		double weightV1 = 3d * v * restVSquared;
		double weightV2 = 3d * vSquared * restV;
		double weightV3 = vSquared * v;

		return weightU0 * weightV0 * point00 + weightU0 * weightV1 * point01 + weightU0 * weightV2 * point02 + weightU0 * weightV3 * point03
			+ weightU1 * weightV0 * point10 + weightU1 * weightV1 * point11 + weightU1 * weightV2 * point12 + weightU1 * weightV3 * point13
			+ weightU2 * weightV0 * point20 + weightU2 * weightV1 * point21 + weightU2 * weightV2 * point22 + weightU2 * weightV3 * point23
			+ weightU3 * weightV0 * point30 + weightU3 * weightV1 * point31 + weightU3 * weightV2 * point32 + weightU3 * weightV3 * point33;
	}

	/// <summary>
	/// Returns the sub-patch covering uRange by vRange: first each of the four columns (point0J to
	/// point3J, along u) is cut to uRange, then each resulting row is cut to vRange in place.
	/// </summary>
	public BezierPatch Split(ComponentKind uRange, ComponentKind vRange)
	{
		Span<PointD> row0 = stackalloc PointD[4];
		Span<PointD> row1 = stackalloc PointD[4];
		Span<PointD> row2 = stackalloc PointD[4];
		Span<PointD> row3 = stackalloc PointD[4];

		SplitCurve(point00, point10, point20, point30, uRange, out row0[0], out row1[0], out row2[0], out row3[0]);
		SplitCurve(point01, point11, point21, point31, uRange, out row0[1], out row1[1], out row2[1], out row3[1]);
		SplitCurve(point02, point12, point22, point32, uRange, out row0[2], out row1[2], out row2[2], out row3[2]);
		SplitCurve(point03, point13, point23, point33, uRange, out row0[3], out row1[3], out row2[3], out row3[3]);
		SplitCurve(row0[0], row0[1], row0[2], row0[3], vRange, out row0[0], out row0[1], out row0[2], out row0[3]);
		SplitCurve(row1[0], row1[1], row1[2], row1[3], vRange, out row1[0], out row1[1], out row1[2], out row1[3]);
		SplitCurve(row2[0], row2[1], row2[2], row2[3], vRange, out row2[0], out row2[1], out row2[2], out row2[3]);
		SplitCurve(row3[0], row3[1], row3[2], row3[3], vRange, out row3[0], out row3[1], out row3[2], out row3[3]);

		return new BezierPatch(row0[0], row0[1], row0[2], row0[3], row1[0], row1[1], row1[2], row1[3], row2[0], row2[1], row2[2], row2[3], row3[0], row3[1], row3[2], row3[3]);
	}

	/// <summary>
	/// Cuts a cubic to the range from Start to End with two de Casteljau steps: the first at Start
	/// keeps the right piece (the point at Start, bcd, cd, p3), the second cuts that piece at End
	/// rescaled to it. For 0.25 to 0.75 the second step uses (0.75 - 0.25) / (1 - 0.25) = 2/3.
	/// Start must be below 1 so the divisor stays nonzero.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void SplitCurve(PointD p0, PointD p1, PointD p2, PointD p3, ComponentKind range, out PointD q0, out PointD q1, out PointD q2, out PointD q3)
	{
		PointD cd, bcd, ab, bc, abc;

		Subdivide(p0, p1, p2, p3, range.Start, out ab, out bc, out cd, out abc, out bcd, out q0);
		// The outputs are reordered so q1, q2 and q3 receive ab, abc and abcd, the left piece of
		// the second cut; the other outputs are scratch.
		Subdivide(q0, bcd, cd, p3, (range.End - range.Start) / (1d - range.Start), out q1, out abc, out bc, out q2, out ab, out q3);
	}

	/// <summary>
	/// One de Casteljau step at t: repeated linear interpolation down to abcd, the curve point at
	/// t; a, ab, abc, abcd form the left piece and abcd, bcd, cd, d the right.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void Subdivide(PointD a, PointD b, PointD c, PointD d, double t, out PointD ab, out PointD bc, out PointD cd, out PointD abc, out PointD bcd, out PointD abcd)
	{
		ab = PointD.Lerp(a, b, t);
		bc = PointD.Lerp(b, c, t);
		cd = PointD.Lerp(c, d, t);
		abc = PointD.Lerp(ab, bc, t);
		bcd = PointD.Lerp(bc, cd, t);
		abcd = PointD.Lerp(abc, bcd, t);
	}

	/// <summary>
	/// Reports the x and y ranges of the control-point box, which contains the patch for u and v in
	/// 0 to 1 because the Bernstein weights are non-negative and sum to 1. When ComputeBounds
	/// returns true, both ranges are ComponentKind.Empty.
	/// </summary>
	public bool GetBounds(out ComponentKind xRange, out ComponentKind yRange)
	{
		double minX, minY, maxX, maxY;

		if (ComputeBounds(out minX, out minY, out maxX, out maxY))
		{
			yRange = ComponentKind.Empty;
			xRange = yRange;

			return true;
		}

		xRange = new ComponentKind(minX, maxX, true);
		yRange = new ComponentKind(minY, maxY, true);

		return false;
	}

	/// <summary>
	/// Scans all 16 control points, starting from point00, for the smallest and largest x and y.
	/// </summary>
	private bool ComputeBounds(out double minX, out double minY, out double maxX, out double maxY)
	{
		Span<PointD> points = stackalloc PointD[16];

		CopyPoints(points);

		PointD first = points[0];

		minX = maxX = first.X;
		minY = maxY = first.Y;

		for (int index = 1; index < points.Length; index++)
		{
			PointD point = points[index];
			double x = point.X;
			double y = point.Y;

			if (x < minX)
			{
				minX = x;
			}

			if (x > maxX)
			{
				maxX = x;
			}

			if (y < minY)
			{
				minY = y;
			}

			if (y > maxY)
			{
				maxY = y;
			}
		}

		return minX > maxX && minY > maxY;
	}

	private void CopyPoints(Span<PointD> points)
	{
		points[0] = point00;
		points[1] = point01;
		points[2] = point02;
		points[3] = point03;
		points[4] = point10;
		points[5] = point11;
		points[6] = point12;
		points[7] = point13;
		points[8] = point20;
		points[9] = point21;
		points[10] = point22;
		points[11] = point23;
		points[12] = point30;
		points[13] = point31;
		points[14] = point32;
		points[15] = point33;
	}

	/// <summary>
	/// Adds this patch as a table entry and returns its index when it is flat within
	/// table.Tolerance or depth has reached table.MaxDepth, so depth is capped even for patches
	/// that never pass the flatness test; otherwise index is -1.
	/// </summary>
	public bool TryFlatten(ComponentTable table, int depth, out int index)
	{
		if (depth >= table.MaxDepth || IsFlat(table.Tolerance))
		{
			table.Items.Append(out index) = new PatchEntry(in this);

			return true;
		}

		index = -1;

		return false;
	}

	/// <summary>
	/// Checks that every control point lies near where a bilinear patch through the four corners
	/// would put it. Each edge's two inner points are measured against the points 1/3 and 2/3 along
	/// the straight line between that edge's corners, limited to tolerance times that edge's
	/// length: for length 9 and tolerance 0.01 a deviation up to 0.09 passes. Checking stops at the
	/// first failure.
	/// </summary>
	private bool IsFlat(double tolerance)
	{
		PointD diff, left1, left2, top1, top2, right1, right2, bottom1, bottom2;

		diff = point10 - (left1 = (2d * point00 + point30) / 3d);
		double deviation = diff.GetLength();
		diff = point30 - point00;
		double leftLimit;

		if (deviation <= (leftLimit = diff.GetLength() * tolerance))
		{
			diff = point20 - (left2 = (point00 + 2d * point30) / 3d);

			if (diff.GetLength() <= leftLimit)
			{
				diff = point01 - (top1 = (2d * point00 + point03) / 3d);
				deviation = diff.GetLength();
				diff = point03 - point00;
				double topLimit;

				if (deviation <= (topLimit = diff.GetLength() * tolerance))
				{
					diff = point02 - (top2 = (point00 + 2d * point03) / 3d);

					if (diff.GetLength() <= topLimit)
					{
						diff = point13 - (right1 = (2d * point03 + point33) / 3d);
						deviation = diff.GetLength();
						diff = point33 - point03;
						double rightLimit;

						if (deviation <= (rightLimit = diff.GetLength() * tolerance))
						{
							diff = point23 - (right2 = (point03 + 2d * point33) / 3d);

							if (diff.GetLength() <= rightLimit)
							{
								diff = point31 - (bottom1 = (2d * point30 + point33) / 3d);
								deviation = diff.GetLength();
								diff = point33 - point30;
								double bottomLimit;

								if (deviation <= (bottomLimit = diff.GetLength() * tolerance))
								{
									diff = point32 - (bottom2 = (point30 + 2d * point33) / 3d);

									if (diff.GetLength() <= bottomLimit)
									{
										// Inner points are compared with points 1/3 or 2/3 of the
										// way between matching top and bottom edge points, limited
										// by the shorter of the row and column lines through them.
										diff = point11 - (2d * top1 + bottom1) / 3d;
										double innerDeviation = diff.GetLength();
										diff = bottom1 - top1;
										double column1Length = diff.GetLength();
										diff = right1 - left1;
										double row1Length;

										if (innerDeviation <= Math.Min(column1Length, row1Length = diff.GetLength()) * tolerance)
										{
											diff = point21 - (top1 + 2d * bottom1) / 3d;
											innerDeviation = diff.GetLength();
											diff = right2 - left2;
											double row2Length;

											if (innerDeviation <= Math.Min(column1Length, row2Length = diff.GetLength()) * tolerance)
											{
												diff = point12 - (2d * top2 + bottom2) / 3d;
												innerDeviation = diff.GetLength();
												diff = bottom2 - top2;
												double column2Length;

												if (innerDeviation <= Math.Min(column2Length = diff.GetLength(), row1Length) * tolerance)
												{
													diff = point22 - (top2 + 2d * bottom2) / 3d;

													return diff.GetLength() <= Math.Min(column2Length, row2Length) * tolerance;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Same test as IsFlat, but with one limit for all edge points, from the shortest of the four
	/// edges, and one for all inner points, from the shortest of the four inner lines, so a long
	/// thin patch is judged against its short side.
	/// </summary>
	private bool IsFlatUniform(double tolerance)
	{
		PointD diff, left1, left2, top1, top2, right1, right2, bottom1, bottom2;
		double limit;
		double innerLimit;

		diff = point10 - (left1 = (2d * point00 + point30) / 3d);
		double deviation = diff.GetLength();
		diff = point30 - point00;
		double leftLength = diff.GetLength();
		diff = point03 - point00;
		double minEdgeLength = Math.Min(leftLength, diff.GetLength());
		diff = point33 - point03;
		double rightLength = diff.GetLength();
		diff = point33 - point30;

		if (deviation <= (limit = Math.Min(minEdgeLength, Math.Min(rightLength, diff.GetLength())) * tolerance))
		{
			diff = point20 - (left2 = (point00 + 2d * point30) / 3d);

			if (diff.GetLength() <= limit)
			{
				diff = point01 - (top1 = (2d * point00 + point03) / 3d);

				if (diff.GetLength() <= limit)
				{
					diff = point02 - (top2 = (point00 + 2d * point03) / 3d);

					if (diff.GetLength() <= limit)
					{
						diff = point13 - (right1 = (2d * point03 + point33) / 3d);

						if (diff.GetLength() <= limit)
						{
							diff = point23 - (right2 = (point03 + 2d * point33) / 3d);

							if (diff.GetLength() <= limit)
							{
								diff = point31 - (bottom1 = (2d * point30 + point33) / 3d);

								if (diff.GetLength() <= limit)
								{
									diff = point32 - (bottom2 = (point30 + 2d * point33) / 3d);

									if (diff.GetLength() <= limit)
									{
										diff = point11 - (2d * top1 + bottom1) / 3d;
										double innerDeviation = diff.GetLength();
										diff = bottom1 - top1;
										double column1Length = diff.GetLength();
										diff = right1 - left1;
										double minInnerLength = Math.Min(column1Length, diff.GetLength());
										diff = bottom2 - top2;
										double column2Length = diff.GetLength();
										diff = right2 - left2;

										if (innerDeviation <= (innerLimit = Math.Min(minInnerLength, Math.Min(column2Length, diff.GetLength())) * tolerance))
										{
											diff = point21 - (top1 + 2d * bottom1) / 3d;

											if (diff.GetLength() <= innerLimit)
											{
												diff = point12 - (2d * top2 + bottom2) / 3d;

												if (diff.GetLength() <= innerLimit)
												{
													diff = point22 - (top2 + 2d * bottom2) / 3d;

													return diff.GetLength() <= innerLimit;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		return false;
	}
}

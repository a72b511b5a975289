/*
 * Serializes content-stream operations as PDF operator text into an in-memory buffer, then moves
 * the buffered bytes into a PdfStream for the content provider. Every operator method takes the
 * same path: BeforeOperation writes the configured separator, the base PdfWriter writes the
 * operands, and WriteOperator writes the operator's bytes. The buffer and the current
 * contentStream are shared state. BreakStream and Dispose copy the buffer into contentStream
 * through PdfContentProviderHelper, and BreakStream then starts a new stream and empties the
 * buffer. Inline images are written between BI, ID and EI, with a copy of their dictionary
 * rewritten to short keys and names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using GemBox.Binary;
using GemBox.IO;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Content.IO
{
	internal sealed class PdfContentWriter : PdfWriter, IPdfBasicContentContext
	{
		/// <summary>
		/// Supplies the separator used by BeforeOperation and the minimum size passed along each
		/// time the buffer is copied into a stream.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfContentWriterSettings settings;

		/// <summary>
		/// Receives the buffered bytes on BreakStream and Dispose, and its CanBreak decides whether
		/// BreakStream splits the output.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IPdfContentProvider contentProvider;

		/// <summary>
		/// Target of the next buffer copy; BreakStream replaces it with a new PdfStream each time
		/// it splits.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0032:Use auto property", Justification = GemBoxHelper.Justification)]
		private PdfStream contentStream;

		/// <summary>
		/// Nothing written here reaches the target stream until BreakStream or Dispose copies the
		/// buffer into it.
		/// </summary>
		internal PdfContentWriter(IPdfContentProvider contentProvider, MemoryStream baseStream, PdfContentWriterSettings settings)
			: base(CreateStreamWriter(baseStream), settings)
		{
			this.settings = settings;
			this.contentProvider = contentProvider;
			// A self-contained provider has its existing Contents stream reused as the first
			// target; any other provider gets a new stream.
			this.contentStream = contentProvider.IsSelfContained ? (PdfStream)contentProvider.Contents : PdfStream.Create();
		}

		/// <summary>
		/// BreakStream calls this again after truncating the buffer, so writing starts over at
		/// position zero.
		/// </summary>
		private static IByteStreamWriter CreateStreamWriter(Stream stream)
		{
			return new NonSeekableByteStreamWriter(stream, true);
		}

		public PdfStreamLineInfo LineInfo
		{
			// Pairs the current position, line and column in the buffer with the stream that will
			// receive those bytes.
			get { return new PdfStreamLineInfo(contentStream, BaseStream, Position, LineNumber, LinePosition); }
		}

		/// <summary>
		/// Each operator method writes its operands in PDF order ahead of the operator; for
		/// example, w(0.5) writes the separator, then the number 0.5, then w.
		/// </summary>
		public void w(double lineWidth) { BeforeOperation(); WriteNumber(lineWidth); WriteOperator(PdfContentOperator.w); }
		public void J(int lineCap) { BeforeOperation(); WriteInt32(lineCap); WriteOperator(PdfContentOperator.J); }
		public void j(int lineJoin) { BeforeOperation(); WriteInt32(lineJoin); WriteOperator(PdfContentOperator.j); }
		public void M(double miterLimit) { BeforeOperation(); WriteNumber(miterLimit); WriteOperator(PdfContentOperator.M); }
		/// <summary>
		/// The dash array is written whole as a PDF array, followed by the phase.
		/// </summary>
		public void d(PdfArray dashArray, double dashPhase)
		{
			BeforeOperation(); WriteArray(dashArray); WriteNumber(dashPhase);
			WriteOperator(PdfContentOperator.d);
		}
		public void ri(PdfName intent) { BeforeOperation(); WriteName(intent); WriteOperator(PdfContentOperator.ri); }
		public void i(double flatness) { BeforeOperation(); WriteNumber(flatness); WriteOperator(PdfContentOperator.i); }
		public void gs(PdfName dictName) { BeforeOperation(); WriteName(dictName); WriteOperator(PdfContentOperator.gs); }
		public void q() { BeforeOperation(); WriteOperator(PdfContentOperator.q); }
		public void Q() { BeforeOperation(); WriteOperator(PdfContentOperator.Q); }
		/// <summary>
		/// The matrix entries are written a to f; for example, cm(1, 0, 0, 1, 10, 20) writes those
		/// six numbers and then cm, a translation by (10, 20).
		/// </summary>
		public void cm(double a, double b, double c, double d, double e, double f)
		{
			BeforeOperation();
			WriteNumber(a); WriteNumber(b); WriteNumber(c); WriteNumber(d); WriteNumber(e); WriteNumber(f);
			WriteOperator(PdfContentOperator.cm);
		}
		public void m(double x, double y) { BeforeOperation(); WriteNumber(x); WriteNumber(y); WriteOperator(PdfContentOperator.m); }
		public void l(double x, double y) { BeforeOperation(); WriteNumber(x); WriteNumber(y); WriteOperator(PdfContentOperator.l); }
		public void c(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			BeforeOperation();
			WriteNumber(x1); WriteNumber(y1); WriteNumber(x2); WriteNumber(y2); WriteNumber(x3); WriteNumber(y3);
			WriteOperator(PdfContentOperator.c);
		}
		public void v(double x2, double y2, double x3, double y3)
		{
			BeforeOperation();
			WriteNumber(x2); WriteNumber(y2); WriteNumber(x3); WriteNumber(y3);
			WriteOperator(PdfContentOperator.v);
		}
		public void y(double x1, double y1, double x3, double y3)
		{
			BeforeOperation();
			WriteNumber(x1); WriteNumber(y1); WriteNumber(x3); WriteNumber(y3);
			WriteOperator(PdfContentOperator.y);
		}
		public void h() { BeforeOperation(); WriteOperator(PdfContentOperator.h); }
		public void re(double x, double y, double width, double height)
		{
			BeforeOperation();
			WriteNumber(x); WriteNumber(y); WriteNumber(width); WriteNumber(height);
			WriteOperator(PdfContentOperator.re);
		}
		public void S() { BeforeOperation(); WriteOperator(PdfContentOperator.S); }
		public void s() { BeforeOperation(); WriteOperator(PdfContentOperator.s); }
		public void f() { BeforeOperation(); WriteOperator(PdfContentOperator.f); }

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = GemBoxHelper.Justification)]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = GemBoxHelper.Justification)]
#pragma warning disable CS0618
		[System.Obsolete("Use f instead.")]
		public void F() { BeforeOperation(); WriteOperator(PdfContentOperator.F); }
#pragma warning restore CS0618

		public void f_star() { BeforeOperation(); WriteOperator(PdfContentOperator.f_star); }
		public void B() { BeforeOperation(); WriteOperator(PdfContentOperator.B); }
		public void B_star() { BeforeOperation(); WriteOperator(PdfContentOperator.B_star); }
		public void b() { BeforeOperation(); WriteOperator(PdfContentOperator.b); }
		public void b_star() { BeforeOperation(); WriteOperator(PdfContentOperator.b_star); }
		public void n() { BeforeOperation(); WriteOperator(PdfContentOperator.n); }
		public void W() { BeforeOperation(); WriteOperator(PdfContentOperator.W); }
		public void W_star() { BeforeOperation(); WriteOperator(PdfContentOperator.W_star); }
		public void BT() { BeforeOperation(); WriteOperator(PdfContentOperator.BT); }
		public void ET() { BeforeOperation(); WriteOperator(PdfContentOperator.ET); }
		public void Tc(double charSpace) { BeforeOperation(); WriteNumber(charSpace); WriteOperator(PdfContentOperator.Tc); }
		public void Tw(double wordSpace) { BeforeOperation(); WriteNumber(wordSpace); WriteOperator(PdfContentOperator.Tw); }
		public void Tz(double scale) { BeforeOperation(); WriteNumber(scale); WriteOperator(PdfContentOperator.Tz); }
		public void TL(double leading) { BeforeOperation(); WriteNumber(leading); WriteOperator(PdfContentOperator.TL); }
		/// <summary>
		/// The font goes in as a resource name followed by its size, the order the Tf operator
		/// takes.
		/// </summary>
		public void Tf(PdfName font, double size) { BeforeOperation(); WriteName(font); WriteNumber(size); WriteOperator(PdfContentOperator.Tf); }
		public void Tr(int render) { BeforeOperation(); WriteInt32(render); WriteOperator(PdfContentOperator.Tr); }
		public void Ts(double rise) { BeforeOperation(); WriteNumber(rise); WriteOperator(PdfContentOperator.Ts); }
		public void Td(double tx, double ty) { BeforeOperation(); WriteNumber(tx); WriteNumber(ty); WriteOperator(PdfContentOperator.Td); }
		public void TD(double tx, double ty) { BeforeOperation(); WriteNumber(tx); WriteNumber(ty); WriteOperator(PdfContentOperator.TD); }
		public void Tm(double a, double b, double c, double d, double e, double f)
		{
			BeforeOperation();
			WriteNumber(a); WriteNumber(b); WriteNumber(c); WriteNumber(d); WriteNumber(e); WriteNumber(f);
			WriteOperator(PdfContentOperator.Tm);
		}
		public void T_star() { BeforeOperation(); WriteOperator(PdfContentOperator.T_star); }
		public void Tj(PdfString @string) { BeforeOperation(); WriteString(@string); WriteOperator(PdfContentOperator.Tj); }
		public void _apos(PdfString @string) { BeforeOperation(); WriteString(@string); WriteOperator(PdfContentOperator._apos); }
		/// <summary>
		/// Operands follow the order of the " operator: word spacing, then character spacing, then
		/// the string to show.
		/// </summary>
		public void _quot(double aw, double ac, PdfString @string)
		{
			BeforeOperation();
			WriteNumber(aw); WriteNumber(ac); WriteString(@string);
			WriteOperator(PdfContentOperator._quot);
		}
		public void TJ(PdfArray array) { BeforeOperation(); WriteArray(array); WriteOperator(PdfContentOperator.TJ); }
		public void d0(double wx, double wy) { BeforeOperation(); WriteNumber(wx); WriteNumber(wy); WriteOperator(PdfContentOperator.d0); }
		/// <summary>
		/// The glyph width comes first, then the bounding box as lower-left and upper-right
		/// corners.
		/// </summary>
		public void d1(double wx, double wy, double llx, double lly, double urx, double ury)
		{
			BeforeOperation();
			WriteNumber(wx); WriteNumber(wy); WriteNumber(llx); WriteNumber(lly); WriteNumber(urx); WriteNumber(ury);
			WriteOperator(PdfContentOperator.d1);
		}
		public void CS(PdfName name) { BeforeOperation(); WriteName(name); WriteOperator(PdfContentOperator.CS); }
		public void cs(PdfName name) { BeforeOperation(); WriteName(name); WriteOperator(PdfContentOperator.cs); }
		/// <summary>
		/// Writes every component in list order; the count is not checked against any colour space
		/// here.
		/// </summary>
		public void SC(IList<double> c)
		{
			BeforeOperation(); for (int i = 0, length = c.Count; i < length; i++) { WriteNumber(c[i]); }
			WriteOperator(PdfContentOperator.SC);
		}
		/// <summary>
		/// Both parts are optional: a null list writes no numbers and a null name writes no pattern
		/// name, so components plus a pattern give the numbers followed by the name.
		/// </summary>
		public void SCN(IList<double> c, PdfName? name)
		{
			BeforeOperation();
			if (c != null) { for (int i = 0, length = c.Count; i < length; i++) { WriteNumber(c[i]); } }
			if (name != null) { WriteName(name); }
			WriteOperator(PdfContentOperator.SCN);
		}
		public void sc(IList<double> c)
		{
			BeforeOperation(); for (int i = 0, length = c.Count; i < length; i++) { WriteNumber(c[i]); }
			WriteOperator(PdfContentOperator.sc);
		}
		public void scn(IList<double> c, PdfName? name)
		{
			BeforeOperation();
			if (c != null) { for (int i = 0, length = c.Count; i < length; i++) { WriteNumber(c[i]); } }
			if (name != null) { WriteName(name); }
			WriteOperator(PdfContentOperator.scn);
		}
		public void G(double gray) { BeforeOperation(); WriteNumber(gray); WriteOperator(PdfContentOperator.G); }
		public void g(double gray) { BeforeOperation(); WriteNumber(gray); WriteOperator(PdfContentOperator.g); }
		public void RG(double r, double g, double b)
		{
			BeforeOperation(); WriteNumber(r); WriteNumber(g); WriteNumber(b);
			WriteOperator(PdfContentOperator.RG);
		}
		public void rg(double r, double g, double b)
		{
			BeforeOperation(); WriteNumber(r); WriteNumber(g); WriteNumber(b);
			WriteOperator(PdfContentOperator.rg);
		}
		public void K(double c, double m, double y, double k)
		{
			BeforeOperation(); WriteNumber(c); WriteNumber(m); WriteNumber(y); WriteNumber(k);
			WriteOperator(PdfContentOperator.K);
		}
		public void k(double c, double m, double y, double k)
		{
			BeforeOperation(); WriteNumber(c); WriteNumber(m); WriteNumber(y); WriteNumber(k);
			WriteOperator(PdfContentOperator.k);
		}
		public void sh(PdfName name) { BeforeOperation(); WriteName(name); WriteOperator(PdfContentOperator.sh); }

		/// <summary>
		/// Short inline-image keys kept as fields, because NormalizeInlineImageDictionary looks
		/// them up again after renaming.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName CSKey = PdfName.Intern("CS");

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName FKey = PdfName.Intern("F");

		/// <summary>
		/// Maps full image-dictionary keys to the short keys used inside inline images; for
		/// example, the width entry becomes W and Length becomes L.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly IDictionary<PdfName, PdfName> inlineImageEntries = new Dictionary<PdfName, PdfName>
		{
			{ PdfImage.BitsPerComponentEntryInfo.Key, PdfName.Intern("BPC") },
			{ PdfImage.ColorSpaceEntryInfo.Key, CSKey },
			{ PdfImage.DecodeEntryInfo.Key, PdfName.Intern("D") },
			{ PdfStream.DecodeParmsEntryInfo.Key, PdfName.Intern("DP") },
			{ PdfStream.FilterEntryInfo.Key, FKey },
			{ PdfImage.HeightEntryInfo.Key, PdfName.Intern("H") },
			{ PdfImage.ImageMaskEntryInfo.Key, PdfName.Intern("IM") },
			{ PdfImage.InterpolateEntryInfo.Key, PdfName.Intern("I") },
			{ PdfImage.WidthEntryInfo.Key, PdfName.Intern("W") },
			{ PdfName.Intern("Length"), PdfName.Intern("L") }
		};

		/// <summary>
		/// Short names for device and indexed colour spaces; colour-space names not listed are
		/// written unchanged.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly IDictionary<PdfName, PdfName> inlineImageColorSpaces = new Dictionary<PdfName, PdfName>()
		{
			{ PdfName.Intern("DeviceGray"), PdfName.Intern("G") },
			{ PdfName.Intern("DeviceRGB"), PdfName.Intern("RGB") },
			{ PdfName.Intern("DeviceCMYK"), PdfName.Intern("CMYK") },
			{ PdfName.Intern("Indexed"), PdfName.Intern("I") },
		};

		/// <summary>
		/// The stream is made shallow read-only for the whole write, and the image is encoded
		/// before BI is written.
		/// </summary>
		public void InlineImage(PdfStream inlineImageStream)
		{
			inlineImageStream.SetShallowReadOnly();

			OnContainerObjectWriting(inlineImageStream);
			ByteArraySegment imageData = inlineImageStream.Encode();

			BeforeOperation();
			WriteOperator(PdfContentOperator.BI);
			WriteInlineImageDictionary(inlineImageStream.Dictionary);
			WriteOperator(PdfContentOperator.ID);
			// Single spaces separate ID and EI from the raw image bytes, so the data is not merged
			// into the surrounding tokens.
			WriteSpace();
			WriteInlineImageData(imageData);
			WriteSpace();
			WriteOperator(PdfContentOperator.EI);

			inlineImageStream.SetNoneReadOnly();
		}

		/// <summary>
		/// Only the key-value pairs are written, with no dictionary delimiters, because BI and ID
		/// enclose them.
		/// </summary>
		private void WriteInlineImageDictionary(PdfDictionary inlineImageDictionary)
		{
			PdfDictionary normalized = NormalizeInlineImageDictionary(inlineImageDictionary);

			foreach (PdfDictionaryEntry entry in normalized)
			{
				WriteDictionaryEntry(entry);
			}
		}

		/// <summary>
		/// Works on a copy, so the stream's own dictionary is left as it was. Each key is replaced
		/// by its short form unless the source already holds that short form. Collection values are
		/// deep-cloned, so the later in-place renaming of colour-space and filter names affects
		/// only the copy. For example, Width 10 and ColorSpace DeviceRGB become W 10 and CS RGB.
		/// </summary>
		private static PdfDictionary NormalizeInlineImageDictionary(PdfDictionary inlineImageDictionary)
		{
			PdfDictionary result = PdfDictionary.Create(inlineImageDictionary.Count);

			foreach (PdfDictionaryEntry dictionaryEntry in inlineImageDictionary)
			{
				// If the source holds both Width and W, Width keeps its full name, so the two
				// entries do not collide in result.
				PdfName key = inlineImageEntries.TryGetValue(dictionaryEntry.Key, out PdfName shortKey) && !inlineImageDictionary.ContainsKey(shortKey)
					? shortKey
					: dictionaryEntry.Key;

				PdfBasicObject value = dictionaryEntry.Value;
				// Values that are not plain values are treated as collections and cloned deeply;
				// plain values are added as they are.
				if (!value.IsValue)
				{
					value = ((PdfBasicCollection)value).Clone(deepClone: true);
				}

				result.Add(key, value);
			}

			// These keys have no short form, so they are still under their full names here and are
			// dropped.
			result.Remove(PdfDictionary.TypeEntryInfo.Key);
			result.Remove(PdfDictionary.SubtypeEntryInfo.Key);
			result.Remove(PdfStream.DLEntryInfo.Key);

			// Only the short CS key is inspected for colour-space renaming.
			if (result.TryGetValue(CSKey, out PdfBasicObject colorSpace))
			{
				switch (colorSpace.ObjectType)
				{
					case PdfBasicObjectType.Name:
						if (inlineImageColorSpaces.TryGetValue((PdfName)colorSpace, out PdfName shortColorSpaceName))
						{
							result[CSKey] = shortColorSpaceName;
						}
						break;
					// Name elements of the array that appear in the colour-space map are replaced
					// by their short names; other elements stay the same.
					case PdfBasicObjectType.Array:
						((PdfArray)colorSpace).ReplaceAllDirect(static val => val.ObjectType == PdfBasicObjectType.Name && inlineImageColorSpaces.TryGetValue((PdfName)val, out PdfName shortColorSpaceName) ? shortColorSpaceName : val, force: false);
						break;
				}
			}

			if (result.TryGetValue(FKey, out PdfBasicObject filters))
			{
				switch (filters.ObjectType)
				{
					case PdfBasicObjectType.Name:
						// A recognised filter name is swapped for the name of the
						// PdfFilterTypeAbbreviation member with the same numeric value; unknown
						// names stay as they are.
						if (PdfEnum.GetEnum<PdfFilterType>((PdfName)filters) is PdfFilterType filterType)
						{
							result[FKey] = PdfEnum.GetName((PdfFilterTypeAbbreviation)filterType);
						}
						break;
					case PdfBasicObjectType.Array:
						((PdfArray)filters).ReplaceAllDirect(static val =>
						{
							if (val.ObjectType == PdfBasicObjectType.Name && PdfEnum.GetEnum<PdfFilterType>((PdfName)val) is PdfFilterType filterType)
							{
								return PdfEnum.GetName((PdfFilterTypeAbbreviation)filterType);
							}
							else
							{
								return val;
							}
						}, force: false);
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Copies the encoded bytes one by one from Offset up to NextOffset, the exclusive end of
		/// the segment.
		/// </summary>
		private void WriteInlineImageData(ByteArraySegment data)
		{
			for (int index = data.Offset, upperBound = data.NextOffset; index < upperBound; index++)
			{
				WriteByte(data.Array[index]);
			}
		}

		public void Do(PdfName name) { BeforeOperation(); WriteName(name); WriteOperator(PdfContentOperator.Do); }
		public void MP(PdfName tag) { BeforeOperation(); WriteName(tag); WriteOperator(PdfContentOperator.MP); }
		/// <summary>
		/// A dictionary of properties is written inline; any other value is cast to a name and
		/// written as one.
		/// </summary>
		public void DP(PdfName tag, PdfBasicObject properties)
		{
			BeforeOperation(); WriteName(tag);
			if (properties.ObjectType == PdfBasicObjectType.Dictionary) { WriteDictionary((PdfDictionary)properties); }
			else { WriteName((PdfName)properties); }
			WriteOperator(PdfContentOperator.DP);
		}
		public void BMC(PdfName tag) { BeforeOperation(); WriteName(tag); WriteOperator(PdfContentOperator.BMC); }
		public void BDC(PdfName tag, PdfBasicObject properties)
		{
			BeforeOperation(); WriteName(tag);
			if (properties.ObjectType == PdfBasicObjectType.Dictionary) { WriteDictionary((PdfDictionary)properties); }
			else { WriteName((PdfName)properties); }
			WriteOperator(PdfContentOperator.BDC);
		}
		public void EMC() { BeforeOperation(); WriteOperator(PdfContentOperator.EMC); }
		public void BX() { BeforeOperation(); WriteOperator(PdfContentOperator.BX); }
		public void EX() { BeforeOperation(); WriteOperator(PdfContentOperator.EX); }

		/// <summary>
		/// With '\n', each operation starts on a new line when needed; with ' ', a space is added
		/// unless white space already comes before it. Any other character adds nothing.
		/// </summary>
		private void BeforeOperation()
		{
			switch (settings.CharBeforeOperation)
			{
				case '\n':
					WriteEndOfLineIfNeeded();
					break;
				case ' ':
					WriteSpaceIfNoWhiteSpaceBefore();
					break;
			}
		}

		/// <summary>
		/// The operator's enum value holds its characters one per byte, lowest byte first. Shifting
		/// right by 8 writes them in order and stops once no nonzero bits remain.
		/// </summary>
		private void WriteOperator(PdfContentOperator @operator)
		{
			WriteSpaceIfNeeded();

			for (int operatorValue = (int)@operator; operatorValue > 0; operatorValue >>= 8)
			{
				byte character = (byte)(operatorValue & 0xFF);
				WriteByte(character);
			}
		}

		/// <summary>
		/// The operands are written again as they are; when the operator equals -1 cast to the
		/// enum, no operator is written, so only the operands appear.
		/// </summary>
		public void InvalidOperation(PdfBasicContentOperation operation, PdfInvalidContentOperationInfo details)
		{
			BeforeOperation();

			PdfBasicContentOperandList operands = operation.Operands;
			for (int index = 0, upperBound = operands.Count; index < upperBound; index++)
			{
				WriteObject(operands[index]);
			}

			if (operation.Operator != (PdfContentOperator)(-1))
			{
				WriteOperator(operation.Operator);
			}
		}

		/// <summary>
		/// The unknown operator text is written as a keyword after its operands.
		/// </summary>
		public void UnknownOperation(string @operator, PdfBasicContentOperandList operands)
		{
			BeforeOperation();

			for (int index = 0, upperBound = operands.Count; index < upperBound; index++)
			{
				WriteObject(operands[index]);
			}

			WriteKeyword(@operator);
		}

		/// <summary>
		/// When the provider allows it, the bytes written so far go into contentStream. A new empty
		/// stream, an emptied buffer and a new writer follow, so later operations land in a
		/// separate stream. Otherwise the call does nothing and writing continues in the same
		/// buffer.
		/// </summary>
		public void BreakStream()
		{
			if (contentProvider.CanBreak)
			{
				PdfContentProviderHelper.CopyDataToContent(contentProvider, BaseStream, contentStream, settings.MinCompressionSize);

				contentStream = PdfStream.Create();
				BaseStream.SetLength(0);
				SetWriter(CreateStreamWriter(BaseStream));
			}
		}

		/// <summary>
		/// No BeforeOperation here; a space is added only when needed before the comment.
		/// </summary>
		public void Comment(string comment)
		{
			WriteSpaceIfNeeded();
			WriteComment(comment);
		}

		/// <summary>
		/// Accessors that ignore handlers, so neither event is ever raised by this writer.
		/// </summary>
		event EventHandler<PdfStreamLineInfoRequestedEventArgs>? IPdfBasicContentContext.LineInfoRequested { add { } remove { } }
		event EventHandler? IPdfBasicContentContext.DisposeRequested { add { } remove { } }

		/// <summary>
		/// The final copy of the buffer into contentStream runs once, guarded by IsDisposed, and
		/// the buffer is disposed before the base class disposes the writer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				PdfContentProviderHelper.CopyDataToContent(contentProvider, BaseStream, contentStream, settings.MinCompressionSize);
				BaseStream.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Content streams take direct operands only, so indirect references and nested streams are
		/// rejected.
		/// </summary>
		protected override void WriteIndirectObjectReference(PdfIndirectObjectIdentifier value)
		{
			throw new NotSupportedException();
		}

		protected override void WriteStream(PdfStream value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Empty, so the call made from InlineImage has no effect in this writer.
		/// </summary>
		protected override void OnContainerObjectWriting(PdfBasicContainer obj)
		{
		}
	}
}

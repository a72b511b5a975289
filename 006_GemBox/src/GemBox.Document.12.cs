/*
 * Groups several independent helpers used while reading and laying out documents. SectionParser
 * scans an XML element's attributes and child contents to build a LocaleSettings entry, then
 * stores it in the map that StyleResolver2.GetTextBoxes returns, under an index attribute.
 * ResourceHolder2 keeps the readers tied to one Channel and tears them down together.
 * TextLayoutBuilder gathers glyph runs and embedded objects for the pending text, cuts finished
 * TextLine objects off the front and rebases what is left. ByteTripleShuffle reorders three-byte
 * pixels, CompassKernels supplies eight directional 3x3 kernels, and StreamOpener is an abstract
 * stream factory.
 */
using SkiaSharp;
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal static class SectionParser
{
	/// <summary>
	/// Keeps the value of a single attribute and hands every other key to
	/// DocumentExtensions6.Touch. If that attribute repeats, the last value wins; if it is absent,
	/// format stays null.
	/// </summary>
	private static void ReadFormat(XmlElementReader field, out string format)
	{
		format = default;
		foreach (var item in field.GetAttributes())
		{
			if (item.Key == ResourceStrings.GetString(-1864974744))
				format = item.Value;
			else
				DocumentExtensions6.Touch(item.Key);
		}
	}

	/// <summary>
	/// Reads three attributes in one pass. The key that ReadFormat stores as format is stored here
	/// as value. bool.Parse throws FormatException for anything but true or false, ignoring case
	/// and surrounding whitespace. Missing attributes leave null or false.
	/// </summary>
	private static void ReadAttributes(XmlElementReader field, out string format, out string value, out bool isAuto)
	{
		isAuto = default;
		value = default;
		format = default;
		foreach (var item in field.GetAttributes())
		{
			if (item.Key == ResourceStrings.GetString(-1864974779))
				format = item.Value;
			else if (item.Key == ResourceStrings.GetString(-1864974744))
				value = item.Value;
			else if (item.Key == ResourceStrings.GetString(-1864974657))
				isAuto = bool.Parse(item.Value);
			else
				DocumentExtensions6.Touch(item.Key);
		}
	}

	private static string GetHeaderMode(XmlElementReader field)
	{
		ReadFormat(field, out string format);
		return DocumentConverters.NextHeaderMode(format);
	}

	private static string GetCellSpanMode(XmlElementReader field)
	{
		ReadFormat(field, out string format);
		return DocumentConverters.NextCellSpanMode(format);
	}

	private static string GetListLevelMode(XmlElementReader field)
	{
		ReadFormat(field, out string format);
		return DocumentConverters.NextListLevelMode(format);
	}

	/// <summary>
	/// When the auto flag is true, the value goes through NextSectionMode instead of NextFrameMode.
	/// Either way the format attribute is passed out so BuildSection can collect it.
	/// </summary>
	private static string GetFrameMode(XmlElementReader field, out string format)
	{
		ReadAttributes(field, out format, out string value, out bool isAuto);
		return isAuto ? DocumentConverters.NextSectionMode(value) : DocumentConverters.NextFrameMode(value);
	}

	private static string GetTableCellMode(XmlElementReader field, out string format)
	{
		ReadAttributes(field, out format, out string value, out _);
		return DocumentConverters.NextTableCellMode(value);
	}

	private static string GetTextFlowMode(XmlElementReader field, out string format)
	{
		ReadAttributes(field, out format, out string value, out _);
		return DocumentConverters.NextTextFlowMode(value);
	}

	private static string GetPageNumberMode(XmlElementReader field, out string format)
	{
		ReadAttributes(field, out format, out string value, out _);
		return DocumentConverters.NextPageNumberMode(value);
	}

	/// <summary>
	/// Returns without touching fieldStorage when the index attribute is missing. Otherwise the
	/// name starts from a fixed string. One fragment is appended per recognised child content, in
	/// document order. Then a separator follows, and one ResolveNoneMode result per distinct format
	/// gathered from the children.
	/// </summary>
	public static void BuildSection(XmlElementReader field, StyleResolver2 fieldStorage)
	{
		string? index = default, value = default, format = default;
		foreach (var item in field.GetAttributes())
		{
			if (item.Key == ResourceStrings.GetString(-1864974678))
				format = item.Value;
			else if (item.Key == ResourceStrings.GetString(-1864974715))
				value = item.Value;
			else if (item.Key == ResourceStrings.GetString(-1864974593))
				index = item.Value;
			else
				DocumentExtensions6.Touch(item.Key);
		}

		if (index is null)
			return;

		var formatValue = ResourceStrings.GetString(-1864974610);
		// The set drops repeated formats, so a format produced by several children is resolved and
		// appended only once. HashSet enumeration order is not guaranteed to follow insertion
		// order.
		var formatsToAdd = new HashSet<string>();

		// Each child content string selects at most one fragment. Strings that match none of the
		// branches add nothing to the name and contribute no format.
		foreach (string nf in field.GetChildContents())
		{
			string? formatToAdd = default;

			if (nf == ResourceStrings.GetString(-1864974637))
				formatValue += ResourceStrings.GetString(-1864974942);
			else if (nf == ResourceStrings.GetString(-1864975062))
				formatValue += GetTextFlowMode(field, out formatToAdd);
			else if (nf == ResourceStrings.GetString(-1864975079))
				formatValue += GetTableCellMode(field, out formatToAdd);
			else if (nf == ResourceStrings.GetString(-1864974656))
				formatValue += GetListLevelMode(field);
			else if (nf == ResourceStrings.GetString(-1864974992))
				formatValue += GetCellSpanMode(field);
			else if (nf == ResourceStrings.GetString(-1864975043))
				formatValue += GetFrameMode(field, out formatToAdd);
			else if (nf == ResourceStrings.GetString(-1864974997))
				formatValue += GetHeaderMode(field);
			else if (nf == ResourceStrings.GetString(-1864975034))
				formatValue += field.ReadTextContent() ?? ResourceStrings.GetString(-1865220374);
			else if (nf == ResourceStrings.GetString(-1864974924))
				formatValue += GetPageNumberMode(field, out formatToAdd);

			// Only the text-flow, table-cell, frame and page-number branches set formatToAdd, so
			// only those contribute to the trailing section.
			if (formatToAdd is not null)
				formatsToAdd.Add(formatToAdd);
		}

		formatValue += ResourceStrings.GetString(-1865220860);
		foreach (string item in formatsToAdd)
			formatValue += DocumentConverters.ResolveNoneMode(item);

		var fieldMark = new LocaleSettings();
		fieldMark.SetName(formatValue);

		// A culture is set only when both attributes are present. The two values are joined with a
		// fixed separator before conversion.
		if (format is not null && value is not null)
			fieldMark.SetCulture(DocumentConverters.ToCultureInfo(value + ResourceStrings.GetString(-1865220544) + format));

		fieldStorage.GetTextBoxes()[index] = fieldMark;
	}
}
internal sealed partial class ResourceHolder2(Channel stream) : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private CrossReferenceParser crossReferenceParser;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private RangeInfo managedStream;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private DocumentHandle xmlReader;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private IStreamDecoder? docxDocumentPartReader;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private Channel savedUnderlyingStream = stream;

	public Channel GetOwner() => savedUnderlyingStream;
	private void SetOwner(Channel value) => savedUnderlyingStream = value;

	internal CrossReferenceParser GetSource() => crossReferenceParser;
	internal bool HasSource() => crossReferenceParser is not null;
	internal void SetSource(CrossReferenceParser value) => crossReferenceParser = value;

	public RangeInfo GetCursor() => managedStream;
	internal bool HasCursor() => managedStream is not null;
	internal void SetCursor(RangeInfo value) => managedStream = value;

	/// <summary>
	/// If the head reader reports LockState.Reading, conj is called on it before it is returned.
	/// Every caller, including ReleaseResources, therefore sees it after that step.
	/// </summary>
	public DocumentHandle GetHead()
	{
		if (xmlReader.comn() == LockState.Reading)
			xmlReader.conj();

		return xmlReader;
	}
	internal void SetHead(DocumentHandle value) => xmlReader = value;

	internal PdfDictionary GetPendingInput() => zipStream;
	internal IStreamDecoder? GetBuffer() => docxDocumentPartReader;
	internal void SetBuffer(IStreamDecoder? value) => docxDocumentPartReader = value;
	internal void SetPendingAndBuffer(PdfDictionary zipStream, IStreamDecoder? docxDocumentPartReader)
	{
		this.zipStream = zipStream;
		this.docxDocumentPartReader = docxDocumentPartReader;
	}

	/// <summary>
	/// Treats an owner stream that can neither read nor write as closed. ReleaseResources returns
	/// at once in that case.
	/// </summary>
	internal bool IsDetached() => !GetOwner().CanRead && !GetOwner().CanWrite;

	/// <summary>
	/// Releases in a fixed order. The part reader is disposed first, then every reader in the chain
	/// starting from the head, then the source's reader options. The owner Channel goes last, and
	/// only when isDisposing is true.
	/// </summary>
	public void ReleaseResources(bool isDisposing)
	{
		if (IsDetached())
			return;

		docxDocumentPartReader?.Dispose();

		// Follows czfe from reader to reader, stopping once comx returns false or no reader is
		// left.
		DocumentHandle? subXmlReader = xmlReader is not null ? GetHead() : null;
		while (subXmlReader is not null)
		{
			subXmlReader.comg().bvsa();
			subXmlReader = subXmlReader.comx() ? subXmlReader.czfe : null;
		}

		crossReferenceParser?.GetReaderOptions().aeco();

		if (isDisposing)
			GetOwner().Dispose();
	}

	public override string ToString() => GetOwner().ToString();

	/// <summary>
	/// The explicit Dispose always passes true, so disposing also disposes the owner Channel.
	/// </summary>
	void IDisposable.Dispose() => ReleaseResources(true);
}
/// <summary>
/// Each Glyph entry holds a start character offset (bdfy), a character count (bdfz), a kind (bdga),
/// a position (bdgb), and an index (bdgc). That index points into runs for Glyphs entries and into
/// embeddedObjects for embedded-object entries. The last constructor argument is the owning layout.
/// </summary>
internal sealed class TextLayoutBuilder : LineLayout
{
	/// <summary>
	/// Width of the newest run, merged pieces included. TryMergeRun uses it to predict where an
	/// adjacent run would start.
	/// </summary>
	private double lastRunWidth;
	private readonly ArrayBuffer<Glyph> glyphs = new();
	private readonly ArrayBuffer<TextRun4> runs = new();
	private readonly ArrayBuffer<ElementLocator> embeddedObjects = new();
	/// <summary>
	/// Text offset of the first pending character. Each created line advances it by that line's
	/// length.
	/// </summary>
	private int baseOffset;
	private int length;
	private LayoutSettings3 layoutContext;

	public int GetBaseOffset() => baseOffset;
	private void SetBaseOffset(int value) => baseOffset = value;

	public int GetLength() => length;
	private void SetLength(int value) => length = value;

	public LayoutSettings3 GetLayoutContext() => layoutContext;
	private void SetLayoutContext(LayoutSettings3 value) => layoutContext = value;

	public int GetGlyphCount() => glyphs.Count;

	public Glyph this[int index] => glyphs[index];

	/// <summary>
	/// Buffers are cleared only when pending length is above zero. lastRunWidth is reset inside the
	/// same branch.
	/// </summary>
	public void Reset(LayoutSettings3 parent, int index)
	{
		SetLayoutContext(parent);
		SetBaseOffset(index);

		if (GetLength() > 0)
		{
			glyphs.lmb();
			runs.lmb();
			embeddedObjects.lmb();
			lastRunWidth = 0;
			SetLength(0);
		}
	}

	/// <summary>
	/// Returns false when the run was folded into the previous entry and true when a new entry was
	/// appended. Merging needs a previous Glyphs entry whose run IsContiguousWith the new one.
	/// Unless isDropCap, position must also lie within 0.000001 of the previous start plus
	/// lastRunWidth, or minus it for right-to-left fonts. Example: previous start (10, 5),
	/// lastRunWidth 4, left-to-right: merge only at (14, 5).
	/// </summary>
	public bool TryMergeRun(Vector2 position, TextRun4 directedTextFrameSet, bool isDropCap)
	{
		var charactersCountToAdd = directedTextFrameSet.GetCharacters().Count;
		var lastIndex = glyphs.Count - 1;
		if (lastIndex >= 0)
		{
			var lastRunPosition = glyphs[lastIndex];
			if (lastRunPosition.bdga() == GlyphKind.Glyphs)
			{
				var lastDirectedTextFrameSet = lastRunPosition.bdge();

				var isAdjacent = true;
				if (!isDropCap)
				{
					var previousCharacterPosition = PolygonGeometry2.CreateVector(lastRunPosition.bdgb().X + (lastDirectedTextFrameSet.Font.caxe() == dac.LeftToRight ? lastRunWidth : -lastRunWidth), lastRunPosition.bdgb().Y);
					isAdjacent = MatrixExtensions.IsWithinDistance(in position, in previousCharacterPosition, 0.000001f);
				}

				if (isAdjacent && lastDirectedTextFrameSet.IsContiguousWith(directedTextFrameSet))
				{
					// Only the character count grows. Start, kind, position and run index stay as
					// they were.
					glyphs[lastIndex] = new Glyph(lastRunPosition.bdfy(), lastRunPosition.bdfz() + charactersCountToAdd, lastRunPosition.bdga(), lastRunPosition.bdgb(), lastRunPosition.bdgc(), this);
					runs[lastRunPosition.bdgc()] = lastDirectedTextFrameSet.Merge(directedTextFrameSet);
					lastRunWidth += directedTextFrameSet.GetWidth();
					SetLength(GetLength() + charactersCountToAdd);
					return false;
				}
			}
		}

		glyphs.llw(new(GetBaseOffset() + GetLength(), charactersCountToAdd, GlyphKind.Glyphs, position, runs.Count, this));
		runs.llw(directedTextFrameSet);
		lastRunWidth = directedTextFrameSet.GetWidth();
		SetLength(GetLength() + charactersCountToAdd);
		return true;
	}

	/// <summary>
	/// Each embedded object counts as exactly one character and is never merged with a neighbour.
	/// </summary>
	public void AppendEmbeddedObject(Vector2 position, ElementLocator standaloneLine)
	{
		glyphs.llw(new(GetBaseOffset() + GetLength(), 1, GlyphKind.EmbeddedObject, position, embeddedObjects.Count, this));
		embeddedObjects.llw(standaloneLine);
		var newPageCharactersCount = GetLength() + 1;
		SetLength(newPageCharactersCount);
	}

	/// <summary>
	/// In childInfo, Left counts the glyph entries, Bottom the characters, Top the runs and Right
	/// the embedded objects that go into the line. When Bottom equals the pending length,
	/// everything is taken and the buffers are cleared. Otherwise the boundary run is split, the
	/// taken prefix is removed, and the remaining entries are rebased.
	/// </summary>
	public TextLine CreateLine(in GraphicsState3 childInfo, bool isDropCap)
	{
		var lineRuns = childInfo.Left > 0 ? new Glyph[childInfo.Left] : [];

		TextRun4[] directedTextFrameSets;
		ElementLocator[] standaloneLines;
		var isAllCharacters = childInfo.Bottom == GetLength();
		if (isAllCharacters)
		{
			lastRunWidth = 0;
			directedTextFrameSets = runs.lme();
			standaloneLines = embeddedObjects.lme();
		}
		else
		{
			// The split happens before runs are copied, so a run that straddles the break is
			// already two entries.
			SplitRunAt(childInfo.Left, childInfo.Bottom, isDropCap);
			directedTextFrameSets = runs.lme(0, childInfo.Top);
			standaloneLines = embeddedObjects.lme(0, childInfo.Right);
		}

		var newPage = new TextLine(GetBaseOffset(), childInfo.Bottom + childInfo.Count, childInfo.aiky + childInfo.Count, childInfo.Count, childInfo.aila, childInfo.ailb, childInfo.ailc, childInfo.aild, childInfo.aile, childInfo.ailf, new BoundingBox6(childInfo.ailg, childInfo.aili, childInfo.M32, childInfo.Scale), GetLayoutContext(), lineRuns, directedTextFrameSets, standaloneLines);

		for (var i = 0; i < childInfo.Left; i++)
		{
			var run = glyphs[i];
			// Copies are re-owned by the new TextLine, while the builder keeps its own entries.
			lineRuns[i] = new Glyph(run.bdfy(), run.bdfz(), run.bdga(), run.bdgb(), run.bdgc(), newPage);
		}

		if (isAllCharacters)
		{
			runs.lmb();
			embeddedObjects.lmb();
			glyphs.lmb();
			SetLength(0);
		}
		else
		{
			runs.lma(0, childInfo.Top);
			embeddedObjects.lma(0, childInfo.Right);
			glyphs.lma(0, childInfo.Left);

			// Unless isDropCap, remaining positions move left by aila + ailb. Indexes drop by the
			// number of runs or embedded objects removed, chosen by kind. Example: with Top = 3, a
			// Glyphs entry at run 5 now points at run 2.
			var offset = isDropCap ? Vector2.Zero : PolygonGeometry2.CreateVector(-(childInfo.aila + childInfo.ailb), 0f);
			for (var i = 0; i < glyphs.Count; i++)
			{
				var position = glyphs[i];
				glyphs[i] = new(position.bdfy(), position.bdfz(), position.bdga(), position.bdgb() + offset, position.bdgc() - (position.bdga() == GlyphKind.Glyphs ? childInfo.Top : childInfo.Right), this);
			}

			SetLength(GetLength() - childInfo.Bottom);
		}

		// The next line begins where this one ends, so baseOffset advances by its Length().
		SetBaseOffset(GetBaseOffset() + newPage.Length());

		return newPage;
	}

	/// <summary>
	/// Splits the entry just before index when the break falls inside it. offset = baseOffset +
	/// charactersLength - entry start. Example: baseOffset 100, charactersLength 7, start 104,
	/// count 6 give offset 3, which is under 6, so the entry becomes counts 3 and 3. The second
	/// half's run is inserted right after the first. It is shifted by the first half's width,
	/// negated for right-to-left, unless isDropCap.
	/// </summary>
	private void SplitRunAt(int index, int charactersLength, bool isDropCap)
	{
		if (index > 0)
		{
			var runPosition = glyphs[index - 1];
			if (runPosition.bdga() == GlyphKind.Glyphs)
			{
				var offset = GetBaseOffset() + charactersLength - runPosition.bdfy();
				if (offset < runPosition.bdfz())
				{
					var set = runPosition.bdge();

					var span = set.GetSpan();
					var clusterOffset = set.GetClusterOffset(offset);
					var first = set.Slice(0, offset, 0, clusterOffset);
					var second = set.Slice(offset, span.GetFirst() - offset, clusterOffset, span.GetSecond() - clusterOffset);

					runs[runPosition.bdgc()] = first;
					runs.llx(runPosition.bdgc() + 1, second);

					var left = new Glyph(runPosition.bdfy(), offset, runPosition.bdga(), runPosition.bdgb(), runPosition.bdgc(), this);
					var right = new Glyph(runPosition.bdfy() + offset, runPosition.bdfz() - offset, runPosition.bdga(), isDropCap ? runPosition.bdgb() : runPosition.bdgb() + PolygonGeometry2.CreateVector(first.Font.caxe() == dac.LeftToRight ? first.GetWidth() : -first.GetWidth(), 0f), runPosition.bdgc() + 1, this);

					glyphs[index - 1] = left;
					glyphs.llx(index, right);

					// Inserting a run moved every later run one slot up, so later Glyphs entries
					// need their run index raised by one. Embedded-object indexes are unaffected.
					for (var i = index + 1; i < glyphs.Count; i++)
					{
						runPosition = glyphs[i];
						if (runPosition.bdga() == GlyphKind.Glyphs)
							glyphs[i] = new(runPosition.bdfy(), runPosition.bdfz(), runPosition.bdga(), runPosition.bdgb(), runPosition.bdgc() + 1, this);
					}

					// lastRunWidth must describe only the new tail piece when the split entry was
					// the last one.
					if (index == glyphs.Count - 1 && right.bdgc() == runs.Count - 1)
						lastRunWidth = second.GetWidth();
				}
			}
		}
	}

	TextLine? LineLayout.__n9b9d4fce5d9282746cc60f3e() => null;

	TextRun4 LineLayout.__n54990276273f31370938d3d8(int runIndex) => runs[runIndex];

	ElementLocator LineLayout.__n99441d1805f4cd66ec6d86f4(int runIndex) => embeddedObjects[runIndex];
}
/// <summary>
/// Copies each 3-byte group so that target bytes 0, 1 and 2 come from the source at the red, green
/// and blue offsets within the group. Example: blue 0, green 1, red 2 turn B,G,R into R,G,B.
/// </summary>
internal readonly struct ByteTripleShuffle(byte blue, byte green, byte red) : IChannelOrder, IByteCodec
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte blueOffset = blue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte greenOffset = green;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte redOffset = red;
	/// <summary>
	/// Computed once from 3 and the three offsets by ByteTransform.Hasher.opo, and returned by the
	/// method below.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte checksum = ByteTransform.Hasher.opo(3, blue, green, red);

	public byte __nf306109ba9e222fefa644c52() => checksum;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Transform(System.ReadOnlySpan<byte> sourceSpan, System.Span<byte> targetSpan)
	{
		ref byte sourceReferenceAsByte = ref MemoryMarshal.GetReference(sourceSpan),
		         targetReferenceAsByte = ref MemoryMarshal.GetReference(targetSpan);

		var blue = blueOffset; var green = greenOffset; var red = redOffset;
		// Unsafe.Add does no bounds checking. The loop relies on the source length being a
		// multiple of 3, each offset being at most 2, and the target being at least as long as the
		// source.
		for (int i = 0; i < sourceSpan.Length; i += 3)
		{
			Unsafe.Add(ref targetReferenceAsByte, i) = Unsafe.Add(ref sourceReferenceAsByte, red + i);
			Unsafe.Add(ref targetReferenceAsByte, i + 1) = Unsafe.Add(ref sourceReferenceAsByte, green + i);
			Unsafe.Add(ref targetReferenceAsByte, i + 2) = Unsafe.Add(ref sourceReferenceAsByte, blue + i);
		}
	}
}
/// <summary>
/// Each kernel is the previous one rotated one step around the centre. Three 5s face the named
/// direction, the centre is 0 and the other five cells are -3. Each kernel therefore sums to 0,
/// giving 0 on flat areas. Every call builds a new array.
/// </summary>
internal static class CompassKernels
{
	public static Matrix2<float> NorthKernel() => new float[,] { {  5, 5,  5 },
	                                                          { -3, 0, -3 },
	                                                          { -3,-3, -3 } };
	public static Matrix2<float> NorthWestKernel() => new float[,] { {  5, 5, -3 },
	                                                          {  5, 0, -3 },
	                                                          { -3,-3, -3 } };
	public static Matrix2<float> WestKernel() => new float[,] { {  5,-3, -3 },
	                                                          {  5, 0, -3 },
	                                                          {  5,-3, -3 } };
	public static Matrix2<float> SouthWestKernel() => new float[,] { { -3,-3, -3 },
	                                                          {  5, 0, -3 },
	                                                          {  5, 5, -3 } };
	public static Matrix2<float> SouthKernel() => new float[,] { { -3,-3, -3 },
	                                                          { -3, 0, -3 },
	                                                          {  5, 5,  5 } };
	public static Matrix2<float> SouthEastKernel() => new float[,] { { -3,-3, -3 },
	                                                          { -3, 0,  5 },
	                                                          { -3, 5,  5 } };
	public static Matrix2<float> EastKernel() => new float[,] { { -3,-3,  5 },
	                                                          { -3, 0,  5 },
	                                                          { -3,-3,  5 } };
	public static Matrix2<float> NorthEastKernel() => new float[,] { { -3, 5,  5 },
	                                                          { -3, 0,  5 },
	                                                          { -3,-3, -3 } };
}
/// <summary>
/// Subclasses decide how a Stream is opened from a DecodeContext2.
/// </summary>
internal abstract class StreamOpener
{
	public abstract Stream OpenStream(DecodeContext2 context);
}

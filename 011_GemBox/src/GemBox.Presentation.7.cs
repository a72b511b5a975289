/*
 * Holds four separate pieces. PackageEntry is a record that writes its optional header, a
 * length-prefixed title block, its optional footer, then a length-prefixed description block with
 * a 16-byte GUID and a checksum. OperandBase keeps a schema, two reference bounds and a value
 * whose formatting depends on IsSigned. BlobStream routes all reads and writes through the object
 * returned by aecj(). BidiTextProcessor splits text runs by bidi class and links neighbouring
 * runs; when asked, it also shapes Arabic, strips marks, mirrors brackets and rewrites neutral
 * runs in right-to-left paragraphs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

internal sealed class PackageEntry : TypedBase<PackageEntry>, IRecord
{
	private BankRecord header;

	private uint version;

	private uint timestamp;

	private string title;

	private FooterRecord footer;

	private string description;

	private Guid identifier;

	private uint checksum;

	private static readonly FieldDescriptor<ushort>.Descriptor entryDescriptor;

	private static readonly FieldDescriptor<uint>.Descriptor titleReserved;

	private static readonly FieldDescriptor<ushort>.Descriptor titleOptions;

	private static readonly FieldDescriptor<ushort>.Descriptor descriptionDescriptor;

	private static readonly FieldDescriptor<uint>.Descriptor descriptionReserved;

	private static readonly FieldDescriptor<ushort>.Descriptor descriptionOptions;

	public BankRecord Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	public PackageEntry()
		: base(entryDescriptor)
	{
	}

	public uint GetVersion()
	{
		return version;
	}

	public void SetVersion(uint value)
	{
		version = value;
	}

	public uint GetTimestamp()
	{
		return timestamp;
	}

	public void SetTimestamp(uint value)
	{
		timestamp = value;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public FooterRecord Footer
	{
		get
		{
			return footer;
		}
		set
		{
			footer = value;
		}
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		description = value;
	}

	public Guid GetIdentifier()
	{
		return identifier;
	}

	public void SetIdentifier(Guid value)
	{
		identifier = value;
	}

	public uint GetChecksum()
	{
		return checksum;
	}

	public void SetChecksum(uint value)
	{
		checksum = value;
	}

	/// <summary>
	/// Writes in a fixed order: header, the value from __n4c2562484e7cecb63bc03a2e, then a length
	/// and the title block, then footer, then a length and the description block, identifier bytes
	/// and checksum. A null header or footer is skipped. GetTitle and GetDescription must be
	/// non-null, because their Length is read.
	/// </summary>
	public override void __n4566adbcecd4dc6d93a4fb75(RecordWriter writer)
	{
		BankRecord bankRecord = Header;
		if (bankRecord != null)
		{
			bankRecord.__n4566adbcecd4dc6d93a4fb75(writer);
		}
		writer.Write(__n4c2562484e7cecb63bc03a2e());
		// The length counts string characters plus 4 and 2 for the reserved and options fields
		// that follow. A four-character title gives 4 + 4 + 4 + 2 = 14.
		int val = 4 + GetTitle().Length + 4 + 2;
		writer.Write(val);
		writer.cakg(GetTitle(), null, true, false, 1);
		writer.Write(titleReserved.bmtt());
		writer.Write(titleOptions.bmtt());
		FooterRecord footerRecord = Footer;
		if (footerRecord != null)
		{
			footerRecord.__n4566adbcecd4dc6d93a4fb75(writer);
		}
		writer.Write(descriptionDescriptor.bmtt());
		// Same shape as the title length, plus 16 for Guid.ToByteArray. A ten-character
		// description gives 4 + 10 + 4 + 2 + 16 = 36.
		int val2 = 4 + GetDescription().Length + 4 + 2 + 16;
		writer.Write(val2);
		writer.cakg(GetDescription(), null, true, false, 1);
		writer.Write(descriptionReserved.bmtt());
		writer.Write(descriptionOptions.bmtt());
		writer.Write(GetIdentifier().ToByteArray());
		writer.Write(GetChecksum());
	}

	/// <summary>
	/// Copies scalar and string fields. Header and Footer are assigned by reference, so the clone
	/// shares those record objects with the source.
	/// </summary>
	public override PackageEntry Clone()
	{
		PackageEntry entry = new PackageEntry();
		entry.__n592ff25a8c100359db146ec6(__n4c2562484e7cecb63bc03a2e());
		entry.SetChecksum(GetChecksum());
		entry.SetDescription(GetDescription());
		entry.SetTitle(GetTitle());
		entry.Footer = Footer;
		entry.Header = Header;
		entry.SetIdentifier(GetIdentifier());
		entry.SetTimestamp(GetTimestamp());
		entry.SetVersion(GetVersion());
		return entry;
	}

	/// <summary>
	/// entryDescriptor goes to the base constructor. The other descriptors supply the fixed values
	/// Write emits around the title and description, with defaults 47, 48 or 0.
	/// </summary>
	static PackageEntry()
	{
		entryDescriptor = new FieldDescriptor<ushort>.Descriptor(StringTable.bvwc(-1060855130), 47);
		titleReserved = new FieldDescriptor<uint>.Descriptor(StringTable.bvwc(-1061034335), 0u);
		titleOptions = new FieldDescriptor<ushort>.Descriptor(StringTable.bvwc(-1061034319), 0);
		descriptionDescriptor = new FieldDescriptor<ushort>.Descriptor(StringTable.bvwc(-1061034367), 48);
		descriptionReserved = new FieldDescriptor<uint>.Descriptor(StringTable.bvwc(-1061034351), 0u);
		descriptionOptions = new FieldDescriptor<ushort>.Descriptor(StringTable.bvwc(-1061034271), 0);
	}
}
/// <summary>
/// Subclasses choose signed or unsigned display by overriding IsSigned. Everything else is fixed at
/// construction.
/// </summary>
internal abstract class OperandBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int value;

	private readonly PdfObjectType schema;

	private readonly ReferenceFlags lowerBound;

	private readonly ReferenceFlags upperBound;

	protected OperandBase(PdfObjectType schema, ReferenceFlags lowerBound, ReferenceFlags upperBound, int value)
	{
		this.schema = schema;
		this.lowerBound = lowerBound;
		this.upperBound = upperBound;
		this.value = value;
	}

	public PdfObjectType GetSchema()
	{
		return schema;
	}

	public ReferenceFlags GetLowerBound()
	{
		return lowerBound;
	}

	public ReferenceFlags GetUpperBound()
	{
		return upperBound;
	}

	protected virtual bool IsSigned()
	{
		return false;
	}

	public string FormatValue()
	{
		// IsSigned is virtual, so the same stored int can format differently per subclass.
		return MessageFormatter2.nyk(value, IsSigned());
	}
}
internal sealed class BlobStream : BlobBase
{
	/// <summary>
	/// A null handle, or one whose __n951374096d366457be8b4365 value is negative, is rejected
	/// before aecm stores it.
	/// </summary>
	internal BlobStream(Document3 document, EntryHandle handle)
		: base(document)
	{
		if (handle == null || handle.__n951374096d366457be8b4365() < 0L)
		{
			throw new InvalidArgumentException(StringTable.bvwc(-1060705728));
		}
		aecm(handle);
	}

	/// <summary>
	/// Calls xtl on this stream before xur writes the whole array, so WriteAll differs from
	/// Append's empty-stream path only by that first call.
	/// </summary>
	public void WriteAll(byte[] data)
	{
		aeck();
		aecj().xtl(this);
		aecj().xur(this, data);
	}

	public void WriteAt(byte[] data, long position)
	{
		// Writes the full array, starting at offset 0 of data.
		WriteAt(data, position, 0, data.Length);
	}

	internal void WriteAt(byte[] data, long position, int offset, int count)
	{
		aeck();
		aecj().xur(this, data, position, offset, count);
	}

	public void Append(byte[] data)
	{
		aeck();
		// When aecp() reports content, xup is used to add the data. Otherwise xur writes it as the
		// initial content.
		if (aecp() > 0)
		{
			aecj().xup(this, data);
		}
		else
		{
			aecj().xur(this, data);
		}
	}

	public byte[] ReadAll()
	{
		aeck();
		return aecj().xuu(this);
	}

	public int ReadAt(byte[] buffer, long position, int count)
	{
		aeck();
		return aecj().xut(this, position, buffer, 0, count);
	}

	internal int ReadAt(byte[] buffer, long position, int offset, int count)
	{
		aeck();
		return aecj().xut(this, position, buffer, offset, count);
	}

	/// <summary>
	/// The buffer is sized to source.Length and cast to int, and a seekable source is rewound
	/// first. The bytes then replace the blob through WriteAll.
	/// </summary>
	public void WriteFrom(Stream source)
	{
		aeck();
		byte[] array = new byte[source.Length];
		if (source.CanSeek)
		{
			source.Seek(0L, SeekOrigin.Begin);
		}
		source.Read(array, 0, (int)source.Length);
		WriteAll(array);
	}

	public void Truncate(long length)
	{
		aecj().xuq(this, length);
	}
}
internal sealed partial class BidiTextProcessor
{
	private sealed partial class BracketState
	{
		private readonly char zbq;

		private readonly int zbs;

		private readonly BidiClass zbt;

		public BracketState(char symbol, TextRun2 run, int index, BidiClass direction)
		{
			zbq = symbol;
			zbr = run;
			zbs = index;
			zbt = direction;
		}

		public char GetSymbol()
		{
			return zbq;
		}

		public TextRun2 GetRun()
		{
			return zbr;
		}

		public int GetIndex()
		{
			return zbs;
		}

		public BidiClass GetDirection()
		{
			return zbt;
		}
	}

	private readonly ElementItem element;

	public BidiTextProcessor(ElementItem element)
	{
		this.element = element;
	}

	/// <summary>
	/// Creates a processor for one element and runs the split and link steps, plus the text
	/// rewrites when applyAll is true.
	/// </summary>
	public static void ApplyBidi(ElementItem element, bool applyAll)
	{
		new BidiTextProcessor(element).ApplyBidi(applyAll);
	}

	public static void ApplyBidiWhenNeeded(ElementItem element, bool applyAll)
	{
		new BidiTextProcessor(element).ApplyBidiWhenNeeded(applyAll);
	}

	/// <summary>
	/// Does nothing unless some character is right-to-left. Otherwise it sets the element flag
	/// through accb(true) before processing.
	/// </summary>
	private void ApplyBidiWhenNeeded(bool applyAll)
	{
		if (ContainsRightToLeft())
		{
			element.accb(true);
			ApplyBidi(applyAll);
		}
	}

	private bool ContainsRightToLeft()
	{
		foreach (TextRun2 item in EnumerateRuns(element))
		{
			for (int i = 0; i < item.kmi().Length; i++)
			{
				if (CharacterClass.bjre(item.kmi(), i))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Order matters. Splitting first gives each run a single bidi class, which every later step
	/// reads via kmd(). Linking then connects neighbours, and ShapeArabicRun reads those neighbours
	/// through klx and klz.
	/// </summary>
	private void ApplyBidi(bool applyAll)
	{
		SplitRuns();
		LinkRuns();
		if (applyAll)
		{
			ShapeArabicRuns();
			RemoveDirectionMarks();
			MirrorBrackets();
			ReverseNeutralRuns();
		}
	}

	private void SplitRuns()
	{
		foreach (External.Rendering.DocumentObjectModel.FormattedText item in EnumerateParagraphs(element))
		{
			for (TextElement3 current = item.Elements.Last2; current != null; current = current.ajux())
			{
				if (current is TextRun2 run)
				{
					SplitRun(run);
				}
			}
		}
	}

	/// <summary>
	/// Cuts the run once, at the first character whose class differs from the first character's.
	/// Low surrogates and nonspacing marks never start a cut, so surrogate pairs and combining
	/// marks stay with the preceding text. For example, three Latin letters followed by Hebrew
	/// split at index 3: the head keeps "abc" and the tail run is inserted after it.
	/// </summary>
	private static void SplitRun(TextRun2 run)
	{
		if (run.kmi().Length != 0)
		{
			run.kme(CharacterClass.bjrj(run.kmi(), 0));
			for (int i = 1; i < run.kmi().Length; i++)
			{
				if (!char.IsLowSurrogate(run.kmi()[i]))
				{
					BidiClass val = CharacterClass.bjrj(run.kmi(), i);
					if (val != BidiClass.NonspacingMark && val != run.kmd())
					{
						DrawingContainer dlt = run.amhz();
						TextRun2 idx = run;
						string txt = run.kmi().Substring(i);
						bool alwdTxtClr = false;
						IShapeNode txtClr = run.kmh();
						IShapeNode txtClr2;
						if (txtClr == null)
						{
							txtClr2 = null;
						}
						else
						{
							// The kmh object is split the same way as the text. The tail gets the
							// part from i, and the head is later cut to the range 0..i.
							IShapeNode split = MarkFactory.siz(txtClr, i);
							txtClr2 = split;
						}
						dlt.InsertAfter(idx, new TextRun2(txt, alwdTxtClr, txtClr2));
						run.kmj(run.kmi().Substring(0, i));
						run.bisc(run.kmh()?.__n107e45caa2feed22a9ef7063(0, i));
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds one chain of runs across top-level paragraphs and paragraphs inside TextGroup
	/// elements. dif elements are passed over without breaking the chain, and any other element
	/// type resets it.
	/// </summary>
	private void LinkRuns()
	{
		TextRun2 previous = null;
		using CircularList<TextElement3>.Enumerator2 enumerator = element.Elements.GetEnumerator3();
		while (enumerator.MoveNext())
		{
			TextElement3 current = enumerator.Current;
			switch (current)
			{
			case External.Rendering.DocumentObjectModel.FormattedText paragraph:
			{
				LinkRunsIn(paragraph, ref previous);
				continue;
			}
			case TextGroup group:
				using (CircularList<TextElement3>.Enumerator2 groupEnumerator = group.Elements.GetEnumerator3())
				{
					while (groupEnumerator.MoveNext())
					{
						if (groupEnumerator.Current is External.Rendering.DocumentObjectModel.FormattedText groupParagraph)
						{
							LinkRunsIn(groupParagraph, ref previous);
						}
					}
					continue;
				}
			case dif _:
				continue;
			}
			previous = null;
		}
	}

	/// <summary>
	/// Links each run to the one before it with kma and kly. Any non-run element inside the
	/// paragraph breaks the chain, so shaping never sees context across it.
	/// </summary>
	private static void LinkRunsIn(External.Rendering.DocumentObjectModel.FormattedText paragraph, ref TextRun2 previous)
	{
		using CircularList<TextElement3>.Enumerator2 enumerator = paragraph.Elements.GetEnumerator3();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current is TextRun2 run)
			{
				if (previous == null)
				{
					previous = run;
				}
				else
				{
					previous.kma(run);
					run.kly(previous);
					previous = run;
				}
			}
			else
			{
				previous = null;
			}
		}
	}

	private void ShapeArabicRuns()
	{
		foreach (TextRun2 item in EnumerateRuns(element))
		{
			if (item.kmd() == BidiClass.ArabicLetter)
			{
				item.kmj(ShapeArabicRun(item));
			}
		}
	}

	/// <summary>
	/// Removes from each run a string chosen by the run's class. Runs of other classes are left
	/// unchanged.
	/// </summary>
	private void RemoveDirectionMarks()
	{
		foreach (TextRun2 item in EnumerateRuns(element))
		{
			BidiClass bidiClass = item.kmd();
			if (bidiClass == BidiClass.LeftToRight)
			{
				item.kmj(item.kmi().Replace(StringTable.bvwc(-1060879480), string.Empty));
			}
			else if (bidiClass == BidiClass.RightToLeft)
			{
				item.kmj(item.kmi().Replace(StringTable.bvwc(-1060879487), string.Empty));
			}
			else if (bidiClass == BidiClass.BoundaryNeutral)
			{
				item.kmj(item.kmi().Replace(StringTable.bvwc(-1060879462), string.Empty));
			}
		}
	}

	/// <summary>
	/// Context comes from the last character of the linked previous run and the first character of
	/// the linked next run. A missing or empty neighbour leaves that side null.
	/// </summary>
	private static string ShapeArabicRun(TextRun2 run)
	{
		char? previousChar = null;
		char? nextChar = null;
		if (run.klx() != null && run.klx().kmi().Length > 0)
		{
			previousChar = run.klx().kmi()[run.klx().kmi().Length - 1];
		}
		if (run.klz() != null && run.klz().kmi().Length > 0)
		{
			nextChar = run.klz().kmi()[0];
		}
		return ArabicShaper.ShapeWithTrim(run.kmi(), previousChar, nextChar);
	}

	/// <summary>
	/// Only runs in paragraphs with RightToLeft set, and only runs whose class IsReversible
	/// accepts, have their text replaced by bxb.acpo.
	/// </summary>
	private void ReverseNeutralRuns()
	{
		foreach (External.Rendering.DocumentObjectModel.FormattedText item in EnumerateParagraphs(element))
		{
			using CircularList<TextElement3>.Enumerator2 enumerator = item.Elements.GetEnumerator3();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current is TextRun2 run && IsReversible(run.kmd()) && item.RightToLeft)
				{
					run.kmj(bxb.acpo(run.kmi()));
				}
			}
		}
	}

	/// <summary>
	/// Skipped unless element.acbr().sod() is true. The current direction starts as RightToLeft and
	/// follows the last strong run. Only OtherNeutral runs are scanned for brackets. Opening
	/// brackets are pushed to the front of the list with that direction. A closing bracket pairs
	/// with the most recent matching opening, and the pair is swapped unless both sides are
	/// LeftToRight. With "(" at index 2 and ")" at index 5 in a right-to-left context, position 2
	/// becomes ")" and position 5 becomes "(". The opening may lie in an earlier run.
	/// </summary>
	private void MirrorBrackets()
	{
		if (!element.acbr().sod())
		{
			return;
		}
		LinkedList<BracketState> linkedList = new LinkedList<BracketState>();
		BidiClass direction = BidiClass.RightToLeft;
		foreach (TextRun2 item in EnumerateRuns(element))
		{
			if (item.kmd() == BidiClass.LeftToRight || item.kmd() == BidiClass.RightToLeft || item.kmd() == BidiClass.ArabicLetter)
			{
				direction = item.kmd();
			}
			if (item.kmd() != BidiClass.OtherNeutral)
			{
				continue;
			}
			for (int i = 0; i < item.kmi().Length; i++)
			{
				char c = item.kmi()[i];
				if (CharacterClass.bjrl(c))
				{
					linkedList.AddFirst(new BracketState(c, item, i, direction));
					continue;
				}
				if (!CharacterClass.bjrm(c))
				{
					continue;
				}
				BracketState opening = FindOpeningBracket(linkedList, c);
				if (opening != null && (opening.GetDirection() != BidiClass.LeftToRight || direction != BidiClass.LeftToRight))
				{
					opening.GetRun().kmj(ReplaceChar(opening.GetRun().kmi(), opening.GetIndex(), c));
					item.kmj(ReplaceChar(item.kmi(), i, CharacterClass.bjrn(c)));
				}
			}
		}
	}

	/// <summary>
	/// The search runs from the newest entry, so the innermost matching opening wins and is
	/// removed. Non-matching openings in front of it stay in the list. An unmatched closing bracket
	/// returns null.
	/// </summary>
	private static BracketState FindOpeningBracket(LinkedList<BracketState> openings, char closing)
	{
		char c = CharacterClass.bjrn(closing);
		for (LinkedListNode<BracketState> linkedListNode = openings.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (linkedListNode.Value.GetSymbol() == c)
			{
				openings.Remove(linkedListNode);
				return linkedListNode.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a new string with one character replaced; index must lie within text.
	/// </summary>
	private static string ReplaceChar(string text, int index, char value)
	{
		char[] array = text.ToCharArray();
		array[index] = value;
		return new string(array);
	}

	private static bool IsReversible(BidiClass value)
	{
		if (value == BidiClass.EuropeanSeparator || value == BidiClass.EuropeanTerminator || value == BidiClass.CommonSeparator || value == BidiClass.WhiteSpace || value == BidiClass.OtherNeutral)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only the first non-whitespace character across all runs decides the result. Text that is
	/// empty or all whitespace returns false.
	/// </summary>
	public static bool StartsRightToLeft(ElementItem element)
	{
		foreach (TextRun2 item in EnumerateRuns(element))
		{
			for (int i = 0; i < item.kmi().Length; i++)
			{
				if (!char.IsWhiteSpace(item.kmi()[i]))
				{
					return CharacterClass.bjre(item.kmi(), i);
				}
			}
		}
		return false;
	}
}

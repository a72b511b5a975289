/*
 * Converts parts of a Word binary document (table property exceptions, OLE objects and the command
 * table) into XML, and supplies text and PDF layout helpers. The XML writers build or stream
 * elements from parsed records and ask the shared writer context or container for ids, package
 * parts and streams as they go. The layout helpers cover a border set with two extra inner sides,
 * a glyph stage that shifts covered glyph ids by a fixed delta, and a PDF object that registers
 * its own factory. The largest part walks a laid-out text line's glyphs in visual order and merges
 * runs that share a decoration key and sit on one line into underline-style decorations split by
 * colour.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Xml;

/// <summary>
/// Gathers table property children into one properties element and emits it only if something was
/// added, so records with no recognised modifiers write nothing.
/// </summary>
internal sealed class TablePropertyWriter : XmlAttributeWriterBase, IWriter<External.Office.Doc.TablePropertyExceptions>
{
	private DocxWriterContext context;

	private XmlElement propertiesElement;

	/// <summary>
	/// Added inside propertiesElement at the end of Write, but only once it has child nodes.
	/// </summary>
	private XmlElement nestedElement;

	private External.Office.Doc.CharacterPropertyExceptions characterProperties;

	public TablePropertyWriter(XmlWriter a, DocxWriterContext b, External.Office.Doc.CharacterPropertyExceptions c) : base(a)
	{
		// Both elements are created in the base class's document with the same prefix and
		// namespace, and stay detached until Write appends or writes them.
		propertiesElement = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865409168), ResourceStrings.GetString(-1865396802));
		nestedElement = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865409179), ResourceStrings.GetString(-1865396802));
		characterProperties = c;
		context = b;
	}

	public void Write(External.Office.Doc.TablePropertyExceptions a)
	{
		RevisionMark revisionMark = new RevisionMark(characterProperties);
		// A deletion mark is added as the first child, ahead of any modifier output, and its id
		// comes from the shared context so each mark gets the context's next value.
		if (characterProperties != null && revisionMark.Kind == RevisionMark.RevisionKind.Deleted)
		{
			XmlElement xmlElement = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865398465), ResourceStrings.GetString(-1865396802));
			XmlAttribute xmlAttribute = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865399963), ResourceStrings.GetString(-1865396802));
			xmlAttribute.Value = context.NextId().ToString();
			xmlElement.Attributes.Append(xmlAttribute);
			propertiesElement.AppendChild(xmlElement);
		}
		// Modifiers are handled in grpprl order, which sets the child order; opcodes without a
		// case are ignored.
		foreach (External.Office.Doc.SinglePropertyModifier item in a.grpprl)
		{
			External.Office.Doc.SinglePropertyModifier.OperationCode opCode = item.OpCode;
			switch (opCode)
			{
			case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTTableHeader:
			{
				// The header element is written only when the first argument byte is one; any
				// other value writes nothing.
				if (DataReaderHelpers.IsOne(item.Arguments[0]))
				{
					XmlElement xmlElement6 = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865409193), ResourceStrings.GetString(-1865396802));
					propertiesElement.AppendChild(xmlElement6);
				}
				break;
			}
			case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTWidthAfter:
			{
				XmlElement xmlElement3 = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865409209), ResourceStrings.GetString(-1865396802));
				XmlAttribute xmlAttribute4 = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865396802));
				// The width is the 16-bit value at argument offset 1, skipping the leading byte;
				// unlike width-before, it is written even when zero.
				xmlAttribute4.Value = BitConverter.ToInt16(item.Arguments, 1).ToString();
				xmlElement3.Attributes.Append(xmlAttribute4);
				XmlAttribute xmlAttribute5 = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865396802));
				xmlAttribute5.Value = ResourceStrings.GetString(-1865404542);
				xmlElement3.Attributes.Append(xmlAttribute5);
				propertiesElement.AppendChild(xmlElement3);
				break;
			}
			case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTWidthBefore:
			{
				// Same layout as width-after, but a zero width produces no element.
				short num2 = BitConverter.ToInt16(item.Arguments, 1);
				if (num2 != 0)
				{
					XmlElement xmlElement2 = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865409206), ResourceStrings.GetString(-1865396802));
					XmlAttribute xmlAttribute2 = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865396802));
					xmlAttribute2.Value = num2.ToString();
					xmlElement2.Attributes.Append(xmlAttribute2);
					XmlAttribute xmlAttribute3 = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865396802));
					xmlAttribute3.Value = ResourceStrings.GetString(-1865404542);
					xmlElement2.Attributes.Append(xmlAttribute3);
					propertiesElement.AppendChild(xmlElement2);
				}
				break;
			}
			case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTDyaRowHeight:
			{
				XmlElement xmlElement4 = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865409092), ResourceStrings.GetString(-1865396802));
				XmlAttribute xmlAttribute6 = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802));
				XmlAttribute xmlAttribute7 = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865409107), ResourceStrings.GetString(-1865396802));
				// The sign of the height chooses the rule attribute and the magnitude is written:
				// 360 gives value 360 with the first rule string, while -360 or 0 gives 360 or 0
				// with the second.
				short num = BitConverter.ToInt16(item.Arguments, 0);
				if (num > 0)
				{
					xmlAttribute7.Value = ResourceStrings.GetString(-1865406232);
				}
				else
				{
					xmlAttribute7.Value = ResourceStrings.GetString(-1865406236);
					num = (short)(num * -1);
				}
				xmlAttribute6.Value = num.ToString();
				xmlElement4.Attributes.Append(xmlAttribute6);
				xmlElement4.Attributes.Append(xmlAttribute7);
				propertiesElement.AppendChild(xmlElement4);
				break;
			}
			// Both can't-split opcodes map to the same element through the base WriteElement
			// helper.
			case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTFCantSplit:
			case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTFCantSplit90:
				WriteElement(propertiesElement, item, ResourceStrings.GetString(-1865409135), true);
				break;
			case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTIpgp:
				// The value is the signed 32-bit integer in the first four argument bytes, written
				// in decimal.
				AddElement(propertiesElement, ResourceStrings.GetString(-1865405729), BitConverter.ToInt32(item.Arguments, 0).ToString(), true);
				break;
			}
		}
		if (nestedElement.ChildNodes.Count > 0)
		{
			propertiesElement.AppendChild(nestedElement);
		}
		// Attributes are checked as well as children, so an element that only carries attributes
		// is still written.
		if (propertiesElement.ChildNodes.Count > 0 || propertiesElement.Attributes.Count > 0)
		{
			propertiesElement.WriteTo(writer);
		}
	}
}

/// <summary>
/// Writes one OLE object element, either as a relationship to a linked target or as a new embedded
/// package part filled with the object's storage streams.
/// </summary>
internal sealed class OleObjectWriter : XmlDocumentWriterBase, IWriter<External.Office.Doc.OleObject>
{
	private KeyedBase container;

	private External.Office.Doc.WordDocument wordDocument;

	private External.Office.Doc.PictureDescriptor pictureDescriptor;

	public OleObjectWriter(XmlWriter a, External.Office.Doc.WordDocument b, KeyedBase c, External.Office.Doc.PictureDescriptor d) : base(a)
	{
		container = c;
		wordDocument = b;
		pictureDescriptor = d;
	}

	public void Write(External.Office.Doc.OleObject a)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1865225308), ResourceStrings.GetString(-1865405476), ResourceStrings.GetString(-1865404112));
		// The clipboard format is matched against three fixed strings to choose the kind of
		// embedded part; anything else, null included, falls to Other. The choice is only used in
		// the embedded branch.
		OfficeFileItem.OfficeAppKind imageFormat;
		if (a.ClipboardFormat == ResourceStrings.GetString(-1865405492))
		{
			imageFormat = OfficeFileItem.OfficeAppKind.Excel;
		}
		else if (a.ClipboardFormat == ResourceStrings.GetString(-1865405904))
		{
			imageFormat = OfficeFileItem.OfficeAppKind.Word;
		}
		else if (a.ClipboardFormat == ResourceStrings.GetString(-1865405920))
		{
			imageFormat = OfficeFileItem.OfficeAppKind.Powerpoint;
		}
		else
		{
			imageFormat = OfficeFileItem.OfficeAppKind.Other;
		}
		if (a.fLinked)
		{
			// If the link does not parse as a relative or absolute URI, none of the link
			// attributes are written, yet the element is still completed below.
			if (Uri.TryCreate(a.Link, UriKind.RelativeOrAbsolute, out Uri result))
			{
				// The relationship returned by the container supplies the name written as the
				// relationship attribute.
				PackageRelationship relationship = container.bszi(ResourceStrings.GetString(-1865388105), result);
				writer.WriteAttributeString(ResourceStrings.GetString(-1865225269), ResourceStrings.GetString(-1865399963), ResourceStrings.GetString(-1865399956), relationship.GetName());
				writer.WriteAttributeString(ResourceStrings.GetString(-1865392051), ResourceStrings.GetString(-1865405925));
				// The update mode is written as the enum member's name.
				writer.WriteAttributeString(ResourceStrings.GetString(-1865405952), a.UpdateMode.ToString());
			}
		}
		else
		{
			// The container creates a part of the chosen kind; its cglk value fills the same
			// attribute the linked branch uses, and the storage is then written into that part.
			OfficeFileItem fileItem = container.ryy(imageFormat);
			writer.WriteAttributeString(ResourceStrings.GetString(-1865225269), ResourceStrings.GetString(-1865399963), ResourceStrings.GetString(-1865399956), fileItem.cglk());
			writer.WriteAttributeString(ResourceStrings.GetString(-1865392051), ResourceStrings.GetString(-1865405825));
			WriteEmbeddedObject(a, fileItem);
		}
		// The program attribute is left out when empty or when it contains a fixed substring.
		if (!string.IsNullOrEmpty(a.Program) && !a.Program.Contains(ResourceStrings.GetString(-1865222839)))
		{
			writer.WriteAttributeString(ResourceStrings.GetString(-1865405853), a.Program);
		}
		if (pictureDescriptor.ShapeContainer != null)
		{
			// The shape container's hash code, as decimal text, is the value written when a shape
			// container is present.
			writer.WriteAttributeString(ResourceStrings.GetString(-1865405866), pictureDescriptor.ShapeContainer.GetHashCode().ToString());
		}
		writer.WriteAttributeString(ResourceStrings.GetString(-1865405864), ResourceStrings.GetString(-1865405769));
		writer.WriteAttributeString(ResourceStrings.GetString(-1865405767), a.ObjectId);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Builds a compound storage, copies every stream of the object into it by name, and writes it
	/// to the part's stream. All streams must be added before storage.Write runs.
	/// </summary>
	private void WriteEmbeddedObject(External.Office.Doc.OleObject a, OfficeFileItem b)
	{
		gdf storage = new gdf();
		// The class id is set unless the program name starts with a fixed prefix; a null or empty
		// program always sets it.
		if (string.IsNullOrEmpty(a.Program) || !a.Program.StartsWith(ResourceStrings.GetString(-1865405782)))
		{
			storage.GetDocument().bkdi(a.ClassId);
		}
		foreach (string key in a.Streams.Keys)
		{
			storage.GetDocument().bkdg(key, a.Streams[key]);
		}
		storage.Write(b.cglg());
	}
}

/// <summary>
/// Border set that keeps the horizontal and vertical inner borders in its own fields and leaves the
/// other six sides to the base class.
/// </summary>
internal sealed class BorderPair : BorderSet
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BorderLine horizontalBorder;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BorderLine verticalBorder;

	/// <summary>
	/// Shared enumeration order of all eight sides returned by GetSides; the base class iterates
	/// sides in this order.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BorderSide3[] sides = new BorderSide3[8]
	{
		BorderSide3.Left,
		BorderSide3.Top,
		BorderSide3.Right,
		BorderSide3.Bottom,
		BorderSide3.DiagonalDown,
		BorderSide3.DiagonalUp,
		BorderSide3.Horizontal,
		BorderSide3.Vertical
	};

	/// <summary>
	/// Routes Horizontal and Vertical to the local fields; every other side reads and writes the
	/// base storage.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override BorderLine this[BorderSide3 a]
	{
		get
		{
			switch (a)
			{
			case BorderSide3.Horizontal:
				return GetHorizontalBorder();
			case BorderSide3.Vertical:
				return GetVerticalBorder();
			default:
				return base[a];
			}
		}
		set
		{
			switch (a)
			{
			case BorderSide3.Horizontal:
				SetHorizontalBorder(value);
				break;
			case BorderSide3.Vertical:
				SetVerticalBorder(value);
				break;
			default:
				base[a] = value;
				break;
			}
		}
	}

	public BorderLine GetHorizontalBorder()
	{
		return horizontalBorder;
	}

	public void SetHorizontalBorder(BorderLine a)
	{
		horizontalBorder = a;
	}

	public BorderLine GetVerticalBorder()
	{
		return verticalBorder;
	}

	public void SetVerticalBorder(BorderLine a)
	{
		verticalBorder = a;
	}

	[SpecialName]
	protected override IEnumerable<BorderSide3> GetSides()
	{
		// The same static array instance is returned on every call, so callers must not modify it.
		return sides;
	}
}

internal sealed class DefaultTableCellPolicy : wb
{
	/// <summary>
	/// Fixes every base constructor argument and adds no state of its own.
	/// </summary>
	internal DefaultTableCellPolicy()
		: base(CharClassifier.LineFeedBytes, 7, true, false, false, true, false, false)
	{
	}
}

/// <summary>
/// Glyph substitution stage that adds a fixed 16-bit delta to any glyph id found in its coverage
/// table.
/// </summary>
internal sealed class ShiftedIndexModifier : LayoutStage
{
	private readonly ushort delta;

	private readonly CoverageTable coverage;

	/// <summary>
	/// Reads a coverage offset and then the delta; the offset is relative to b, the start of this
	/// subtable, so b + offset locates the coverage table.
	/// </summary>
	public static ShiftedIndexModifier Create(BigEndianReader a, long b, EffectContext c)
	{
		ushort offset = a.ReadUInt16Value();
		ushort delta = a.ReadEnumUInt16();
		CoverageTable coverage = CoverageTable.biit(a, b + offset);
		return new ShiftedIndexModifier(delta, coverage, c);
	}

	private ShiftedIndexModifier(ushort a, CoverageTable b, EffectContext c)
		: base(c)
	{
		delta = a;
		coverage = b;
	}

	public override bool TryPlace(GlyphContext a, GlyphLayoutReader b, GlyphSequence c, CaptureSet d, int e, int f)
	{
		// Only the glyph at index e is examined; glyph id 0 is never substituted.
		ushort num = c[e].aakb();
		if (num == 0)
		{
			return false;
		}
		if (coverage.__n805ffe8a64dbecce18c0a7f9(num) > -1)
		{
			// The sum is cast back to 16 bits, so it wraps: glyph 10 with delta 5 becomes 15, and
			// with delta 65535 becomes 9, which is how a negative shift is stored.
			c.boyh(e, (ushort)(num + delta));
			return true;
		}
		return false;
	}
}

/// <summary>
/// Streams the command table XML into a package part reached through the context's styles chain:
/// key map entries first, then an optional custom toolbar reference.
/// </summary>
internal sealed class CommandTableWriter : XmlDocumentWriterBase, IWriter<External.Office.Doc.CommandTable>
{
	private External.Office.Doc.CommandTable commandTable;

	private DocxWriterContext context;

	/// <summary>
	/// The XmlWriter wraps the part stream from the styles chain, so nothing reaches that stream
	/// until Write flushes.
	/// </summary>
	public CommandTableWriter(DocxWriterContext a)
		: base(System.Xml.XmlWriter.Create(a.GetStyles().blrt().cfjb().cglg(), a.GetXmlSettings()))
	{
		context = a;
	}

	public void Write(External.Office.Doc.CommandTable a)
	{
		// Kept so WriteKeyMapEntry can look up macro names; it must be set before any entry is
		// written.
		commandTable = a;
		writer.WriteStartElement(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865399575), ResourceStrings.GetString(-1865399585));
		writer.WriteStartElement(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865400044), ResourceStrings.GetString(-1865399585));
		// The key map container is always written, even when there are no entries.
		for (int i = 0; i < a.KeyMapEntries.Count; i++)
		{
			WriteKeyMapEntry(a.KeyMapEntries[i]);
		}
		writer.WriteEndElement();
		if (a.CustomToolbars != null)
		{
			writer.WriteStartElement(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865400058), ResourceStrings.GetString(-1865399585));
			WriteCustomToolbars(a.CustomToolbars);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.Flush();
	}

	/// <summary>
	/// Writes a reference element carrying the toolbar part's cglk value, then copies the raw
	/// toolbar bytes into that part's stream unchanged.
	/// </summary>
	private void WriteCustomToolbars(External.Office.Doc.CustomToolbarWrapper a)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865399945), ResourceStrings.GetString(-1865399585));
		writer.WriteAttributeString(ResourceStrings.GetString(-1865225269), ResourceStrings.GetString(-1865399963), ResourceStrings.GetString(-1865399956), context.GetStyles().blrt().cfjb().bfgq().cglk());
		writer.WriteEndElement();
		context.GetStyles().blrt().cfjb().bfgq().cglg()
			.Write(a.RawBytes, 0, a.RawBytes.Length);
	}

	private void WriteKeyMapEntry(External.Office.Doc.KeyMapEntry a)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865399918), ResourceStrings.GetString(-1865399585));
		// The key code is written only when positive, formatted through a fixed format string.
		if (a.kcm1 > 0)
		{
			writer.WriteAttributeString(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865399931), ResourceStrings.GetString(-1865399585), string.Format(ResourceStrings.GetString(-1865399820), a.kcm1));
		}
		// The macro element is written only when a parameter exists and its macro index is found
		// in MacroNames; otherwise the entry has no child.
		if (a.paramCid != null && commandTable.MacroNames.TryGetValue(a.paramCid.ibstMacro, out var value))
		{
			writer.WriteStartElement(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865399833), ResourceStrings.GetString(-1865399585));
			writer.WriteAttributeString(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865399829), ResourceStrings.GetString(-1865399585), value);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}

/// <summary>
/// PDF object with a fixed subtype and kind flag, zero size and an empty transform step; its static
/// constructor registers a factory so instances can be rebuilt from an existing dictionary.
/// </summary>
internal sealed class LayoutShape : PdfObjectBase
{
	[Serializable]
	private sealed class FactoryHolder
	{
		public static readonly FactoryHolder Instance = new FactoryHolder();

		internal LayoutShape Create(PdfDictionary a)
		{
			return new LayoutShape(a);
		}
	}

	static LayoutShape()
	{
		// Registration runs once, when the type is first used, and wraps the holder's Create in a
		// delegate that the factory can call for any dictionary.
		DataSource2.bnmd(TypeFactory.axri<LayoutShape>(new Func<PdfDictionary, LayoutShape>(FactoryHolder.Instance.Create)));
	}

	private LayoutShape(PdfDictionary a)
		: base(a)
	{
	}

	/// <summary>
	/// New instances start from a fresh dictionary; the initialisation call then applies the base
	/// setup and sets the PS kind.
	/// </summary>
	internal static LayoutShape Create()
	{
		LayoutShape shape = new LayoutShape(DecodeContext2.cwbs().cwbu());
		shape.__n261a26a857acbe9fc60148c4();
		return shape;
	}

	internal override void __n261a26a857acbe9fc60148c4()
	{
		base.__n261a26a857acbe9fc60148c4();
		SetKind(AccessFlags.PS);
	}

	[SpecialName]
	internal override string GetSubtype()
	{
		return ResourceStrings.GetString(-1865303617);
	}

	[SpecialName]
	internal override AccessFlags GetKind()
	{
		// The kind is read and written through the same radio-value helper arguments, so GetKind
		// and SetKind stay consistent.
		return AnnotationExtensions.GetRadioValue(this, true, false, AccessFlags.PS);
	}

	[SpecialName]
	internal override void SetKind(AccessFlags a)
	{
		AnnotationExtensions.SetRadioValue(this, a, true, false, AccessFlags.PS);
	}

	private protected override Element7 RenderTo(ContentStream2 a, SaveOptionsFactory b)
	{
		return a.csks().cpxn(this, ContentId.arum);
	}

	/// <summary>
	/// Builds a one-page document whose page box is the unit rectangle after b.byjr, using its
	/// left, top, right and bottom edges.
	/// </summary>
	internal override PdfDocument2 CreateChild(ContentId a, Matrix b, IPageSource c)
	{
		PdfDocument2 pdfDocument = new PdfDocument2();
		PdfPage page = pdfDocument.ctrp().afdy();
		DoubleRect rect = new DoubleRect(0.0, 0.0, 1.0, 1.0);
		b.byjr(ref rect);
		page.assl(rect.X, rect.Y, rect.GetRight(), rect.GetBottom());
		return pdfDocument;
	}

	[SpecialName]
	private protected override PageDimensions GetSize()
	{
		return new PageDimensions(0.0, 0.0);
	}

	private protected override void __n7c316edea8eb9b7efe22aaa0(ref Matrix a)
	{
	}

	/// <summary>
	/// Drawing only assigns matrix b to the content element found for this object; nothing else is
	/// emitted.
	/// </summary>
	private protected override void Draw(AnchoredShape a, in Matrix b)
	{
		a.csks().cpxj().csks().cpxn(this, ContentId.arum)
			.qhk = b;
	}
}

/// <summary>
/// Builds decoration rectangles for a text line, with a subclass choosing which key a run uses and
/// how the offset and thickness are found. Build feeds glyph positions and runs through MoveTo,
/// ApplyRun and Advance; Flush turns the pending span into an UnderlineDecoration.
/// </summary>
internal abstract class LineSegmentBuilder
{
	/// <summary>
	/// Uses the bcph key, requires the same font and a start within 0.01 of the pending end, and
	/// takes its metrics once per font.
	/// </summary>
	private sealed class BackwardStrategy : LineSegmentBuilder
	{
		public BackwardStrategy()
		{
		}

		private protected override ResourceKey SelectRun(FontDescriptor a)
		{
			return a.bcph();
		}

		private protected override bool IsSameLine(Vector2 a, TextFont b, Vector2 c, TextFont d)
		{
			return MatrixExtensions.IsWithinDistance(c, a, 0.01f) && d == b;
		}

		private protected override bool CompleteSegment(double a)
		{
			// SetBox sets thickness to -1 on a font change, so metrics are computed only on the
			// first flush after the change.
			if (thickness < 0.0)
			{
				GetMetrics(GetBox(), out offset, out thickness);
			}
			// Returning false keeps offset and thickness across flushes instead of zeroing them.
			return false;
		}

		private protected override void SetBox(TextFont a)
		{
			base.SetBox(a);
			thickness = -1.0;
		}

		/// <summary>
		/// Offset and thickness scale with font size; when svm is non-null the offset moves down by
		/// half the thickness. Factors 0.1 and 0.05 at size 20 give offset 2, thickness 1, then
		/// offset 2.5.
		/// </summary>
		private static void GetMetrics(TextFont a, out double b, out double c)
		{
			LocalizedNamedItem item = a.GetSpec().svr();
			b = (double)item.Component8() * a.GetSize();
			c = (double)item.Component9() * a.GetSize();
			if (a.GetSpec().svm() != null)
			{
				b += c / 2.0;
			}
		}
	}

	/// <summary>
	/// Uses the bcpf key and averages offset and thickness over the span, weighting each font by
	/// the width drawn in it.
	/// </summary>
	private sealed class ForwardStrategy : LineSegmentBuilder
	{
		private double offsetStep;

		private double thicknessStep;

		public ForwardStrategy()
		{
		}

		private protected override ResourceKey SelectRun(FontDescriptor a)
		{
			return a.bcpf();
		}

		private protected override bool IsSameLine(Vector2 a, TextFont b, Vector2 c, TextFont d)
		{
			// Font is ignored here: the X positions must match within 0.01 and the new Y must not
			// be above the pending one.
			if (Math.Abs(c.X - a.X) < 0.01f && c.Y >= a.Y)
			{
				return true;
			}
			return false;
		}

		private protected override bool CompleteSegment(double a)
		{
			// Turns the width-weighted sums into averages: 30 units at offset 2 plus 10 at offset
			// 4 give (60 + 40) / 40 = 2.5. A zero width gives NaN, but no piece is recorded then
			// and Flush zeroes both values.
			offset /= a;
			thickness /= a;
			return true;
		}

		private protected override void SetBox(TextFont a)
		{
			base.SetBox(a);
			thicknessStep = -1.0;
		}

		private protected override void Advance(double a)
		{
			base.Advance(a);
			// Sums grow only while a decoration key is active, so undecorated widths do not dilute
			// the average.
			if (GetRun() != null)
			{
				if (thicknessStep < 0.0)
				{
					GetMetrics(GetBox(), out offsetStep, out thicknessStep);
				}
				offset += offsetStep * a;
				thickness += thicknessStep * a;
			}
		}

		private static void GetMetrics(TextFont a, out double b, out double c)
		{
			LocalizedNamedItem item = a.GetSpec().svr();
			b = (double)item.Component6() * a.GetSize();
			c = (double)item.Component7() * a.GetSize();
			if (a.GetSpec().svm() != null)
			{
				b += c / 2.0;
			}
		}
	}

	/// <summary>
	/// Start of the pending span, moved right past each flushed span.
	/// </summary>
	private Vector2 position;

	private TextFont font;

	/// <summary>
	/// Colour of the current glyph run, set by MoveTo and used to resolve key colours.
	/// </summary>
	private ColorValue2 baseColor;

	/// <summary>
	/// Colour of the piece between segmentStart and width.
	/// </summary>
	private ColorValue2 currentColor;

	private ResourceKey currentKey;

	private double baseline;

	/// <summary>
	/// Advance accumulated since the last flush.
	/// </summary>
	private double width;

	/// <summary>
	/// Width at which the current colour piece began.
	/// </summary>
	private double segmentStart;

	private protected double offset;

	private protected double thickness;

	/// <summary>
	/// Colour pieces of the pending decoration, cleared after each flush.
	/// </summary>
	private readonly List<UnderlineDecoration.DecorationSegment> segments = new List<UnderlineDecoration.DecorationSegment>();

	private readonly List<UnderlineDecoration> decorations = new List<UnderlineDecoration>();

	protected LineSegmentBuilder()
	{
	}

	private protected abstract ResourceKey SelectRun(FontDescriptor a);

	private protected abstract bool IsSameLine(Vector2 a, TextFont b, Vector2 c, TextFont d);

	private protected abstract bool CompleteSegment(double a);

	private protected TextFont GetBox()
	{
		return font;
	}

	private protected ResourceKey GetRun()
	{
		return currentKey;
	}

	public static UnderlineDecoration[] CollectForwardLines(TextLine a)
	{
		// A quick scan of the line avoids building anything when no run carries the key.
		if (!HasForwardDecoration(a))
		{
			return new UnderlineDecoration[0];
		}
		return new ForwardStrategy().Build(a);
	}

	public static UnderlineDecoration[] CollectBackwardLines(TextLine a)
	{
		if (!HasBackwardDecoration(a))
		{
			return new UnderlineDecoration[0];
		}
		return new BackwardStrategy().Build(a);
	}

	private static bool HasForwardDecoration(TextLine a)
	{
		int num = a.StartIndex();
		// The scan stops before the trailing characters, matching the range Build draws.
		int num2 = a.StartIndex() + a.Length() - a.TrailingLength();
		while (num < num2)
		{
			TextRun2 textRun = a.GetParagraphProperties().bjml(num);
			if (textRun.azlj().bcpf() != null)
			{
				return true;
			}
			// Runs are visited by stepping the index by each run's length.
			num += textRun.azlh();
		}
		return false;
	}

	private static bool HasBackwardDecoration(TextLine a)
	{
		int num = a.StartIndex();
		int num2 = a.StartIndex() + a.Length() - a.TrailingLength();
		while (num < num2)
		{
			TextRun2 textRun = a.GetParagraphProperties().bjml(num);
			if (textRun.azlj().bcph() != null)
			{
				return true;
			}
			num += textRun.azlh();
		}
		return false;
	}

	private UnderlineDecoration[] Build(TextLine a)
	{
		baseline = a.Baseline();
		int num = a.StartIndex() + a.Length() - a.TrailingLength();
		// Glyphs are visited in the line's run order. For runs whose font reports bzdy, characters
		// go forward from the glyph start; otherwise X is moved left by the run width and
		// characters go backward from the end.
		foreach (int item in a.GetRunOrder().GetEnumerator())
		{
			Glyph glyph = a[item];
			TextRun4 textRun = glyph.bdge();
			int length = glyph.bdfz();
			if (textRun.Font.caxe() == TextRun4.ivt.bzdy)
			{
				Vector2 glyphPosition = glyph.bdgb();
				MoveTo(glyphPosition, textRun.Font.cawy(), textRun.Font.caxc());
				int num2 = glyph.bdfy();
				int num3 = 0;
				TextRun4.RunLengthEnumerator enumerator = textRun.GetRunEnumerator();
				while (length > 0)
				{
					int a2;
					// Finds how many characters from num2 share one key, applies that key, and
					// consumes that many characters.
					ResourceKey key = GetForwardRun(a.GetParagraphProperties(), num2, length, out a2);
					ApplyRun(key);
					length -= a2;
					while (a2 > 0 && enumerator.MoveNext())
					{
						IntPair current = enumerator.Current;
						// Only characters before the trailing part add width, so trailing
						// characters are never decorated.
						if (num2 < num)
						{
							if (key != null && key.IsFlagged())
							{
								int codePoint = Utf16Helper.xxz(a.GetParagraphProperties().bjmh(), num2, out _, out bool isValid);
								// For a flagged key, a whitespace character switches to no key,
								// which closes the span at the space; the next visible character
								// reapplies the key.
								ApplyRun(isValid && TextCharacters.IsWhiteSpaceCodePoint(codePoint) ? null : key);
							}
							Advance(textRun.GetWidthRange(num3, current.GetSecond()));
						}
						// Each pair advances the character index by its first value and the run's
						// glyph index by its second.
						num2 += current.GetFirst();
						num3 += current.GetSecond();
						a2 -= current.GetFirst();
					}
				}
				continue;
			}
			Vector2 position2 = glyph.bdgb();
			position2.X -= (float)textRun.GetWidth();
			MoveTo(position2, textRun.Font.cawy(), textRun.Font.caxc());
			int num5 = glyph.bdfy() + glyph.bdfz();
			IntPair span = textRun.GetSpan();
			int num6 = span.GetSecond();
			TextRun4.ReverseRunLengthEnumerator reverseEnumerator = textRun.GetReverseRunEnumerator();
			while (length > 0)
			{
				int a3;
				ResourceKey key2 = GetBackwardRun(a.GetParagraphProperties(), num5, length, out a3);
				ApplyRun(key2);
				length -= a3;
				while (a3 > 0 && reverseEnumerator.MoveNext())
				{
					IntPair current3 = reverseEnumerator.Current;
					// Here num5 is an end position, so the test is <= and the code point is read
					// at num5 minus the cluster's characters.
					if (num5 <= num)
					{
						if (key2 != null && key2.IsFlagged())
						{
							int codePoint2 = Utf16Helper.xxz(a.GetParagraphProperties().bjmh(), num5 - current3.GetFirst(), out _, out bool isValid2);
							ApplyRun(isValid2 && TextCharacters.IsWhiteSpaceCodePoint(codePoint2) ? null : key2);
						}
						Advance(textRun.GetWidthRange(num6 - current3.GetSecond(), current3.GetSecond()));
					}
					num5 -= current3.GetFirst();
					num6 -= current3.GetSecond();
					a3 -= current3.GetFirst();
				}
			}
		}
		// Closes whatever decoration is still pending at the end of the line.
		Flush(null);
		return decorations.ToArray();
	}

	/// <summary>
	/// Merges consecutive runs whose selected key compares equal and clamps the count to c: with b
	/// 10, c 8 and two matching runs of 5 and 6, d becomes 11 and is clamped to 8.
	/// </summary>
	private ResourceKey GetForwardRun(LayoutSettings3 a, int b, int c, out int d)
	{
		ResourceKey result = null;
		d = 0;
		int num = b;
		int num2 = b + c;
		while (num < num2)
		{
			TextRun2 textRun = a.bjml(num);
			if (num == b)
			{
				result = SelectRun(textRun.azlj());
				d = textRun.azlh();
			}
			else
			{
				if (SelectRun(textRun.azlj()) != result)
				{
					break;
				}
				d += textRun.azlh();
			}
			num += textRun.azlh();
		}
		if (d > c)
		{
			d = c;
		}
		return result;
	}

	/// <summary>
	/// Mirrors GetForwardRun, walking back from b with bjmm and stopping once it passes b - c.
	/// </summary>
	private ResourceKey GetBackwardRun(LayoutSettings3 a, int b, int c, out int d)
	{
		ResourceKey result = null;
		d = 0;
		int num = b;
		int num2 = num;
		// num is fixed at b, so only the first run visited sets result and the rest are compared
		// to it.
		while (num2 > b - c)
		{
			TextRun2 textRun = a.bjmm(num2);
			if (num2 == num)
			{
				result = SelectRun(textRun.azlj());
				d = textRun.azlh();
			}
			else
			{
				if (SelectRun(textRun.azlj()) != result)
				{
					break;
				}
				d += textRun.azlh();
			}
			num2 -= textRun.azlh();
		}
		if (d > c)
		{
			d = c;
		}
		return result;
	}

	/// <summary>
	/// Positions the builder at a glyph run. With no font yet, or no active key, the span restarts
	/// at a. With an active key, a glyph that does not continue from the pending end flushes the
	/// span; otherwise a colour change splits a piece when the target's aykd() is true.
	/// </summary>
	private void MoveTo(Vector2 a, TextFont b, ColorValue2 c)
	{
		if (font == null)
		{
			position = a;
		}
		else if (currentKey != null)
		{
			Vector2 g = position;
			g.X += (float)width;
			if (!IsSameLine(g, font, a, b))
			{
				Flush(null);
				position = a;
			}
			else if (currentKey.GetTarget().chad().aykd() && c != currentColor)
			{
				ChangeColor(c);
			}
		}
		else
		{
			position = a;
			width = 0.0;
		}
		// SetBox is called only when the font changes, so the subclasses reset their cached
		// metrics only then.
		if (b != font)
		{
			SetBox(b);
		}
		baseColor = c;
	}

	/// <summary>
	/// An equal key only updates the colour of the next piece; a different key, null included,
	/// flushes and starts the new one.
	/// </summary>
	private void ApplyRun(ResourceKey a)
	{
		if (currentKey != null && currentKey.Matches(a))
		{
			ColorValue2 color = a.ResolveOr(baseColor);
			if (color != currentColor)
			{
				ChangeColor(color);
			}
		}
		else
		{
			Flush(a);
		}
	}

	private void ChangeColor(ColorValue2 a)
	{
		// Closes the piece from segmentStart to width in the old colour when it is non-empty: with
		// width 30 and segmentStart 12, an 18-unit piece is added.
		double num = width - segmentStart;
		if (num > 0.0)
		{
			segments.Add(new UnderlineDecoration.DecorationSegment(currentColor, num));
			segmentStart = width;
		}
		currentColor = a;
	}

	/// <summary>
	/// Finishes the pending decoration, if any, and makes a the current key. The final piece is
	/// closed in the next key's colour, or in ayjw when there is none.
	/// </summary>
	private void Flush(ResourceKey a)
	{
		if (currentKey != null)
		{
			ChangeColor((a != null) ? a.ResolveOr(baseColor) : ColorValue2.ayjw);
			bool num = CompleteSegment(width);
			if (segments.Count > 0)
			{
				UnderlineDecoration.DecorationSegment segment = segments[0];
				segments.RemoveAt(0);
				double num2 = UnderlineDecoration.ScaleForStyle(currentKey.GetKind(), thickness, currentKey.GetTarget().chae());
				// Y is measured from the line baseline, less the run's Y and the offset; the
				// height is the larger of the measured thickness and the style-scaled value. The
				// width is that of the first piece, and any later pieces are passed in the array.
				Bounds bounds = new Bounds(position.X, baseline - (double)position.Y - offset, segment.GetWidth(), Math.Max(thickness, num2));
				UnderlineDecoration.DecorationSegment[] array = (segments.Count != 0) ? segments.ToArray() : null;
				decorations.Add(new UnderlineDecoration(currentKey.GetTarget().chap(segment.GetShape(), num2), currentKey.GetKind(), bounds, array));
				segments.Clear();
			}
			// Only strategies that return true zero offset and thickness, so each span starts new
			// sums.
			if (num)
			{
				offset = 0.0;
				thickness = 0.0;
			}
		}
		else if (a != null)
		{
			// With no span pending, only the new key's colour is prepared.
			currentColor = a.ResolveOr(baseColor);
		}
		currentKey = a;
		// The next span starts where this one ended, even when no key was active.
		position.X += (float)width;
		width = 0.0;
		segmentStart = 0.0;
	}

	private protected virtual void SetBox(TextFont a)
	{
		font = a;
	}

	private protected virtual void Advance(double a)
	{
		width += a;
	}
}

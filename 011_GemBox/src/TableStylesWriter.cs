/*
 * Writes a presentation's table-style collection as XML. WriteTableStyles opens one root element,
 * writes the upper-cased id of the default style, then writes one element per style.
 * WriteTableStyle writes each style's id, name and optional background, then each present part
 * style in PartStyles order. Every part descends into its text style and its cell style, and the
 * cell style can include borders. Each element is opened in a using ElementScope so it closes when
 * the block ends. Each optional section is skipped when its presence check returns false.
 */
using GemBox.Presentation.Tables;

internal sealed class TableStylesWriter : WriterBase
{
	/// <summary>
	/// The order of this table fixes the order of the part-style elements in the output. NameId is
	/// the decoded element name for that part.
	/// </summary>
	private static readonly (TablePartStyleType Type, int NameId)[] PartStyles =
	{
		(TablePartStyleType.WholeTable, -757156553),
		(TablePartStyleType.OddBandedRows, -757156544),
		(TablePartStyleType.EvenBandedRows, -757156525),
		(TablePartStyleType.OddBandedColumns, -757156514),
		(TablePartStyleType.EvenBandedColumns, -757156503),
		(TablePartStyleType.LastColumn, -757156726),
		(TablePartStyleType.FirstColumn, -757156753),
		(TablePartStyleType.LastRow, -757156744),
		(TablePartStyleType.BottomLeftCell, -757156462),
		(TablePartStyleType.BottomRightCell, -757156451),
		(TablePartStyleType.FirstRow, -757156770),
		(TablePartStyleType.TopLeftCell, -757156492),
		(TablePartStyleType.TopRightCell, -757156473)
	};

	/// <summary>
	/// Borders are written in this order. The enum value also indexes the array returned by cemq.
	/// </summary>
	private static readonly (TableCellBorderType Type, int NameId)[] BorderTypes =
	{
		(TableCellBorderType.Left, -757171719),
		(TableCellBorderType.Right, -757172223),
		(TableCellBorderType.Top, -757170682),
		(TableCellBorderType.Bottom, -757170676),
		(TableCellBorderType.InsideHorizontal, -757156382),
		(TableCellBorderType.InsideVertical, -757156372),
		(TableCellBorderType.DiagonalDown, -757156354),
		(TableCellBorderType.DiagonalUp, -757155318)
	};

	private readonly TableStyleCollection tableStyles;

	public TableStylesWriter(PresentationContext context)
		: base(context, CreatePartReference(context.bjht()))
	{
		this.tableStyles = context.bswu().TableStyles;
	}

	/// <summary>
	/// This is static because it runs inside the base-constructor argument list, before the
	/// instance exists.
	/// </summary>
	private static PartReference CreatePartReference(DocumentRoot root)
	{
		return root.aavh().apax(StyleIdentifiers.TableStyleNames.asql(), StyleIdentifiers.TableStyleNames.asqf(), true, true, false);
	}

	public override object GetStyles()
	{
		return this.tableStyles;
	}

	protected override void WriteContent(XmlWriter writer)
	{
		this.WriteTableStyles(writer);
	}

	private void WriteTableStyles(XmlWriter writer)
	{
		this.adxs().bsww().axyl().bved(StyleIdentifiers.TableStyleNames.asqd(), this.ajio());

		using (XmlWriter.ElementScope scope = writer.bjeo(StyleIdentifiers.TableStyleNames.asqj(), StringDecoder.bfzi(-757156632), StringDecoder.bfzi(-757427862)))
		{
			// The default id is formatted and upper-cased the same way as each style's own id, so
			// the two match as text.
			string defaultId = this.tableStyles.Default.cepr().ToString(StringDecoder.bfzi(-757374477)).ToUpperInvariant();
			writer.bjer<string>(StringDecoder.bfzi(-757156610), defaultId);

			foreach (TableStyle style in this.tableStyles)
				WriteTableStyle(writer, style, this, StringDecoder.bfzi(-757156604), null);
		}
	}

	public static void WriteTableStyle(XmlWriter writer, TableStyle style, WriterBase owner, string name, string ns)
	{
		// A null ns falls back to the decoded default namespace. Every caller in this class passes
		// null.
		using (XmlWriter.ElementScope scope = writer.bjeo(name, ns ?? StringDecoder.bfzi(-757427862)))
		{
			string id = style.cepr().ToString(StringDecoder.bfzi(-757374477)).ToUpperInvariant();
			writer.bjer<string>(StringDecoder.bfzi(-757156587), id);
			writer.bjer<string>(StringDecoder.bfzi(-757156569), style.Name);

			if (style.cepv())
				WriteBackground(writer, style.Background, owner);

			foreach (var partStyle in PartStyles)
			{
				// Every part type is looked up, but only the parts whose ceny returns true are
				// written.
				TablePartStyle part = style[partStyle.Type];
				if (part.ceny())
					WriteTablePartStyle(writer, part, owner, StringDecoder.bfzi(partStyle.NameId), null);
			}
		}
	}

	private static void WriteBackground(XmlWriter writer, TableBackground background, WriterBase owner)
	{
		if (!background.ceiw())
			return;

		// A blip fill takes precedence over ceis. The choice below between FillData and ceiu is
		// made separately, so both an image or reference and a fill can be written.
		if (background.ceio() != null)
			WriteBlipFill(writer, background.ceio(), owner);
		else if (background.ceis() != null)
			StyleWriter.bvga(writer, background.ceis(), StringDecoder.bfzi(-757156676), StringDecoder.bfzi(-757427862));

		// The as cast gives null for any other type, and then the ceiu reference is tried instead.
		FillData fill = background.ceiq() as FillData;
		if (fill != null)
			owner.bljp(writer, fill);
		else if (background.ceiu() != null)
			StyleWriter.bvga(writer, background.ceiu(), StringDecoder.bfzi(-757156658), StringDecoder.bfzi(-757427862));
	}

	private static void WriteBlipFill(XmlWriter writer, BlipFill fill, WriterBase owner)
	{
		using (XmlWriter.ElementScope scope = writer.bjeo(StringDecoder.bfzi(-757506438), StringDecoder.bfzi(-757427862)))
		{
			StyleWriter.bvfh(writer, fill, owner);
		}
	}

	private static void WriteTablePartStyle(XmlWriter writer, TablePartStyle part, WriterBase owner, string name, string ns)
	{
		using (XmlWriter.ElementScope scope = writer.bjeo(name, ns ?? StringDecoder.bfzi(-757427862)))
		{
			// The cell style is written even when the text style is skipped.
			if (part.cenw())
				WriteTextStyle(writer, part.Text);

			WriteCellStyle(writer, part, owner);
		}
	}

	private static void WriteTextStyle(XmlWriter writer, TablePartTextStyle textStyle)
	{
		if (!textStyle.cepd())
			return;

		using (XmlWriter.ElementScope scope = writer.bjeo(StringDecoder.bfzi(-757156410), StringDecoder.bfzi(-757427862)))
		{
			WriteSwitch(writer, StringDecoder.bfzi(-757378747), textStyle.ceoo());
			WriteSwitch(writer, StringDecoder.bfzi(-757378691), textStyle.ceoq());

			// Font elements take precedence. cepa is used only when none of the three fonts has a
			// value.
			if (textStyle.ceow().HasValue || textStyle.ceou().HasValue || textStyle.ceos().HasValue)
				WriteFonts(writer, textStyle);
			else if (textStyle.cepa() != null)
				StyleWriter.bvgb(writer, textStyle.cepa());

			StyleWriter.bvge(writer, textStyle.ceoy());
		}
	}

	private static void WriteSwitch(XmlWriter writer, string name, bool? value)
	{
		// A null value writes no attribute. True and false map to two different decoded strings.
		if (value.HasValue)
			writer.bjer<string>(name, value.Value ? StringDecoder.bfzi(-757342335) : StringDecoder.bfzi(-757344363));
	}

	private static void WriteFonts(XmlWriter writer, TablePartTextStyle textStyle)
	{
		using (XmlWriter.ElementScope scope = writer.bjeo(StringDecoder.bfzi(-757471936), StringDecoder.bfzi(-757427862)))
		{
			// The three fonts are always written in this order. Any that have no value are skipped
			// by WriteFont.
			WriteFont(writer, textStyle.ceos(), StringDecoder.bfzi(-757512447));
			WriteFont(writer, textStyle.ceou(), StringDecoder.bfzi(-757513175));
			WriteFont(writer, textStyle.ceow(), StringDecoder.bfzi(-757513168));
		}
	}

	private static void WriteFont(XmlWriter writer, fao? font, string name)
	{
		if (!font.HasValue)
			return;

		using (XmlWriter.ElementScope scope = writer.bjeo(name, StringDecoder.bfzi(-757427862)))
		{
			StyleWriter.bvfv(writer, font.Value);
		}
	}

	private static void WriteCellStyle(XmlWriter writer, TablePartStyle part, WriterBase owner)
	{
		if (!part.cenz())
			return;

		using (XmlWriter.ElementScope scope = writer.bjeo(StringDecoder.bfzi(-757156428), StringDecoder.bfzi(-757427862)))
		{
			if (part.cenx())
				WriteBorders(writer, part.Borders);

			// This follows the same precedence as the background: a blip fill first, otherwise the
			// ceis reference.
			if (part.cenq() != null)
				WriteBlipFill(writer, part.cenq(), owner);
			else if (part.cens() != null)
				StyleWriter.bvga(writer, part.cens(), StringDecoder.bfzi(-757156676), StringDecoder.bfzi(-757427862));

			// The line is written only when cenu is a LineFormat. The as cast turns any other type
			// into null.
			LineFormat line = part.cenu() as LineFormat;
			if (line != null)
				owner.bljp(writer, line, StringDecoder.bfzi(-757157809));
		}
	}

	private static void WriteBorders(XmlWriter writer, TablePartBorderStyle borders)
	{
		if (!borders.cemr())
			return;

		using (XmlWriter.ElementScope scope = writer.bjeo(StringDecoder.bfzi(-757156394), StringDecoder.bfzi(-757427862)))
		{
			foreach (var borderType in BorderTypes)
				WriteBorder(writer, borders, borderType.Type, StringDecoder.bfzi(borderType.NameId), null);
		}
	}

	private static void WriteBorder(XmlWriter writer, TablePartBorderStyle borders, TableCellBorderType type, string name, string ns)
	{
		GemBox.DrawingML.LineFormatData lineFormat = borders.cemt(type);
		// The border type is cast to int to index the array, so the array must cover every
		// TableCellBorderType value.
		fme lineReference = borders.cemq()[(int)type];

		// A border with neither a format nor a reference produces no element. When both exist, the
		// explicit lineFormat wins.
		if (lineFormat == null && lineReference == null)
			return;

		using (XmlWriter.ElementScope scope = writer.bjeo(name, ns ?? StringDecoder.bfzi(-757427862)))
		{
			if (lineFormat != null)
				StyleWriter.bvfm(writer, StringDecoder.bfzi(-757484590), lineFormat);
			else
				StyleWriter.bvga(writer, lineReference, StringDecoder.bfzi(-757156688), StringDecoder.bfzi(-757427862));
		}
	}
}

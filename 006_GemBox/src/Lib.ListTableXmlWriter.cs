/*
 * Serializes a list table into a single numbering element. First it writes one abstractNum per
 * list data entry, numbered by its index. Then it writes one num per entry of the document's list
 * format override table, numbered from 1 and linked to the abstract entry whose lsid matches. Each
 * level, whether from list data or from an override, goes through SerializeListLevel, which also
 * hands the paragraph and character property lists to their serializers on the same XmlWriter.
 * That writer is created in the constructor over the stream reached through the context's styles
 * part and is flushed at the end of WriteListTable.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using External.Office.Doc;
using System.Text.RegularExpressions;
using System.Globalization;

// Writes the list table of a document as numbering XML.
internal sealed class ListTableXmlWriter : XmlDocumentWriterBase, IWriter<External.Office.Doc.ListTable> {

	#region Constructors (1)
	/// <summary>
	/// Member names are written as they are by lvlJc, so a jc of 0, 1 or 2 becomes left, center or
	/// right; reordering or renaming the members changes the output, and any other jc value has no
	/// member and is written as its number.
	/// </summary>
	private enum TextAlignment {
		left,
		center,
		right
	}

	/// <summary>
	/// Marks "no style": SerializeListLevel uses it for override levels, which have no list data,
	/// and writes no pStyle whenever the style index equals it.
	/// </summary>
	private const short NilStyleIndex = 4095;

	private DocxWriterContext context;
	private External.Office.Doc.WordDocument document;

	/// <summary>
	/// The XmlWriter built here goes to the base class and is reused for every element, including
	/// those written by the property serializers.
	/// </summary>
	public ListTableXmlWriter(DocxWriterContext context, External.Office.Doc.WordDocument document)
		: base(XmlWriter.Create(context.GetStyles().GetPart().GetPackage().GetStream(), context.GetXmlSettings())) {
		this.context = context;
		this.document = document;
	}
	#endregion

	#region Properties (2)

	/// <summary>
	/// Both names are looked up from resource strings on each access and used for every element and
	/// attribute, so all output shares one prefix and namespace.
	/// </summary>
	private static string WordPrefix {
		get { return ResourceStrings.GetString(-1865225572); }
	}

	private static string WordNamespace {
		get { return ResourceStrings.GetString(-1865396802); }
	}
	#endregion

	#region Public Methods (1)

	public void WriteListTable(External.Office.Doc.ListTable listTable) {
		this.writer.WriteStartElement(WordPrefix, "numbering", WordNamespace);
		ListFormatOverrideLevel formatOverrideLevel;

		// write list data
		ListData listData;
		// The loop index becomes abstractNumId, so ids are 0-based and follow table order;
		// FindListDataIndex returns the same index, which lets each num point back here.
		for (int i = 0; i < listTable.Count; i++) {
			listData = listTable[i];

			this.writer.WriteStartElement(WordPrefix, "abstractNum", WordNamespace);
			this.writer.WriteAttributeString(WordPrefix, "abstractNumId", WordNamespace, i.ToString());

			this.writer.WriteStartElement(WordPrefix, "nsid", WordNamespace);
			// Formatted as eight uppercase hex digits in invariant culture, e.g. an lsid of 255
			// gives 000000FF; tmpl below uses the same form.
			this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, String.Format(CultureInfo.InvariantCulture, "{0:X8}", listData.lsid));
			this.writer.WriteEndElement();

			this.writer.WriteStartElement(WordPrefix, "multiLevelType", WordNamespace);
			// fHybrid is tested first, so a list marked both hybrid and simple is written as
			// hybridMultilevel.
			if (listData.fHybrid) {
				this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, "hybridMultilevel");
			} else if (listData.fSimpleList) {
				this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, "singleLevel");
			} else {
				this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, "multilevel");
			}
			this.writer.WriteEndElement();

			this.writer.WriteStartElement(WordPrefix, "tmpl", WordNamespace);
			this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, String.Format(CultureInfo.InvariantCulture, "{0:X8}", listData.tplc));
			this.writer.WriteEndElement();

			// The array position is the level number, and listData is passed so the level can look
			// up its paragraph style in rgistd.
			for (int j = 0; j < listData.rglvl.Length; j++) {
				this.SerializeListLevel(listData.rglvl[j], j, listData);
			}

			this.writer.WriteEndElement();
		}

		// write list formats
		for (int i = 0; i < this.context.GetDocument().ListFormatOverrideTable.Count; i++) {
			ListFormatOverride listFormatOverride = this.context.GetDocument().ListFormatOverrideTable[i];
			this.writer.WriteStartElement(WordPrefix, "num", WordNamespace);
			this.writer.WriteAttributeString(WordPrefix, "numId", WordNamespace, (i + 1).ToString());
			// If no list data has a matching lsid, the result is -1 and that value is written as
			// abstractNumId.
			int parent = ListTableXmlWriter.FindListDataIndex(listTable, listFormatOverride.lsid);
			this.writer.WriteStartElement(WordPrefix, "abstractNumId", WordNamespace);
			this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, parent.ToString());
			this.writer.WriteEndElement();

			for (int j = 0; j < listFormatOverride.clfolvl; j++) {
				formatOverrideLevel = listFormatOverride.rgLfoLvl[j];
				// A level override is written only for a start-at value from 0 to 32767 or for
				// formatting; a start-at outside that range with no formatting produces no
				// lvlOverride at all.
				if ((formatOverrideLevel.fStartAt && formatOverrideLevel.iStartAt >= 0 && formatOverrideLevel.iStartAt <= short.MaxValue) || formatOverrideLevel.fFormatting) {
					this.writer.WriteStartElement(WordPrefix, "lvlOverride", WordNamespace);
					this.writer.WriteAttributeString(WordPrefix, "ilvl", WordNamespace, j.ToString());

					// When formatting is set, only the overriding lvl (if present) is written, and
					// its own start element carries iStartAt; startOverride appears just for
					// start-at overrides without formatting.
					if (formatOverrideLevel.fStartAt && !formatOverrideLevel.fFormatting) {
						this.writer.WriteStartElement(WordPrefix, "startOverride", WordNamespace);
						this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, formatOverrideLevel.iStartAt.ToString());
						this.writer.WriteEndElement();
					}

					if (formatOverrideLevel.lvl != null) {
						// Null list data makes the style index the nil marker, so override levels
						// never get a pStyle.
						this.SerializeListLevel(formatOverrideLevel.lvl, j, null);
					}

					this.writer.WriteEndElement();
				}
			}

			this.writer.WriteEndElement();
		}

		this.writer.WriteEndElement();
		// Flush pushes the buffered XML to the underlying stream; without it the end of the output
		// may remain in the writer.
		this.writer.Flush();
	}
	#endregion

	#region Private Methods (1)

	/// <summary>
	/// Children are written in a fixed order: start, numFmt, optional isLgl and lvlRestart, suff,
	/// optional pStyle, lvlText, lvlJc, then whatever the paragraph and character serializers
	/// produce.
	/// </summary>
	private void SerializeListLevel (External.Office.Doc.ListLevel listLevel, int iLvl, ListData listData) {
		this.writer.WriteStartElement(WordPrefix, "lvl", WordNamespace);
		this.writer.WriteAttributeString(WordPrefix, "ilvl", WordNamespace, iLvl.ToString(CultureInfo.InvariantCulture));

		this.writer.WriteStartElement(WordPrefix, "start", WordNamespace);	
		this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, listLevel.iStartAt.ToString(CultureInfo.InvariantCulture));
		this.writer.WriteEndElement();

		this.writer.WriteStartElement(WordPrefix, "numFmt", WordNamespace);
		this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, ListTableXmlWriter.NumberFormatName(listLevel.nfc));
		this.writer.WriteEndElement();

		if (listLevel.fLegal) {
			this.writer.WriteStartElement(WordPrefix, "isLgl", WordNamespace);
			this.writer.WriteEndElement();
		}

		// lvlRestart is emitted only when fNoRestart is set, with ilvlRestartLim as its value.
		if (listLevel.fNoRestart) {
			this.writer.WriteStartElement(WordPrefix, "lvlRestart", WordNamespace);
			this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, listLevel.ilvlRestartLim.ToString(CultureInfo.InvariantCulture));
			this.writer.WriteEndElement();
		}

		this.writer.WriteStartElement(WordPrefix, "suff", WordNamespace);
		// ixchFollow is written as its number through ToString, not mapped to a name.
		this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, listLevel.ixchFollow.ToString());
		this.writer.WriteEndElement();

		// With 10 styles, an istd of 3 writes the name of style 3, while 4095, a negative value or
		// 10 and above writes nothing; the range test keeps the index inside Styles, and a null
		// style entry is skipped too.
		short istd = (listData == null) ? NilStyleIndex : listData.rgistd[iLvl];
		if (istd != NilStyleIndex && istd >= 0 && istd < this.context.GetDocument().Styles.Styles.Count) {
			External.Office.Doc.StyleSheetDescription style = this.context.GetDocument().Styles.Styles[istd];
			if (style != null) {
				this.writer.WriteStartElement(WordPrefix, "pStyle", WordNamespace);
				this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, Serializer.GetStyleName(style));
				this.writer.WriteEndElement();
			}
		}

		this.writer.WriteStartElement(WordPrefix, "lvlText", WordNamespace);
		// The level text first loses every escape made of &#x, four uppercase hex digits and a
		// semicolon; then placeholders are converted, so "\x0000.\x0001." becomes "%1.%2.".
		this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, ConvertTemplate(StripFormat(listLevel.xst)));
		this.writer.WriteEndElement();

		this.writer.WriteStartElement(WordPrefix, "lvlJc", WordNamespace);
		this.writer.WriteAttributeString(WordPrefix, "val", WordNamespace, ((ListTableXmlWriter.TextAlignment)listLevel.jc).ToString());
		this.writer.WriteEndElement();

		// Both property lists write into the same writer, so their output lands inside this lvl
		// element; the character serializer also receives the paragraph list and a RevisionMark
		// built from the character list.
		listLevel.grpprlPapx.Convert<ParagraphPropertiesSerializer>(
			new ParagraphPropertiesSerializer(this.writer, this.context, this.document, null));

		listLevel.grpprlChpx.Convert<CharacterPropertiesSerializer>(
			new CharacterPropertiesSerializer(this.writer, this.document, new RevisionMark(listLevel.grpprlChpx), listLevel.grpprlPapx, false));

		this.writer.WriteEndElement();
	}

	#endregion

	#region Public Static Methods (1)

	/// <summary>
	/// Linear search for the first entry with the given lsid, so duplicates resolve to the earliest
	/// one; returns -1 when nothing matches or the list is empty.
	/// </summary>
	public static int FindListDataIndex (List<External.Office.Doc.ListData> list, int lsid) {
		int listID = -1;

		for (int i = 0; i < list.Count; i++) {
			if (list[i].lsid == lsid) {
				listID = i;
				break;
			}
		}

		return listID;
	}
	#endregion		

	#region Helper Methods (3) 

	/// <summary>
	/// Control characters 0 to 8 become %1 to %9. The output contains
	/// no control characters, so the order of the replacements does not change the result.
	/// </summary>
	private string ConvertTemplate(string template) {
		// Characters from \x0009 upward are left as they are.
		return template
			.Replace('\x0000'.ToString(), "%1")
			.Replace('\x0001'.ToString(), "%2")
			.Replace('\x0002'.ToString(), "%3")
			.Replace('\x0003'.ToString(), "%4")
			.Replace('\x0004'.ToString(), "%5")
			.Replace('\x0005'.ToString(), "%6")
			.Replace('\x0006'.ToString(), "%7")
			.Replace('\x0007'.ToString(), "%8")
			.Replace('\x0008'.ToString(), "%9");
	}

	/// <summary>
	/// Maps nfc values 0 through 59 to resource strings one by one; any other value, including a
	/// negative one, falls back to the same string as 0.
	/// </summary>
	public static string NumberFormatName(int nfc) {
		switch (nfc) {
			case 0:
				return ResourceStrings.GetString(-1865402565);
			case 1:
				return ResourceStrings.GetString(-1865402579);
			case 2:
				return ResourceStrings.GetString(-1865402596);
			case 3:
				return ResourceStrings.GetString(-1865402613);
			case 4:
				return ResourceStrings.GetString(-1865402503);
			case 5:
				return ResourceStrings.GetString(-1865402537);
			case 6:
				return ResourceStrings.GetString(-1865402535);
			case 7:
				return ResourceStrings.GetString(-1865402442);
			case 8:
				return ResourceStrings.GetString(-1865158830);
			case 9:
				return ResourceStrings.GetString(-1865402460);
			case 10:
				return ResourceStrings.GetString(-1865402474);
			case 11:
				return ResourceStrings.GetString(-1865402481);
			case 12:
				return ResourceStrings.GetString(-1865402376);
			case 13:
				return ResourceStrings.GetString(-1865402388);
			case 14:
				return ResourceStrings.GetString(-1865402416);
			case 15:
				return ResourceStrings.GetString(-1865402423);
			case 16:
				return ResourceStrings.GetString(-1865402846);
			case 17:
				return ResourceStrings.GetString(-1865402850);
			case 18:
				return ResourceStrings.GetString(-1865402755);
			case 19:
				return ResourceStrings.GetString(-1865402799);
			case 20:
				return ResourceStrings.GetString(-1865402807);
			case 21:
				return ResourceStrings.GetString(-1865402716);
			case 22:
				return ResourceStrings.GetString(-1865402721);
			case 23:
				return ResourceStrings.GetString(-1865266274);
			case 24:
				return ResourceStrings.GetString(-1865402739);
			case 25:
				return ResourceStrings.GetString(-1865402640);
			case 26:
				return ResourceStrings.GetString(-1865402654);
			case 27:
				return ResourceStrings.GetString(-1865402684);
			case 28:
				return ResourceStrings.GetString(-1865403079);
			case 29:
				return ResourceStrings.GetString(-1865403130);
			case 30:
				return ResourceStrings.GetString(-1865403016);
			case 31:
				return ResourceStrings.GetString(-1865403043);
			case 32:
				return ResourceStrings.GetString(-1865402953);
			case 33:
				return ResourceStrings.GetString(-1865402986);
			case 34:
				return ResourceStrings.GetString(-1865402994);
			case 35:
				return ResourceStrings.GetString(-1865402898);
			case 36:
				return ResourceStrings.GetString(-1865402930);
			case 37:
				return ResourceStrings.GetString(-1865403353);
			case 38:
				return ResourceStrings.GetString(-1865403375);
			case 39:
				return ResourceStrings.GetString(-1865403276);
			case 40:
				return ResourceStrings.GetString(-1865403306);
			case 41:
				return ResourceStrings.GetString(-1865403326);
			case 42:
				return ResourceStrings.GetString(-1865403203);
			case 43:
				return ResourceStrings.GetString(-1865403221);
			case 44:
				return ResourceStrings.GetString(-1865403258);
			case 45:
				return ResourceStrings.GetString(-1865403139);
			case 46:
				return ResourceStrings.GetString(-1865403158);
			case 47:
				return ResourceStrings.GetString(-1865193199);
			case 48:
				return ResourceStrings.GetString(-1865403193);
			case 49:
				return ResourceStrings.GetString(-1865405644);
			case 50:
				return ResourceStrings.GetString(-1865405658);
			case 51:
				return ResourceStrings.GetString(-1865405656);
			case 52:
				return ResourceStrings.GetString(-1865405690);
			case 53:
				return ResourceStrings.GetString(-1865405580);
			case 54:
				return ResourceStrings.GetString(-1865405598);
			case 55:
				return ResourceStrings.GetString(-1865405604);
			case 56:
				return ResourceStrings.GetString(-1865405623);
			case 57:
				return ResourceStrings.GetString(-1865405531);
			case 58:
				return ResourceStrings.GetString(-1865405549);
			case 59:
				return ResourceStrings.GetString(-1865405567);
			default:
				return ResourceStrings.GetString(-1865402565);
		}
	}

	private string StripFormat(string xst) {
		// Only uppercase hex digits match, so an escape written with lowercase digits stays in the
		// text; with no match the input comes back unchanged.
		return Regex.Replace(xst, @"&#x[0-9A-F]{4,4};", string.Empty);
	}
	#endregion
}

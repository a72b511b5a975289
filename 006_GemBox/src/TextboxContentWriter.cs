/*
 * Writes one textbox's text from a Word binary document as two nested elements. The range comes
 * from header character counts plus a break table, and the loop walks it step by step.
 */
using External.Office.Doc;
using External.Office.Doc.FieldTable;

internal sealed class TextboxContentWriter : hfn
{
	/// <summary>
	/// Shared by all instances. Each constructor adds one, and the second constructor uses the new
	/// count minus one as its index, so textboxes made that way number 0, 1, 2 in creation order.
	/// </summary>
	public static int instanceCount;

	private int index;

	private readonly string identifier;

	public TextboxContentWriter(DocxWriterContext context, KeyedBase owner, System.Xml.XmlWriter writer, int index, string identifier)
		: base(context, owner, writer)
	{
		instanceCount++;
		this.index = index;
		this.identifier = identifier;
	}

	public TextboxContentWriter(DocxWriterContext context, KeyedBase owner, System.Xml.XmlWriter writer, string identifier)
		: base(context, owner, writer)
	{
		instanceCount++;
		index = instanceCount - 1;
		this.identifier = identifier;
	}

	public override void __n8ad4163bc66adc81894c3fa2(WordDocument document)
	{
		borz = document;
		bwgb.WriteStartElement(ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865409151), ResourceStrings.GetString(-1865403692));
		if (!string.IsNullOrEmpty(identifier))
		{
			bwgb.WriteAttributeString(ResourceStrings.GetString(-1865405041), identifier);
		}
		bwgb.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865409037), ResourceStrings.GetString(-1865396802));
		int position = 0;
		int end = 0;
		// Textbox text follows the main, footnote, header, annotation and endnote text; header
		// textboxes also skip the main textboxes' count.
		int start = document.FIB.ccpText + document.FIB.ccpFtn + document.FIB.ccpHdr + document.FIB.ccpAtn + document.FIB.ccpEdn;
		if (bosj.GetType() == typeof(NamedObject))
		{
			// E.g. start 1000 and positions [0, 40, 90] with index 1 give the range 1040 to 1090.
			position = start + document.TextboxBreakPlex.CharacterPositions[index];
			end = start + document.TextboxBreakPlex.CharacterPositions[index + 1];
			_ = document.TextboxBreakPlex.Elements[index];
		}
		// If bosj's type matches neither case, position and end stay 0 and only empty elements are
		// written.
		if (bosj.GetType() == typeof(OtherFileItem) || bosj.GetType() == typeof(dqn))
		{
			start += document.FIB.ccpTxbx;
			position = start + document.TextboxBreakPlexHeader.CharacterPositions[index];
			end = start + document.TextboxBreakPlexHeader.CharacterPositions[index + 1];
			_ = document.TextboxBreakPlexHeader.Elements[index];
		}
		bosb = borz.AllPapxFkps[0].grppapx[0];
		while (position < end)
		{
			int fc = borz.PieceTable.GetFc(position);
			TableRowFlags flags = new TableRowFlags(bots(fc));
			// Each branch returns the next position, which must move forward for the loop to end.
			if (flags.buri)
			{
				position = bosl(position, flags.burm);
			}
			else
			{
				position = bosr(position);
			}
		}
		bwgb.WriteEndElement();
		bwgb.WriteEndElement();
		bwgb.Flush();
	}

	protected override FieldFlags __n97744b089f9d0b4e98991c0d(int position)
	{
		// Field keys are offsets from the textbox document start; no entry returns null.
		if (borz.FieldTable.TextboxDocumentFields.TryGetValue((uint)(position - borz.FIB.TextboxDocumentStart), out FieldFlags value))
		{
			return value;
		}
		return null;
	}
}

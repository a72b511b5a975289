/*
 * Converts one binary table property exception into XML written to Writer; the exception is a list
 * of single property modifiers, each holding an opcode and argument bytes. WriteTableProperties
 * walks the modifiers in order. Some append an element to TableProperties at once, some add
 * attributes to a position element, and the rest only store values in locals or in the instance's
 * border fields. After the loop, the stored values become indent, position, border, look and cell
 * margin elements, appended in that order. TableProperties is then written out, followed by a grid
 * element built from TablesGrid.
 */
#define CODE_ANALYSIS
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using GemBox.Document;
using GemBox.Document.Tables;
using External.Office.Doc;
using Enumerable = System.Linq.Enumerable;
using CodeContract = System.Diagnostics.Contracts.Contract;

internal sealed partial class TablePropertiesWriter : PropertiesWriterBase, IPropertiesWriter<External.Office.Doc.TablePropertyExceptions>
{
	#region Instance Methods

	/// <summary>
	/// Modifiers are read in list order, so a later modifier of the same kind overwrites stored
	/// values such as gapHalf or a border. Elements appended inside the loop keep list order and
	/// all come before the elements built after it.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
		Justification = "We will not make heavy modifications of existing code without very good reason.")]
	public void WriteTableProperties(External.Office.Doc.TablePropertyExceptions tpe)
	{
		// Properties
		this.NodeFactory.CreateElement(StringTable.Get(-122095809), StringTable.Get(-122092557), StringTable.Get(-122095850));
		// Collects default cell margins: padding flags can add two margin children during the
		// loop, two more are always added after it, and the element itself is always appended to
		// TableProperties.
		var tableCellMarginDefault = this.NodeFactory.CreateElement(StringTable.Get(-122095809), StringTable.Get(-122092757), StringTable.Get(-122095850));
		// Always appended after the loop, carrying the single attribute created below.
		var tableLook = this.NodeFactory.CreateElement(StringTable.Get(-122095809), StringTable.Get(-122092574), StringTable.Get(-122095850));
		// Receives position attributes from several opcodes and is appended only if at least one
		// attribute was added.
		var tablePositionProperties = this.NodeFactory.CreateElement(StringTable.Get(-122095809), StringTable.Get(-122092590), StringTable.Get(-122095850));
		// Starts as "0" and changes only when an autofit modifier with first byte 1 is seen.
		var xml = this.NodeFactory.CreateAttribute(StringTable.Get(-122095809), StringTable.Get(-122152187), StringTable.Get(-122095850));

		xml.Value = "0";

		// Indent, gap and side margins are only stored in the loop; zero means either that none
		// was seen or that the value was zero, and the code after the loop treats both cases
		// alike.
		short indent = 0;
		short gapHalf = 0;
		short leftMargin = 0;
		short rightMargin = 0;

		foreach (var spm in tpe.grpprl)
		{
			External.Office.Doc.SinglePropertyModifier.OperationCode code = spm.OpCode;
			switch (code)
			{
				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTCHorzBands:
					// The first argument byte is written as its decimal number.
					this.AppendValueElement(this.TableProperties, StringTable.Get(-122092538), spm.Arguments[0].ToString(), true);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTCVertBands:
					this.AppendValueElement(this.TableProperties, StringTable.Get(-122092448), spm.Arguments[0].ToString(), true);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTFNoAllowOverlap:
					// The overlap value is one of two table strings, picked by whether
					// BooleanHelper reads the first byte as true.
					bool nooverlap = BooleanHelper.FromByte(spm.Arguments[0]);
					string overlap = StringTable.Get(-122092454);

					if (nooverlap)
						overlap = StringTable.Get(-122092472);

					this.AppendValueElement(this.TableProperties, StringTable.Get(-122092364), overlap, true);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTJc:
					// The enum's ToString gives the member name, or the number as text when the
					// byte matches no member; the row variant below writes the same element name.
					this.AppendValueElement(this.TableProperties, StringTable.Get(-122088601), ((External.Office.Doc.Global.JustificationCode)spm.Arguments[0]).ToString(), true);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTJcRow:
					this.AppendValueElement(this.TableProperties, StringTable.Get(-122088601), ((External.Office.Doc.Global.JustificationCode)spm.Arguments[0]).ToString(), true);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTIstd:
				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTIstdPermute:
					// The style index is the first two argument bytes; a reference is written only
					// when the index is below Styles.Count and the mapped id differs from the
					// string it is compared with.
					var index = System.BitConverter.ToInt16(spm.Arguments, 0);
					if (this.Package.Styles.Count > index)
					{
						var styleId = StyleIdMapper.GetStyleId(this.Package.Styles[index]);
						if (styleId != StringTable.Get(-122092882))
							this.AppendValueElement(this.TableProperties, StringTable.Get(-122092598), styleId, true);
					}
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTFBiDi80:
					// Both BiDi variants write the first two argument bytes as a number under the
					// same element name.
					this.AppendValueElement(this.TableProperties, StringTable.Get(-122092485), (BitConverter.ToInt16(spm.Arguments, 0)).ToString(), true);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTFBiDi90:
					this.AppendValueElement(this.TableProperties, StringTable.Get(-122092485), (BitConverter.ToInt16(spm.Arguments, 0)).ToString(), true);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTTlp:
					// Only bytes 2 and 3 are read here, and they are passed to a table format
					// string.
					this.AppendValueElement(this.TableProperties, StringTable.Get(-122092502), string.Format(StringTable.Get(-122099048), System.BitConverter.ToInt16(spm.Arguments, 2)), true);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTFAutofit:
					// For any other first byte, continue moves straight to the next modifier and
					// leaves the look attribute unchanged.
					if (spm.Arguments[0] != 1)
					{
						continue;
					}
					xml.Value = StringTable.Get(-122092520);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTCellPadding:
				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTCellPaddingDefault:
				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTCellPaddingOuter:
					// Byte 2 holds side flags and bytes 4 and 5 the width. With flags 0x0F and
					// width 100, two margin elements get "100" now, and leftMargin and rightMargin
					// both become 100 for the code after the loop.
					var tcFlags = spm.Arguments[2];
					var value = System.BitConverter.ToInt16(spm.Arguments, 4);

					if (BitmaskHelper.IsSet(tcFlags, 0x01))
						this.AppendDxaElement(tableCellMarginDefault, StringTable.Get(-122088594), value.ToString(), true);

					if (BitmaskHelper.IsSet(tcFlags, 0x02))
						leftMargin = value;

					if (BitmaskHelper.IsSet(tcFlags, 0x04))
						this.AppendDxaElement(tableCellMarginDefault, StringTable.Get(-122088616), value.ToString(), true);

					if (BitmaskHelper.IsSet(tcFlags, 0x08))
						rightMargin = value;
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTDefTable:
					var tdt = new External.Office.Doc.SprmTDefTable(spm.Arguments);
					// Indent comes from bytes 1 and 2 plus any gapHalf read earlier in the list; a
					// gap modifier that comes after this one is not added. With gapHalf 108 and a
					// stored value of -108 the sum is 0, so no indent element is written.
					indent = System.BitConverter.ToInt16(spm.Arguments, 1);
					indent += gapHalf;
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTSetShdTable:
					var sd = new External.Office.Doc.ShadingDescriptor(spm.Arguments);
					this.AppendShading(this.TableProperties, sd);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTDxaGapHalf:
					// Also used after the loop as the fallback for a side margin left at zero.
					gapHalf = System.BitConverter.ToInt16(spm.Arguments, 0);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTCellSpacingDefault:
					// Cell spacing defaults are skipped.
					continue;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTTableBorders80:
					// Each of the six borders is a 4-byte code, read at offsets 0, 4, 8, 12, 16
					// and 20, so 24 argument bytes are needed.
					byte[] borderArr = new byte[4];

					Array.Copy(spm.Arguments, 0, borderArr, 0, 4);
					this.TopBorder = new External.Office.Doc.BorderCode(borderArr);

					Array.Copy(spm.Arguments, 4, borderArr, 0, 4);
					this.LeftBorder = new External.Office.Doc.BorderCode(borderArr);

					Array.Copy(spm.Arguments, 8, borderArr, 0, 4);
					this.BottomBorder = new External.Office.Doc.BorderCode(borderArr);

					Array.Copy(spm.Arguments, 12, borderArr, 0, 4);
					this.RightBorder = new External.Office.Doc.BorderCode(borderArr);

					Array.Copy(spm.Arguments, 16, borderArr, 0, 4);
					this.InsideHorizontalBorder = new External.Office.Doc.BorderCode(borderArr);

					Array.Copy(spm.Arguments, 20, borderArr, 0, 4);
					this.InsideVerticalBorder = new External.Office.Doc.BorderCode(borderArr);

					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTTableBorders:
					// The same six borders as 8-byte codes at offsets 0 to 40, needing 48 bytes.
					// Only these two cases set the border fields, and this method never clears
					// them, so values from an earlier call remain when neither border opcode
					// appears.
					byte[] borderArrlong = new byte[8];

					Array.Copy(spm.Arguments, 0, borderArrlong, 0, 8);
					this.TopBorder = new External.Office.Doc.BorderCode(borderArrlong);

					Array.Copy(spm.Arguments, 8, borderArrlong, 0, 8);
					this.LeftBorder = new External.Office.Doc.BorderCode(borderArrlong);

					Array.Copy(spm.Arguments, 16, borderArrlong, 0, 8);
					this.BottomBorder = new External.Office.Doc.BorderCode(borderArrlong);

					Array.Copy(spm.Arguments, 24, borderArrlong, 0, 8);
					this.RightBorder = new External.Office.Doc.BorderCode(borderArrlong);

					Array.Copy(spm.Arguments, 32, borderArrlong, 0, 8);
					this.InsideHorizontalBorder = new External.Office.Doc.BorderCode(borderArrlong);

					Array.Copy(spm.Arguments, 40, borderArrlong, 0, 8);
					this.InsideVerticalBorder = new External.Office.Doc.BorderCode(borderArrlong);

					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTPc:
					// Bits 4-5 give the vertical anchor and bits 6-7 the horizontal one: for byte
					// 0x60, (0x60 & 48) >> 4 is 2 and (0x60 & 192) >> 6 is 1.
					byte val = spm.Arguments[0];

					External.Office.Doc.Global.VerticalPositionCode vertAnchor =
						((External.Office.Doc.Global.VerticalPositionCode)(((val & 48) >> 0x04) & 0x03));

					External.Office.Doc.Global.HorizontalPositionCode horizAnchor = 
						((External.Office.Doc.Global.HorizontalPositionCode)(((val & 192) >> 0x06) & 0x03));

					this.AppendValueAttribute(tablePositionProperties, StringTable.Get(-122092377), horizAnchor.ToString());
					this.AppendValueAttribute(tablePositionProperties, StringTable.Get(-122092394), vertAnchor.ToString());
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTDxaFromText:
					// Each distance modifier adds one attribute holding its first two argument
					// bytes as a number.
					this.AppendValueAttribute(tablePositionProperties, StringTable.Get(-122092407), (BitConverter.ToInt16(spm.Arguments, 0)).ToString());
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTDxaFromTextRight:
					this.AppendValueAttribute(tablePositionProperties, StringTable.Get(-122092294), (BitConverter.ToInt16(spm.Arguments, 0)).ToString());
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTDyaFromText:
					this.AppendValueAttribute(tablePositionProperties, StringTable.Get(-122092306), (BitConverter.ToInt16(spm.Arguments, 0)).ToString());
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTDyaFromTextBottom:
					this.AppendValueAttribute(tablePositionProperties, StringTable.Get(-122092352), (BitConverter.ToInt16(spm.Arguments, 0)).ToString());
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTDxaAbs:
					// When MapHorizontalPosition returns a name, the name goes under one
					// attribute; when it returns null, the raw offset is written,
					// culture-invariant, under another.
					var tableRelativePosX = BitConverter.ToInt16(spm.Arguments, 0);
					var tablePositionX = this.MapHorizontalPosition(tableRelativePosX);
					if (tablePositionX != null)
						this.AppendValueAttribute(tablePositionProperties, StringTable.Get(-122092233), tablePositionX);
					else
						this.AppendValueAttribute(tablePositionProperties, StringTable.Get(-122092249), tableRelativePosX.ToString(CultureInfo.InvariantCulture));
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTDyaAbs:
					// Vertical counterpart of the case above, using MapVerticalPosition.
					var tableRelativPosY = BitConverter.ToInt16(spm.Arguments, 0);
					var tablePositionY = this.MapVerticalPosition(tableRelativPosY);
					if (tablePositionY != null)
						this.AppendValueAttribute(tablePositionProperties, StringTable.Get(-122092269), tablePositionY);
					else
						this.AppendValueAttribute(tablePositionProperties, StringTable.Get(-122092285), tableRelativPosY.ToString(CultureInfo.InvariantCulture));
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTWidthIndent:
					// Replaces any indent stored so far, including one that had gapHalf added; a
					// later table-definition modifier replaces this value in turn.
					indent = System.BitConverter.ToInt16(spm.Arguments, 1);
					break;

				case External.Office.Doc.SinglePropertyModifier.OperationCode.sprmTTableWidth:
					// Unit is byte 0 and width is bytes 1 and 2; the element is appended at once,
					// so several width modifiers give several elements.
					var unit = (WidthUnit)spm.Arguments[0];
					var width = System.BitConverter.ToInt16(spm.Arguments, 1);

					var tableWidth = this.NodeFactory.CreateElement(StringTable.Get(-122095809), StringTable.Get(-122092607), StringTable.Get(-122095850));

					var at = this.NodeFactory.CreateAttribute(StringTable.Get(-122095809), StringTable.Get(-122095809), StringTable.Get(-122095850));
					at.Value = width.ToString();

					var tt = this.NodeFactory.CreateAttribute(StringTable.Get(-122095809), StringTable.Get(-122152187), StringTable.Get(-122095850));
					tt.Value = unit.ToString();

					// Here the type attribute is appended before the width attribute, the reverse
					// of the indent element below.
					tableWidth.Attributes.Append(tt);
					tableWidth.Attributes.Append(at);

					this.TableProperties.AppendChild(tableWidth);

					break;
			}
		}

		// Table Left Indent
		if (indent != 0)
		{
			// Built only for a nonzero indent, with a fixed table string as its type.
			var tableIndent = this.NodeFactory.CreateElement(StringTable.Get(-122095809), StringTable.Get(-122092740), StringTable.Get(-122095850));

			var at = this.NodeFactory.CreateAttribute(StringTable.Get(-122095809), StringTable.Get(-122095809), StringTable.Get(-122095850));
			at.Value = indent.ToString();

			var tt = this.NodeFactory.CreateAttribute(StringTable.Get(-122095809), StringTable.Get(-122152187), StringTable.Get(-122095850));
			tt.Value = StringTable.Get(-122088422);

			tableIndent.Attributes.Append(at);
			tableIndent.Attributes.Append(tt);

			this.TableProperties.AppendChild(tableIndent);
		}
		// Skipped when no modifier added a position attribute.
		if (tablePositionProperties.Attributes.Count > 0)
		{
			this.TableProperties.AppendChild(tablePositionProperties);
		}

		// Borders
		if (this.TopBorder != null)
		{
			// Each border element is built only when its border field is not null, and is added to
			// TableBorders through AddOrSetChildNode.
			var top = this.NodeFactory.CreateNode(System.Xml.XmlNodeType.Element, StringTable.Get(-122095809), StringTable.Get(-122088594), StringTable.Get(-122095850));

			this.AppendBorderAttributes(this.TopBorder, top);
			this.AddOrSetChildNode(this.TableBorders, top);
		}

		if (this.LeftBorder != null)
		{
			var left = this.NodeFactory.CreateNode(System.Xml.XmlNodeType.Element, StringTable.Get(-122095809), StringTable.Get(-122088866), StringTable.Get(-122095850));

			this.AppendBorderAttributes(this.LeftBorder, left);
			this.AddOrSetChildNode(this.TableBorders, left);
		}

		if (this.BottomBorder != null)
		{
			var bottom = this.NodeFactory.CreateNode(System.Xml.XmlNodeType.Element, StringTable.Get(-122095809), StringTable.Get(-122088616), StringTable.Get(-122095850));

			this.AppendBorderAttributes(this.BottomBorder, bottom);
			this.AddOrSetChildNode(this.TableBorders, bottom);
		}

		if (this.RightBorder != null)
		{
			var right = this.NodeFactory.CreateNode(System.Xml.XmlNodeType.Element, StringTable.Get(-122095809), StringTable.Get(-122088820), StringTable.Get(-122095850));

			this.AppendBorderAttributes(this.RightBorder, right);
			this.AddOrSetChildNode(this.TableBorders, right);
		}

		if (this.InsideHorizontalBorder != null)
		{
			var insideH = this.NodeFactory.CreateNode(System.Xml.XmlNodeType.Element, StringTable.Get(-122095809), StringTable.Get(-122092273), StringTable.Get(-122095850));

			this.AppendBorderAttributes(this.InsideHorizontalBorder, insideH);
			this.AddOrSetChildNode(this.TableBorders, insideH);
		}

		if (this.InsideVerticalBorder != null)
		{
			var insideV = this.NodeFactory.CreateNode(System.Xml.XmlNodeType.Element, StringTable.Get(-122095809), StringTable.Get(-122092163), StringTable.Get(-122095850));

			this.AppendBorderAttributes(this.InsideVerticalBorder, insideV);
			this.AddOrSetChildNode(this.TableBorders, insideV);
		}

		// TableBorders is appended only when it has at least one child.
		if (this.TableBorders.ChildNodes.Count > 0)
			this.TableProperties.AppendChild(this.TableBorders);

		// The look attribute is attached here, after the loop, so the value it holds at the end of
		// the loop is the one written.
		tableLook.Attributes.Append(xml);
		this.TableProperties.AppendChild(tableLook);

		// A side margin of zero falls back to gapHalf. With gapHalf 108, a left margin of 0
		// becomes 108 and one of 115 stays 115; when both are zero, 0 is written.
		if (leftMargin == 0 && gapHalf != 0)
			this.AppendDxaElement(tableCellMarginDefault, StringTable.Get(-122088866), gapHalf.ToString(), true);
		else
			this.AppendDxaElement(tableCellMarginDefault, StringTable.Get(-122088866), leftMargin.ToString(), true);

		if (rightMargin == 0 && gapHalf != 0)
			this.AppendDxaElement(tableCellMarginDefault, StringTable.Get(-122088820), gapHalf.ToString(), true);
		else
			this.AppendDxaElement(tableCellMarginDefault, StringTable.Get(-122088820), rightMargin.ToString(), true);

		// Appended unconditionally and last, so it always comes after every other property child.
		this.TableProperties.AppendChild(tableCellMarginDefault);

		// Insert the changes into the package
		if (this.TableProperties.ChildNodes.Count > 0 || this.TableProperties.Attributes.Count > 0)
			this.TableProperties.WriteTo(this.Writer);

		// Tables Grid
		if (this.TablesGrid != null && this.TablesGrid.Count > 0)
		{
			// A grid element is written after the properties only when TablesGrid has entries;
			// each entry becomes one column child whose attribute is that entry's value as a
			// number.
			this.TableGrid = this.NodeFactory.CreateElement(StringTable.Get(-122095809), StringTable.Get(-122092181), StringTable.Get(-122095850));
			foreach (short gridColInTwips in this.TablesGrid)
			{
				var gridCol = this.NodeFactory.CreateElement(StringTable.Get(-122095809), StringTable.Get(-122092199), StringTable.Get(-122095850));
				var w = this.NodeFactory.CreateAttribute(StringTable.Get(-122095809), StringTable.Get(-122095809), StringTable.Get(-122095850));
				w.Value = gridColInTwips.ToString();
				gridCol.Attributes.Append(w);
				this.TableGrid.AppendChild(gridCol);
			}
			this.TableGrid.WriteTo(this.Writer);
		}
	}

	#endregion
}

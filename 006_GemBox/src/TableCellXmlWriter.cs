/*
 * Converts one table cell's property modifiers into an in-memory XML properties element and
 * streams it to the writer. The constructor creates three detached elements, for properties,
 * margins and borders, and stores the grid widths and the cell's indexes. Write walks the
 * modifiers in order and fills fields and elements. It then appends the width, grid span, margins
 * and borders, and writes the properties element. Fields and elements persist between calls, so a
 * second Write adds to what the first left, and GetSpanCount reflects the last Write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using External.Office.Doc;

internal sealed class TableCellXmlWriter : XmlAttributeWriterBase, IWriter<TablePropertyExceptions>
{
    /// <summary>
    /// The grid column where this cell starts; the span calculation compares the cell width against
    /// widths from here onward.
    /// </summary>
    private int gridColumnIndex;
    /// <summary>
    /// The cell's position in the row, tested against each modifier's [first, last) range and used
    /// as an offset into per-cell data.
    /// </summary>
    private int cellIndex;
    private XmlElement cellPropertiesElement;
    private XmlElement cellMarginsElement;
    private XmlElement cellBordersElement;
    private List<short> gridColumnWidths;
    private short[]? cellBoundaries;
    /// <summary>
    /// sprmTDefTable fills these two only while the type is still ftsNil, whereas sprmTCellWidth
    /// overwrites them. So an applicable sprmTCellWidth wins in either order unless it sets ftsNil.
    /// </summary>
    private short preferredWidth;
    private Global.CellWidthType preferredWidthType;
    private TableCellProperties? cellProperties;
    /// <summary>
    /// A null side produces no border node. Each side is set by sprmTSetBrc or created by
    /// ApplyBorderColor.
    /// </summary>
    private BorderCode? topBorder;
    private BorderCode? leftBorder;
    private BorderCode? rightBorder;
    private BorderCode? bottomBorder;
    private BorderCode? diagonalDownBorder;
    private BorderCode? diagonalUpBorder;
    /// <summary>
    /// Stays 0 when the grid is empty or Write has not run.
    /// </summary>
    private int spanCount;

    public TableCellXmlWriter(XmlWriter output, List<short> gridColumnWidths, int gridColumnIndex, int cellIndex) : base(output)
    {
        cellPropertiesElement = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865410416), ResourceStrings.GetString(-1865396802));
        cellMarginsElement = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865410427), ResourceStrings.GetString(-1865396802));
        cellBordersElement = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865410423), ResourceStrings.GetString(-1865396802));
        this.gridColumnIndex = gridColumnIndex;
        this.gridColumnWidths = gridColumnWidths;
        this.cellIndex = cellIndex;
    }

    public int GetSpanCount() => spanCount;
    public void Write(TablePropertyExceptions exceptions)
    {
        // Remains 0 unless sprmTDefTable covers this cell, and with 0 no span element is written.
        short cellWidth = 0;
        // One 4-byte buffer reused by all four colour modifiers, and each copy overwrites all of
        // it.
        byte[] colorBytes = new byte[4];

        #region Variables

        for (int index = 0; index < exceptions.grpprl.Count; index++)
        {
            SinglePropertyModifier modifier = exceptions.grpprl[index];
            SinglePropertyModifier.OperationCode opCode = modifier.OpCode;

            switch (opCode)
            {
                case SinglePropertyModifier.OperationCode.sprmTDefTable:

                    SprmTDefTable defTable = new(modifier.Arguments);
                    cellBoundaries = defTable.rgdxaCenter;

                    // With the cell beyond the definition, the rest of this modifier is skipped,
                    // so no width is taken from it.
                    if (cellIndex >= defTable.rgTc80.Length)
                        continue;

                    cellProperties = defTable.rgTc80[cellIndex];

                    AddElement(cellPropertiesElement, ResourceStrings.GetString(-1865410311), cellProperties.textFlow.ToString(), false);

                    // Only fvmMerge and fvmRestart produce the merge element, each with its own
                    // value. Every other flag writes nothing.
                    if (cellProperties.vertMerge == Global.VerticalMergeFlag.fvmMerge)
                    AddElement(cellPropertiesElement, ResourceStrings.GetString(-1865410347), ResourceStrings.GetString(-1865410344), false);
                    else if (cellProperties.vertMerge == Global.VerticalMergeFlag.fvmRestart)
                    AddElement(cellPropertiesElement, ResourceStrings.GetString(-1865410347), ResourceStrings.GetString(-1865407991), false);
                    AddElement(cellPropertiesElement, ResourceStrings.GetString(-1865408193), cellProperties.vertAlign.ToString(), false);

                    if (cellProperties.fFitText)
                    AddElement(cellPropertiesElement, ResourceStrings.GetString(-1865410359), string.Empty, false);
                    if (cellProperties.fNoWrap)
                    AddElement(cellPropertiesElement, ResourceStrings.GetString(-1865408711), string.Empty, true);

                    // For boundaries {0, 1440, 4320} and cellIndex 1, the width is 4320 - 1440 =
                    // 2880. rgdxaCenter needs at least cellIndex + 2 entries.
                    cellWidth = (short)(defTable.rgdxaCenter[cellIndex + 1] - defTable.rgdxaCenter[cellIndex]);

                    if (preferredWidthType != Global.CellWidthType.ftsNil)
                        continue;

                    preferredWidth = cellProperties.wWidth;
                    preferredWidthType = cellProperties.ftsWidth;
                    continue;
                case SinglePropertyModifier.OperationCode.sprmTCellPadding:
                    
                    // Argument layout: byte 0 is the first cell, byte 1 the exclusive end cell,
                    // byte 2 the side bits, and bytes 4 and 5 the padding; byte 3 is not read.
                    byte firstCell = modifier.Arguments[0];
                    byte lastCell = modifier.Arguments[1];
                    // BitArray numbers bits from the least significant. Bits 0 to 3 use the same
                    // element names as the top, left, bottom and right border nodes below.
                    System.Collections.BitArray paddingSides = new(new[] { modifier.Arguments[2] });
                    short padding = BitConverter.ToInt16(modifier.Arguments, 4);

                    // Cells are covered over the half-open range: first 0 and last 3 cover cells
                    // 0, 1 and 2.
                    if (cellIndex < firstCell || cellIndex >= lastCell)
                        continue;

                    if (paddingSides[0])
                    AppendKeyedElement(cellMarginsElement, ResourceStrings.GetString(-1865406271), padding.ToString(), true);

                    if (paddingSides[1])
                    AppendKeyedElement(cellMarginsElement, ResourceStrings.GetString(-1865406415), padding.ToString(), true);

                    if (paddingSides[2])
                    AppendKeyedElement(cellMarginsElement, ResourceStrings.GetString(-1865404617), padding.ToString(), true);

                    if (paddingSides[3])
                    AppendKeyedElement(cellMarginsElement, ResourceStrings.GetString(-1865406365), padding.ToString(), true);

                    continue;
                case SinglePropertyModifier.OperationCode.sprmTDefTableShd:
                    // The three shading modifiers cover consecutive ranges at offsets 0, 21 and
                    // 43. For example, cell 25 is read from position 4 of the second.
                    WriteCellShading(modifier.Arguments, cellIndex);
                    continue;
                case SinglePropertyModifier.OperationCode.sprmTDefTableShd2nd:
                    WriteCellShading(modifier.Arguments, cellIndex - 21);
                    continue;
                case SinglePropertyModifier.OperationCode.sprmTDefTableShd3rd:
                    WriteCellShading(modifier.Arguments, cellIndex - 43);
                    continue;
                case SinglePropertyModifier.OperationCode.sprmTCellWidth:
                    
                    firstCell = modifier.Arguments[0];
                    lastCell = modifier.Arguments[1];

                    if (cellIndex < firstCell || cellIndex >= lastCell)
                        continue;
    
                    // Byte 2 is the width type, and bytes 3 and 4 hold the width.
                    preferredWidthType = (Global.CellWidthType) modifier.Arguments[2];
                    preferredWidth = BitConverter.ToInt16(modifier.Arguments, 3);
                    continue;
                case SinglePropertyModifier.OperationCode.sprmTVertAlign:
                    
                    firstCell = modifier.Arguments[0];
                    lastCell = modifier.Arguments[1];

                    if (cellIndex < firstCell || cellIndex >= lastCell)
                        continue;
    
                    // Byte 2 maps to 0 top, 1 center and 2 bottom. Any other byte turns into its
                    // number as text.
                    AddElement(cellPropertiesElement, ResourceStrings.GetString(-1865408193), ((CellVerticalAlign) modifier.Arguments[2]).ToString(), true);
                    continue;
                case SinglePropertyModifier.OperationCode.sprmTFitText:
                    
                    firstCell = modifier.Arguments[0];
                    lastCell = modifier.Arguments[1];

                    if (cellIndex < firstCell || cellIndex >= lastCell)
                        continue;
                    
                    AddElement(cellPropertiesElement, ResourceStrings.GetString(-1865410359), modifier.Arguments[2].ToString(), true);
                    continue;
                case SinglePropertyModifier.OperationCode.sprmTSetBrc:

                    firstCell = modifier.Arguments[0];
                    lastCell = modifier.Arguments[1];
                    // Bit masks: 1 top, 2 left, 4 bottom, 8 right, 16 diagonal down, 32 diagonal
                    // up. The 8 border bytes start at offset 3, so at least 11 argument bytes are
                    // needed.
                    int borderSides = modifier.Arguments[2];

                    if (cellIndex < firstCell || cellIndex >= lastCell)
                        continue;
                
                    byte[] borderBytes = new byte[8];
                    Array.Copy(modifier.Arguments, 3, borderBytes, 0, 8);
                    // Each side selected here gets its own instance, so a later colour change
                    // applied to one of those sides leaves the others alone.
                    
                    if (DataReaderHelpers.HasAllFlags(borderSides, 1))
                        topBorder = new(borderBytes);
                    if (DataReaderHelpers.HasAllFlags(borderSides, 2))
                        leftBorder = new(borderBytes);
                    if (DataReaderHelpers.HasAllFlags(borderSides, 4))
                        bottomBorder = new(borderBytes);
                    if (DataReaderHelpers.HasAllFlags(borderSides, 8))
                        rightBorder = new(borderBytes);
                    if (DataReaderHelpers.HasAllFlags(borderSides, 16))
                        diagonalDownBorder = new(borderBytes);
                    if (DataReaderHelpers.HasAllFlags(borderSides, 32))
                        diagonalUpBorder = new(borderBytes);
                    continue;
                case SinglePropertyModifier.OperationCode.sprmTBrcLeftCv:
                    
                    // Four colour bytes per cell, with cell N at offset N*4. For example,
                    // cellIndex 2 needs at least 12 bytes, or this modifier is skipped.
                    if (modifier.Arguments.Length < (cellIndex + 1) * 4)
                        continue;

                    Array.Copy(modifier.Arguments, cellIndex * 4, colorBytes, 0, 4);
                    // Can create a left border where none was set; see ApplyBorderColor.
                    ApplyBorderColor(ref leftBorder, colorBytes);
                    continue;
                case SinglePropertyModifier.OperationCode.sprmTBrcTopCv:
                    
                    if (modifier.Arguments.Length < (cellIndex + 1) * 4)
                        continue;

                    Array.Copy(modifier.Arguments, cellIndex * 4, colorBytes, 0, 4);
                    ApplyBorderColor(ref topBorder, colorBytes);
                    continue;
                case SinglePropertyModifier.OperationCode.sprmTBrcRightCv:
                    
                    if (modifier.Arguments.Length < (cellIndex + 1) * 4)
                        continue;
                    
                    Array.Copy(modifier.Arguments, cellIndex * 4, colorBytes, 0, 4);
                    ApplyBorderColor(ref rightBorder, colorBytes);
                    continue;
                case SinglePropertyModifier.OperationCode.sprmTBrcBottomCv:
                    
                    if (modifier.Arguments.Length < (cellIndex + 1) * 4)
                        continue;
                    
                    Array.Copy(modifier.Arguments, cellIndex * 4, colorBytes, 0, 4);
                    ApplyBorderColor(ref bottomBorder, colorBytes);
                    continue;
                default:
                    continue;
            }
        }

        #endregion

        #region OOXML

        #region Cell properties

        XmlElement widthElement = document.CreateElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865408724), ResourceStrings.GetString(-1865396802));
        XmlAttribute typeAttribute = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865396802));
        XmlAttribute widthAttribute = document.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865396802));

        typeAttribute.Value = preferredWidthType.ToString();
        widthAttribute.Value = preferredWidth.ToString();

        widthElement.Attributes.Append(typeAttribute);
        widthElement.Attributes.Append(widthAttribute);
        
        // Appended on every call, so the properties element already has a child by the final
        // check.
        cellPropertiesElement.AppendChild(widthElement);

        #endregion

        #region Grid span

        if (gridColumnWidths.Count > 0)
        {
            spanCount = 1;

            // For grid {1000, 1000, 1000}, column 0 and width 2500, the totals run 1000, 2000,
            // 3000, stopping at span 3. When the start column is the last one, the loop adds
            // nothing and span 1 is still written.
            if (gridColumnIndex < gridColumnWidths.Count && cellWidth > gridColumnWidths[gridColumnIndex])
            {
                int totalWidth = gridColumnWidths[gridColumnIndex];
                
                for (int column = gridColumnIndex + 1; column < gridColumnWidths.Count; column++)
                {
                    spanCount++;
                    totalWidth += gridColumnWidths[column];

                    if (totalWidth >= cellWidth)
                        break;
                }

                AddElement(cellPropertiesElement, ResourceStrings.GetString(-1865408750), spanCount.ToString(), true);
            }
        }

        #endregion

        #region Cell margins

        // Appended only if some padding side applied, and it follows the width and span.
        if (cellMarginsElement.ChildNodes.Count > 0)
            cellPropertiesElement.AppendChild(cellMarginsElement);

        #endregion

        #region Cell borders

        XmlNode topNode;
        XmlNode leftNode;
        XmlNode bottomNode;
        XmlNode rightNode;
        XmlNode diagonalDownNode;
        XmlNode diagonalUpNode;
        // Border nodes are appended in fixed order (top, left, bottom, right, down and up
        // diagonals), whatever order the modifiers came in.
        if (topBorder != null)
        {
            topNode = document.CreateNode(XmlNodeType.Element, ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865406271), ResourceStrings.GetString(-1865396802));
            WriteBorder(topBorder, topNode);
            AppendReplacingNode(cellBordersElement, topNode);
        }

        if (leftBorder != null)
        {
            leftNode = document.CreateNode(XmlNodeType.Element, ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865406415), ResourceStrings.GetString(-1865396802));
            WriteBorder(leftBorder, leftNode); 
            AppendReplacingNode(cellBordersElement, leftNode);
        }

        if (bottomBorder != null)
        {
            bottomNode = document.CreateNode(XmlNodeType.Element, ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865404617), ResourceStrings.GetString(-1865396802));
            WriteBorder(bottomBorder, bottomNode); 
            AppendReplacingNode(cellBordersElement, bottomNode);
        }

        if (rightBorder != null)
        {
            rightNode = document.CreateNode(XmlNodeType.Element, ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865406365), ResourceStrings.GetString(-1865396802));
            WriteBorder(rightBorder, rightNode); 
            AppendReplacingNode(cellBordersElement, rightNode);
        }

        if (diagonalDownBorder != null)
        {
            diagonalDownNode = document.CreateNode(XmlNodeType.Element, ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865408765), ResourceStrings.GetString(-1865396802));
            WriteBorder(diagonalDownBorder, diagonalDownNode);
            AppendReplacingNode(cellBordersElement, diagonalDownNode);
        }

        if (diagonalUpBorder != null)
        {
            diagonalUpNode = document.CreateNode(XmlNodeType.Element, ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865408649), ResourceStrings.GetString(-1865396802));
            WriteBorder(diagonalUpBorder, diagonalUpNode);
            AppendReplacingNode(cellBordersElement, diagonalUpNode);
        }

        if (cellBordersElement.ChildNodes.Count > 0)
            cellPropertiesElement.AppendChild(cellBordersElement);

        #endregion

        // Writes the element with everything appended to it to the output writer.
        if (cellPropertiesElement.ChildNodes.Count > 0 || cellPropertiesElement.Attributes.Count > 0)
            cellPropertiesElement.WriteTo(writer);

        #endregion
    }

    #region Private methods

    /// <summary>
    /// Entries are 10 bytes when the data length is a multiple of 10, and otherwise 2. So 30 bytes
    /// hold three entries and 6 bytes hold three. An index past the data, or a negative one,
    /// returns without writing.
    /// </summary>
    private void WriteCellShading(byte[] data, int index)
    {
        int size = 2;
        
        if (data.Length % 10 == 0)
            size = 10;

        byte[] buffer = new byte[size];

        if (index * size >= data.Length)
            return;

        if (index < 0)
            return;

        Array.Copy(data, index * buffer.Length, buffer, 0, buffer.Length);
        ShadingDescriptor shading = new(buffer);
        WriteShading(cellPropertiesElement, shading);
    }

    private int FindTableBordersIndex(List<SinglePropertyModifier> modifiers)
    {
        #region Variables

        int index = -1;

        #endregion

        #region Function block

        for (int i = 0; i < modifiers.Count; i++)
        {
            if (modifiers[i].OpCode == SinglePropertyModifier.OperationCode.sprmTTableBorders || 
                modifiers[i].OpCode == SinglePropertyModifier.OperationCode.sprmTTableBorders80)
            {
                index = i;
            }
        }

        return index;

        #endregion
    }

    /// <summary>
    /// An all-0xFF colour marks the border nil, creating an empty one if needed, and stops there.
    /// When byte 3 is 0, the four bytes become cv as a BitConverter Int32, ico becomes auto, and a
    /// missing border is created with dptLineWidth 7 and brcType 1. Any other colour changes
    /// nothing.
    /// </summary>
    private static void ApplyBorderColor(ref BorderCode? border, byte[] color)
    {
        if (color != null && color.Length == 4)
        {
            if (color[0] == 255 && color[1] == 255 && color[2] == 255 && color[3] == 255)
            {
                if (border == null) 
                    border = new();
                    
                border.fNil = true;
                return;
            }
        
            if (color[3] == 0)
            {
                if (border == null) 
                    border = new() { dptLineWidth = 7, brcType = 1 };
                
                border.cv = BitConverter.ToInt32(color, 0);
                border.ico = Global.ColorIdentifier.auto;
            }
        }
    }

    #endregion

    /// <summary>
    /// Values 0 to 2 are written through ToString, so the member names become the attribute text.
    /// </summary>
    private enum CellVerticalAlign : int
    {
        top,
        center,
        bottom
    }
}

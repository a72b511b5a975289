/*
 * Writes drawing shapes through a MarkupWriter. WriteShapeByType picks a writer from the shape's
 * ShapeType: lines get their own writer, and other types go through WriteCustomShape with a
 * per-type geometry callback. WriteShape writes picture or text box content instead. Every writer
 * keeps the same bracket discipline: an afyb call opens a block, afyc calls chained on it add
 * key/value pairs, any further afyb/afxz pairs go in before the block closes, and a matching afxz
 * closes it. Most geometry callbacks emit fixed resource-string pairs and a formula list looked up
 * by shape type, while the four single arrows compute one value from the shape's width and height.
 * Pictures share state through the export context: WriteNamedPicture stores a name per picture in
 * the map returned by bqfg, and both picture writers read a reference from the map returned by
 * bqff.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;
using GemBox.Document.Drawing;

internal static partial class DrawingXmlExporter {
    /// <summary>
    /// Geometry for ShapeType.Custom, built from the ShapeInfo returned by clhc rather than from
    /// fixed resource strings. The cast throws InvalidCastException for any non-null object that is
    /// not a ShapeInfo, so WriteShapeByType tests clhc with "is" before choosing this callback.
    /// </summary>
    private static void WriteCustomGeometry(MarkupWriter writer, Shape shape) {
        ShapeInfo info = (ShapeInfo) shape.clhc();
        writer.afyb(ResourceStrings.GetString(-1864978601));
        // Pairs follow the enumeration order of info.Attributes; an empty collection leaves the
        // block with no pairs, only its opening and closing calls.
        foreach (KeyValuePair<string, string> attribute in info.Attributes) writer.afyc(attribute.Key, attribute.Value);
        // The formulas from GetNames are numbered from 0 by WriteEquations. They are written after
        // the pairs and before the block closes, so they stay inside it.
        WriteEquations(writer, info.GetNames());
        writer.afxz();
    }

    /// <summary>
    /// Every fixed geometry writer opens a block with key -1864978601 and pairs -1864978828 with
    /// -1864978844. All but the three flowchart writers also pair -1864978539 with -1864978557. A
    /// diamond takes nothing from the shape, so every diamond produces the same output whatever its
    /// size.
    /// </summary>
    private static void WriteDiamondGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864978915)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864978761));
        // The formula list comes from ShapeStringTable by ShapeType, so the pairs above and the
        // table entry for Diamond must be changed together.
        WriteEquations(writer, ShapeType.Diamond);
        writer.afxz();
    }

    /// <summary>
    /// A down arrow is one of the four single arrows whose -1864978746 value depends on the shape's
    /// aspect ratio. It also adds a second block nested after its formulas.
    /// </summary>
    private static void WriteDownArrowGeometry(MarkupWriter writer, Shape shape) {
        Size size = shape.Layout.Size;
        // Only a shape taller than it is wide changes the value. Height 200 and width 100 give
        // 21600 - 10800/200*100 = 21600 - 5400 = 16200. Equal sides give 10800, and the cast
        // truncates, so height 70 and width 40 give 15428.
        int definition = ((size.Height > size.Width) ? ((int) (21600.0 - 10800.0 / size.Height * size.Width)) : 10800);
        // The computed integer is written with the resource string -1864979151 appended, the same
        // suffix the other three single arrows use.
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864978809)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864978708)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), $"{definition}{ResourceStrings.GetString(-1864979151)}").afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864979163));
        WriteEquations(writer, ShapeType.DownArrow);
        // This trailing block is written before the outer afxz on the next line, so it sits inside
        // the geometry block. Its five pairs are identical to the up arrow's.
        writer.afyb(ResourceStrings.GetString(-1864979089)).afyc(ResourceStrings.GetString(-1864979107), ResourceStrings.GetString(-1864979022)).afyc(ResourceStrings.GetString(-1864979034), ResourceStrings.GetString(-1865221961)).afyc(ResourceStrings.GetString(-1864979068), ResourceStrings.GetString(-1865370070)).afyc(ResourceStrings.GetString(-1864978974), ResourceStrings.GetString(-1865221961)).afyc(ResourceStrings.GetString(-1864979008), ResourceStrings.GetString(-1864978466)).afxz();
        writer.afxz();
    }

    /// <summary>
    /// The three flowchart writers replace the usual -1864978557 value for key -1864978539 with one
    /// of their own. They also leave out the -1864978435 and -1864978494 pairs that most other
    /// shapes carry.
    /// </summary>
    private static void WriteFlowchartDecisionGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864979410)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864979440)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864979338));
        WriteEquations(writer, ShapeType.FlowchartDecision);
        writer.afxz();
    }

    /// <summary>
    /// Manual input adds a -1864978701 pair, which the decision and process writers do not have.
    /// </summary>
    private static void WriteFlowchartManualInputGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864979352)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864979366)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864979280)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864979296));
        WriteEquations(writer, ShapeType.FlowchartManualInput);
        writer.afxz();
    }

    /// <summary>
    /// Same key set as the decision writer, but each of its values differs.
    /// </summary>
    private static void WriteFlowchartProcessGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864979326)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864979212)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864979220));
        WriteEquations(writer, ShapeType.FlowchartProcess);
        writer.afxz();
    }

    /// <summary>
    /// The hexagon carries a fixed -1864978746 value, whereas the single arrows compute theirs from
    /// the shape size. Its key layout is the same as the octagon's.
    /// </summary>
    private static void WriteHexagonGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864979250)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864981724)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864981642)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864981640));
        WriteEquations(writer, ShapeType.Hexagon);
        writer.afxz();
    }

    /// <summary>
    /// Its -1864978746 value, -1864981552, is shared with the pentagon arrow.
    /// </summary>
    private static void WriteIsoscelesTriangleGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864981598)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864981606)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864981552)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864981564));
        WriteEquations(writer, ShapeType.IsoscelesTriangle);
        writer.afxz();
    }

    /// <summary>
    /// The left arrow is the mirror case of the right arrow: the computed value stays below 10800
    /// instead of above it.
    /// </summary>
    private static void WriteLeftArrowGeometry(MarkupWriter writer, Shape shape) {
        Size size = shape.Layout.Size;
        // Only a shape wider than it is tall changes the value. Width 200 and height 100 give
        // 10800/200*100 = 5400, and a square gives 10800.
        int definition = ((size.Width <= size.Height) ? 10800 : ((int) (10800.0 / size.Width * size.Height)));
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864981971)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864982011)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), $"{definition}{ResourceStrings.GetString(-1864979151)}").afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864981889));
        WriteEquations(writer, ShapeType.LeftArrow);
        // The last four pairs match the right arrow's trailing block, and the -1864979107 value
        // matches the up and down arrows. The block is nested because the outer close comes after
        // it.
        writer.afyb(ResourceStrings.GetString(-1864979089)).afyc(ResourceStrings.GetString(-1864979107), ResourceStrings.GetString(-1864979022)).afyc(ResourceStrings.GetString(-1864979034), ResourceStrings.GetString(-1865221961)).afyc(ResourceStrings.GetString(-1864979068), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978974), ResourceStrings.GetString(-1865221961)).afyc(ResourceStrings.GetString(-1864979008), ResourceStrings.GetString(-1865370070)).afxz();
        writer.afxz();
    }

    /// <summary>
    /// Both double arrows carry the same fixed -1864978746 value, -1864981793, instead of a
    /// size-based one.
    /// </summary>
    private static void WriteLeftRightArrowGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864981851)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864981861)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864981793)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864981811));
        WriteEquations(writer, ShapeType.LeftRightArrow);
        writer.afxz();
    }

    /// <summary>
    /// Same key order as the hexagon, with octagon-specific values for -1864978909, -1864978701,
    /// -1864978746 and -1864978864.
    /// </summary>
    private static void WriteOctagonGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864982189)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864982199)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864982031)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864982043));
        WriteEquations(writer, ShapeType.Octagon);
        writer.afxz();
    }

    /// <summary>
    /// The oval has no -1864978746 pair and chains -1864978828 first. It adds a one-pair trailing
    /// block whose -1864979107 value is shared with both rectangular callouts and the right arrow.
    /// </summary>
    private static void WriteOvalGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864982507)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864982517)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864982435));
        WriteEquations(writer, ShapeType.Oval);
        // Written after WriteEquations and before the outer afxz, so this block ends up after the
        // formulas inside the geometry block.
        writer.afyb(ResourceStrings.GetString(-1864979089))
         .afyc(ResourceStrings.GetString(-1864979107), ResourceStrings.GetString(-1864982279))
         .afxz();
        writer.afxz();
    }

    /// <summary>
    /// The oval callout shares its -1864978746 value, -1864980731, with both rectangular callouts.
    /// Unlike them, it writes no trailing block.
    /// </summary>
    private static void WriteOvalCalloutGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864982291)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864982335)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864980731)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864980620));
        WriteEquations(writer, ShapeType.OvalCallout);
        writer.afxz();
    }

    /// <summary>
    /// Shares its -1864978746 value, -1864980510, with the trapezoid.
    /// </summary>
    private static void WriteParallelogramGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864980664)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864980562)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864980510)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864980522));
        WriteEquations(writer, ShapeType.Parallelogram);
        writer.afxz();
    }

    /// <summary>
    /// Its -1864978746 value, -1865175930, is used by no other writer here.
    /// </summary>
    private static void WritePentagonGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864980954)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864980964)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1865175930)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864980882));
        WriteEquations(writer, ShapeType.Pentagon);
        writer.afxz();
    }

    /// <summary>
    /// Shares its -1864978746 value with the isosceles triangle, but has its own values for
    /// -1864978909, -1864978701 and -1864978864.
    /// </summary>
    private static void WritePentagonArrowGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864980817)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864980840)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864981552)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864980752));
        WriteEquations(writer, ShapeType.PentagonArrow);
        writer.afxz();
    }

    /// <summary>
    /// Only three pairs and no formula list, so ShapeStringTable is never consulted for rectangles.
    /// The block is closed in the same chain that opens it.
    /// </summary>
    private static void WriteRectangleGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864980792)).afxz();
    }

    /// <summary>
    /// Key -1864978909 reuses the -1864978557 value that key -1864978539 also gets. The trailing
    /// block is the same one-pair block the oval writes.
    /// </summary>
    private static void WriteRectangularCalloutGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864981222)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844))
         .afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864980731)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864981238));
        WriteEquations(writer, ShapeType.RectangularCallout);
        writer.afyb(ResourceStrings.GetString(-1864979089)).afyc(ResourceStrings.GetString(-1864979107), ResourceStrings.GetString(-1864982279)).afxz();
        writer.afxz();
    }

    /// <summary>
    /// The right arrow chains -1864978828 first, then computes its -1864978746 value from the shape
    /// size as the other single arrows do.
    /// </summary>
    private static void WriteRightArrowGeometry(MarkupWriter writer, Shape shape) {
        Size size = shape.Layout.Size;
        // Only a shape wider than it is tall changes the value. Width 200 and height 100 give
        // 21600 - 10800/200*100 = 16200, and width 300 with height 100 gives 21600 - 3600 = 18000.
        int definition = (size.Width <= size.Height) ? 10800 : ((int) (21600.0 - 10800.0 / size.Width * size.Height));
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864981450)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864982011)).afyc(ResourceStrings.GetString(-1864978746), $"{definition}{ResourceStrings.GetString(-1864979151)}").afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864981470));
        WriteEquations(writer, ShapeType.RightArrow);
        // The first pair matches the oval's trailing block, and the remaining four are the same as
        // the left arrow's.
        writer.afyb(ResourceStrings.GetString(-1864979089)).afyc(ResourceStrings.GetString(-1864979107), ResourceStrings.GetString(-1864982279)).afyc(ResourceStrings.GetString(-1864979034), ResourceStrings.GetString(-1865221961)).afyc(ResourceStrings.GetString(-1864979068), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978974), ResourceStrings.GetString(-1865221961))
         .afyc(ResourceStrings.GetString(-1864979008), ResourceStrings.GetString(-1865370070)).afxz();
        writer.afxz();
    }

    /// <summary>
    /// The right triangle has no -1864978746 pair, so its formula list alone fixes its shape.
    /// </summary>
    private static void WriteRightTriangleGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864981396)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864981437)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864981332));
        WriteEquations(writer, ShapeType.RightTriangle);
        writer.afxz();
    }

    /// <summary>
    /// Shares its -1864978746 value, -1864981268, with the round and snip same-side corner
    /// rectangles.
    /// </summary>
    private static void WriteRoundDiagonalCornerRectangleGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864981258)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864981268)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864981282));
        WriteEquations(writer, ShapeType.RoundDiagonalCornerRectangle);
        writer.afxz();
    }

    /// <summary>
    /// The only fixed writer that pairs -1864978435 and -1864978494 with -1865370070 instead of
    /// -1864978466. Its trailing block has four pairs, and its key -1864983988 is used nowhere
    /// else.
    /// </summary>
    private static void WriteRoundedRectangleGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1865370070)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1865370070)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864984002)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1865354574)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864984024));
        WriteEquations(writer, ShapeType.RoundedRectangle);
        // Nested inside the geometry block because the outer afxz follows on the next line.
        writer.afyb(ResourceStrings.GetString(-1864979089)).afyc(ResourceStrings.GetString(-1864983988), ResourceStrings.GetString(-1865187463)).afyc(ResourceStrings.GetString(-1864979107), ResourceStrings.GetString(-1864983903)).afyc(ResourceStrings.GetString(-1864979034), ResourceStrings.GetString(-1865221961)).afyc(ResourceStrings.GetString(-1864979068), ResourceStrings.GetString(-1865370070)).afxz();
        writer.afxz();
    }

    /// <summary>
    /// Same keys as the rectangular callout, with different -1864978909 and -1864978864 values, and
    /// the same one-pair trailing block.
    /// </summary>
    private static void WriteRoundedRectangularCalloutGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864983916)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864981222)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864980731)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864983926));
        WriteEquations(writer, ShapeType.RoundedRectangularCallout);
        writer.afyb(ResourceStrings.GetString(-1864979089)).afyc(ResourceStrings.GetString(-1864979107), ResourceStrings.GetString(-1864982279)).afxz();
        writer.afxz();
    }

    /// <summary>
    /// Differs from the diagonal variant only in its -1864978909 and -1864978864 values.
    /// </summary>
    private static void WriteRoundSameSideCornerRectangleGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864984129)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864981268)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864984171));
        WriteEquations(writer, ShapeType.RoundSameSideCornerRectangle);
        writer.afxz();
    }

    /// <summary>
    /// Shares its -1864978746 value, -1864984337, with the snip single corner rectangle.
    /// </summary>
    private static void WriteRoundSingleCornerRectangleGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864984330)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864984337)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864984365));
        WriteEquations(writer, ShapeType.RoundSingleCornerRectangle);
        writer.afxz();
    }

    /// <summary>
    /// The snip diagonal corner rectangle has its own -1864978746 value, unlike the snip same-side
    /// and single corner writers, which borrow theirs from the matching round variants.
    /// </summary>
    private static void WriteSnipDiagonalCornerRectangleGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864982704)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864982602)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864982600));
        WriteEquations(writer, ShapeType.SnipDiagonalCornerRectangle);
        writer.afxz();
    }

    /// <summary>
    /// Differs from the round same-side writer only in its -1864978909 and -1864978864 values.
    /// </summary>
    private static void WriteSnipSameSideCornerRectangleGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864982572)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864981268)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864982582));
        WriteEquations(writer, ShapeType.SnipSameSideCornerRectangle);
        writer.afxz();
    }

    /// <summary>
    /// Differs from the round single corner writer only in its -1864978909 and -1864978864 values.
    /// </summary>
    private static void WriteSnipSingleCornerRectangleGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864982937)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864984337)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864982945));
        WriteEquations(writer, ShapeType.SnipSingleCornerRectangle);
        writer.afxz();
    }

    /// <summary>
    /// No formula list and no -1864978864 pair. Key -1864978909 gets the -1864978557 value, and the
    /// block closes in the same chain.
    /// </summary>
    private static void WriteTextPathGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afxz();
    }

    /// <summary>
    /// Same key layout as the parallelogram, with its own values for -1864978909, -1864978701 and
    /// -1864978864.
    /// </summary>
    private static void WriteTrapezoidGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864982871)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864982912)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864980510)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864982792));
        WriteEquations(writer, ShapeType.Trapezoid);
        writer.afxz();
    }

    /// <summary>
    /// The up arrow is the vertical counterpart of the left arrow: the computed value is reduced
    /// only for tall shapes.
    /// </summary>
    private static void WriteUpArrowGeometry(MarkupWriter writer, Shape shape) {
        Size size = shape.Layout.Size;
        // Height 200 and width 100 give 10800/200*100 = 5400, and height 150 with width 100 give
        // 7200. A shape at least as wide as it is tall gives 10800.
        int definition = size.Height <= size.Width ? 10800 : (int) (10800.0 / size.Height * size.Width);
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864982840)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864978708)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), $"{definition}{ResourceStrings.GetString(-1864979151)}")
         .afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864983264));
        WriteEquations(writer, ShapeType.UpArrow);
        // Same five pairs as the down arrow's trailing block.
        writer.afyb(ResourceStrings.GetString(-1864979089)).afyc(ResourceStrings.GetString(-1864979107), ResourceStrings.GetString(-1864979022)).afyc(ResourceStrings.GetString(-1864979034), ResourceStrings.GetString(-1865221961)).afyc(ResourceStrings.GetString(-1864979068), ResourceStrings.GetString(-1865370070)).afyc(ResourceStrings.GetString(-1864978974), ResourceStrings.GetString(-1865221961)).afyc(ResourceStrings.GetString(-1864979008), ResourceStrings.GetString(-1864978466)).afxz();
        writer.afxz();
    }

    /// <summary>
    /// Same key layout as the left-right arrow, with vertical-specific values apart from the shared
    /// -1864978746.
    /// </summary>
    private static void WriteUpDownArrowGeometry(MarkupWriter writer, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864978601)).afyc(ResourceStrings.GetString(-1864978539), ResourceStrings.GetString(-1864978557)).afyc(ResourceStrings.GetString(-1864978435), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978494), ResourceStrings.GetString(-1864978466)).afyc(ResourceStrings.GetString(-1864978909), ResourceStrings.GetString(-1864983210)).afyc(ResourceStrings.GetString(-1864978701), ResourceStrings.GetString(-1864983220)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1864978844)).afyc(ResourceStrings.GetString(-1864978746), ResourceStrings.GetString(-1864981793)).afyc(ResourceStrings.GetString(-1864978864), ResourceStrings.GetString(-1864983168));
        WriteEquations(writer, ShapeType.UpDownArrow);
        writer.afxz();
    }

    /// <summary>
    /// Lines skip WriteCustomShape. They open their own block and carry a position and size taken
    /// from the layout instead of a geometry callback.
    /// </summary>
    private static void WriteLine(MarkupWriter writer, ExportContext context, Shape shape) {
        Layout layout = shape.Layout;
        // The position stays 0 unless a floating layout gives an explicit coordinate.
        double x = 0.0, y = 0.0;
        double width = layout.Size.Width;
        double height = layout.Size.Height;
        FloatingLayout floatingLayout = layout as FloatingLayout;
        // Each axis is checked separately. A floating line placed horizontally by coordinate 72
        // but vertically by any other position type gets x = 72 and y = 0.
        if (floatingLayout != null) {
            if (floatingLayout.HorizontalPosition.PositionType == HorizontalPositionType.Coordinate) x = floatingLayout.HorizontalPosition.Value;
            if (floatingLayout.VerticalPosition.PositionType == VerticalPositionType.Coordinate) y = floatingLayout.VerticalPosition.Value;
        }

        // The size and position pairs go onto the opening call before WriteFrameAttributes and the
        // metadata blocks. All four values are passed to FormatInches with LengthUnit.Point.
        writer.afyb(ResourceStrings.GetString(-1864972873)).afyc(ResourceStrings.GetString(-1864978828), ResourceStrings.GetString(-1865406322)).afyc(ResourceStrings.GetString(-1864980327), DocumentConverters.FormatInches(x, LengthUnit.Point)).afyc(ResourceStrings.GetString(-1864980225), DocumentConverters.FormatInches(y, LengthUnit.Point)).afyc(ResourceStrings.GetString(-1864980340), DocumentConverters.FormatInches(width, LengthUnit.Point)).afyc(ResourceStrings.GetString(-1864980254), DocumentConverters.FormatInches(height, LengthUnit.Point));
        WriteFrameAttributes(writer, context, shape);
        WriteMetadata(writer, shape.Metadata);
        writer.afxz();
    }

    /// <summary>
    /// This is the shared frame for every non-line shape type. It writes the frame attributes and
    /// metadata first, then the geometry block from the callback, all inside the block opened here.
    /// The callback gets only the writer and the shape, not the context.
    /// </summary>
    private static void WriteCustomShape(MarkupWriter writer, ExportContext context, Shape shape, Action<MarkupWriter, Shape> writeGeometry) {
        writer.afyb(ResourceStrings.GetString(-1864972894));
        WriteFrameAttributes(writer, context, shape);
        WriteMetadata(writer, shape.Metadata);
        writeGeometry(writer, shape);
        writer.afxz();
    }

    /// <summary>
    /// The description text is written through afyd between its own open and close.
    /// </summary>
    private static void WriteDescription(MarkupWriter writer, string description) {
        writer.afyb(ResourceStrings.GetString(-1864978586)).afyd(description).afxz();
    }

    /// <summary>
    /// Looks up the formula list for one shape type in ShapeStringTable and numbers it through the
    /// list overload.
    /// </summary>
    private static void WriteEquations(MarkupWriter writer, ShapeType shapeType) {
        List<string> list = ShapeStringTable.GetShapeStrings()[shapeType];
        WriteEquations(writer, list);
    }

    /// <summary>
    /// The counter restarts at 0 on each call, so the numbering is local to one geometry block.
    /// </summary>
    private static void WriteEquations(MarkupWriter writer, List<string> formulas) {
        int index = 0;
        // Each formula gets its own block, named with the -1865223057 prefix and its position.
        // Three formulas get suffixes 0, 1 and 2.
        foreach (string formula in formulas) writer.afyb(ResourceStrings.GetString(-1864978629)).afyc(ResourceStrings.GetString(-1864978682), $"{ResourceStrings.GetString(-1865223057)}{index++}").afyc(ResourceStrings.GetString(-1864980274), formula).afxz();
    }

    /// <summary>
    /// The name is stored in the map returned by bqfg before anything is written, so later lookups
    /// by picture see it. The reference written next comes from the map returned by bqff.
    /// </summary>
    private static void WriteNamedPicture(MarkupWriter writer, ExportContext context, string name, Picture picture) {
        context.bqfg()[picture] = name;
        writer.afyb(ResourceStrings.GetString(-1864979480)).afyc(ResourceStrings.GetString(-1864978682), name).afyc(ResourceStrings.GetString(-1864978665), context.bqff()[picture]).afyc(ResourceStrings.GetString(-1864983462), ResourceStrings.GetString(-1864983479)).afyc(ResourceStrings.GetString(-1864983363), ResourceStrings.GetString(-1864983383)).afxz();
    }

    /// <summary>
    /// Reads the picture's reference from the map returned by bqff, the same one WriteNamedPicture
    /// uses. The content type comes from ContentTypeMapper.arnw for the picture's format. Two of
    /// its pairs share keys and values with WriteNamedPicture.
    /// </summary>
    private static void WriteImage(MarkupWriter writer, ExportContext context, Picture picture) {
        string reference = context.bqff()[picture];
        writer.afyb(ResourceStrings.GetString(-1864978614)).afyc(ResourceStrings.GetString(-1864978665), reference).afyc(ResourceStrings.GetString(-1864983396), ResourceStrings.GetString(-1864983413)).afyc(ResourceStrings.GetString(-1864983462), ResourceStrings.GetString(-1864983479)).afyc(ResourceStrings.GetString(-1864983363), ResourceStrings.GetString(-1864983383)).afyc(ResourceStrings.GetString(-1864983298), ContentTypeMapper.arnw(picture.Format)).afxz();
    }

    /// <summary>
    /// The text box's blocks are rendered by BlockRenderer.bwjq inside this writer's block, so they
    /// nest within it.
    /// </summary>
    private static void WriteTextBox(MarkupWriter writer, ExportContext context, TextBox textBox) {
        writer.afyb(ResourceStrings.GetString(-1864978503));
        BlockRenderer.bwjq(writer, context, textBox.Blocks);
        writer.afxz();
    }

    /// <summary>
    /// Title is always written before description, and neither is skipped here.
    /// </summary>
    private static void WriteMetadata(MarkupWriter writer, DrawingMetadata metadata) {
        WriteTitle(writer, metadata.Title);
        WriteDescription(writer, metadata.Description);
    }

    /// <summary>
    /// Numbers pictures from 1, with the same -1865223057 prefix that WriteEquations uses for
    /// formulas. Each picture found gets its name recorded in the context.
    /// </summary>
    public static void WriteNamedPictures(MarkupWriter writer, ExportContext context) {
        int index = 1;
        // GetChildElements with true searches all descendants of the element returned by bqet, not
        // just its direct children.
        foreach (Picture item in context.bqet().GetChildElements(true, ElementType.Picture)) {
            // Rectangle pictures are skipped without using a number, so the numbers stay
            // consecutive. Pictures shaped oval, rectangle and diamond get suffixes 1 and 2.
            if (item.ShapeType != ShapeType.Rectangle) WriteNamedPicture(writer, context, $"{ResourceStrings.GetString(-1865223057)}{index++}", item);
        }
    }

    /// <summary>
    /// Writes the frame attributes, then the content, then the metadata. A shape that is neither a
    /// Picture nor a TextBox gets only its frame attributes and metadata.
    /// </summary>
    public static void WriteShape(MarkupWriter writer, ExportContext context, Shape shape) {
        writer.afyb(ResourceStrings.GetString(-1864972902));
        WriteFrameAttributes(writer, context, shape);
        // The Picture test comes first, so a shape that is a Picture is always written as an image
        // and never as a text box.
        Picture picture = shape as Picture;
        if (picture != null) {
            WriteImage(writer, context, picture);
        } else {
            TextBox box = shape as TextBox;
            if (box != null) WriteTextBox(writer, context, box);
        }

        // Metadata comes after any image or text box content inside the same block.
        WriteMetadata(writer, shape.Metadata);
        writer.afxz();
    }

    /// <summary>
    /// Any ShapeType not listed below matches no case and writes nothing at all.
    /// </summary>
    public static void WriteShapeByType(MarkupWriter writer, ExportContext context, Shape shape) {
        switch (shape.ShapeType) {
            case ShapeType.Line:
                WriteLine(writer, context, shape);
                break;
            case ShapeType.Rectangle:
                WriteCustomShape(writer, context, shape, WriteRectangleGeometry);
                break;
            case ShapeType.Parallelogram:
                WriteCustomShape(writer, context, shape, WriteParallelogramGeometry);
                break;
            case ShapeType.Trapezoid:
                WriteCustomShape(writer, context, shape, WriteTrapezoidGeometry);
                break;
            case ShapeType.Diamond:
                WriteCustomShape(writer, context, shape, WriteDiamondGeometry);
                break;
            case ShapeType.RoundedRectangle:
                WriteCustomShape(writer, context, shape, WriteRoundedRectangleGeometry);
                break;
            case ShapeType.Octagon:
                WriteCustomShape(writer, context, shape, WriteOctagonGeometry);
                break;
            case ShapeType.IsoscelesTriangle:
                WriteCustomShape(writer, context, shape, WriteIsoscelesTriangleGeometry);
                break;
            case ShapeType.RightTriangle:
                WriteCustomShape(writer, context, shape, WriteRightTriangleGeometry);
                break;
            case ShapeType.Oval:
                WriteCustomShape(writer, context, shape, WriteOvalGeometry);
                break;
            case ShapeType.Hexagon:
                WriteCustomShape(writer, context, shape, WriteHexagonGeometry);
                break;
            case ShapeType.RectangularCallout:
                WriteCustomShape(writer, context, shape, WriteRectangularCalloutGeometry);
                break;
            case ShapeType.RoundedRectangularCallout:
                WriteCustomShape(writer, context, shape, WriteRoundedRectangularCalloutGeometry);
                break;
            case ShapeType.OvalCallout:
                WriteCustomShape(writer, context, shape, WriteOvalCalloutGeometry);
                break;
            case ShapeType.DownArrow:
                WriteCustomShape(writer, context, shape, WriteDownArrowGeometry);
                break;
            case ShapeType.LeftArrow:
                WriteCustomShape(writer, context, shape, WriteLeftArrowGeometry);
                break;
            case ShapeType.RightArrow:
                WriteCustomShape(writer, context, shape, WriteRightArrowGeometry);
                break;
            case ShapeType.UpArrow:
                WriteCustomShape(writer, context, shape, WriteUpArrowGeometry);
                break;
            case ShapeType.LeftRightArrow:
                WriteCustomShape(writer, context, shape, WriteLeftRightArrowGeometry);
                break;
            case ShapeType.UpDownArrow:
                WriteCustomShape(writer, context, shape, WriteUpDownArrowGeometry);
                break;
            case ShapeType.PentagonArrow:
                WriteCustomShape(writer, context, shape, WritePentagonArrowGeometry);
                break;
            case ShapeType.Pentagon:
                WriteCustomShape(writer, context, shape, WritePentagonGeometry);
                break;
            case ShapeType.FlowchartProcess:
                WriteCustomShape(writer, context, shape, WriteFlowchartProcessGeometry);
                break;
            case ShapeType.FlowchartDecision:
                WriteCustomShape(writer, context, shape, WriteFlowchartDecisionGeometry);
                break;
            case ShapeType.FlowchartManualInput:
                WriteCustomShape(writer, context, shape, WriteFlowchartManualInputGeometry);
                break;
            case ShapeType.RoundDiagonalCornerRectangle:
                WriteCustomShape(writer, context, shape, WriteRoundDiagonalCornerRectangleGeometry);
                break;
            case ShapeType.RoundSingleCornerRectangle:
                WriteCustomShape(writer, context, shape, WriteRoundSingleCornerRectangleGeometry);
                break;
            case ShapeType.RoundSameSideCornerRectangle:
                WriteCustomShape(writer, context, shape, WriteRoundSameSideCornerRectangleGeometry);
                break;
            case ShapeType.SnipSingleCornerRectangle:
                WriteCustomShape(writer, context, shape, WriteSnipSingleCornerRectangleGeometry);
                break;
            case ShapeType.SnipSameSideCornerRectangle:
                WriteCustomShape(writer, context, shape, WriteSnipSameSideCornerRectangleGeometry);
                break;
            case ShapeType.SnipDiagonalCornerRectangle:
                WriteCustomShape(writer, context, shape, WriteSnipDiagonalCornerRectangleGeometry);
                break;
            case ShapeType.TextPath:
                WriteCustomShape(writer, context, shape, WriteTextPathGeometry);
                break;
            case ShapeType.Custom:
                // The "is" test is false for null and for other types, so such a custom shape
                // writes nothing. This guard is what keeps the cast in WriteCustomGeometry from
                // failing.
                if (shape.clhc() is ShapeInfo) WriteCustomShape(writer, context, shape, WriteCustomGeometry);
                break;
        }
    }

    /// <summary>
    /// Writes the title text through afyd inside its own block; WriteMetadata calls it before
    /// WriteDescription.
    /// </summary>
    public static void WriteTitle(MarkupWriter writer, string title) {
        writer.afyb(ResourceStrings.GetString(-1864978570)).afyd(title).afxz();
    }
}

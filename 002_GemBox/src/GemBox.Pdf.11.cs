/*
 * Reads a form resource description from an XML node tree into a ResourceBundle. It also reads and
 * writes one dictionary entry of a PDF document through a wrapper object, and splits a packed
 * integer into named bit fields. ParseForm walks the top-level children and hands each recognized
 * name to a list or value parser. Those parsers call ParsePoint for nested coordinate pairs. Every
 * parser matches a child by both its name and one shared prefix string, so nodes with another
 * prefix are skipped. AcroFormWrapper creates its dictionary on the first non-null write and drops
 * it once a removal leaves it empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

internal static partial class PdfFormParser
{
    /// <summary>
    /// Registry built once from the name list held in FieldNameTable below.
    /// </summary>
    private static readonly TypeRegistry nameRegistry = TypeRegistry.anrx(new IEnumerable<string>[] { FieldNameTable.FieldNames });

    /// <summary>
    /// Each recognized child fills one slot of the bundle, and a repeated child name overwrites the
    /// earlier result. Any section that never appears is passed on as null, or as the default
    /// ShapeQuad, so users of the bundle must handle missing parts.
    /// </summary>
    public static ResourceBundle ParseForm(XmlNodeReader node)
    {
        XmlNodeReader child;
        String name;
        FontLookupKey[] keys = null;
        FontLookupKey[] secondaryKeys = null;
        FourPartValue[] values = null;
        ElementDefinition[] elements = null;
        PathGeometry3[] paths = null;
        // ShapeQuad is a value type, so an absent section yields default(ShapeQuad) rather than
        // null.
        ShapeQuad quad = default(ShapeQuad);
        foreach (XmlNodeReader item in node.GetChildren())
        {
            child = item;
            // Children outside the expected prefix are ignored entirely, even when their name
            // would match.
            if (child.GetAttributes().GetPrefix() == ResourceStrings.ResolveString(1898170937))
            {
                name = child.GetAttributes().GetName();
                // The same ParseFieldList routine serves two differently named sections, which are
                // kept apart as the primary and secondary key arrays.
                if (name == ResourceStrings.ResolveString(1898170988)) { keys = ParseFieldList(child); continue; }
                if (name == ResourceStrings.ResolveString(1898170976)) { secondaryKeys = ParseFieldList(child); continue; }
                if (name == ResourceStrings.ResolveString(1898171028)) { values = ParseValues(child); continue; }
                if (name == ResourceStrings.ResolveString(1898171016)) { elements = ParseElements(child); continue; }
                if (name == ResourceStrings.ResolveString(1898171069)) { quad = ParseShapeQuad(child); continue; }
                if (name == ResourceStrings.ResolveString(1898171056)) { paths = ParsePaths(child); continue; }
            }
        }
        return new ResourceBundle(paths, keys, secondaryKeys, values, elements, quad);
    }

    /// <summary>
    /// Collects one key per matching child, in document order. An empty node, or one with no
    /// matching children, yields an empty array rather than null.
    /// </summary>
    public static FontLookupKey[] ParseFieldList(XmlNodeReader node)
    {
        List<FontLookupKey> list = new List<FontLookupKey>();
        foreach (XmlNodeReader item in node.GetChildren())
        {
            if (item.GetAttributes().GetName() == ResourceStrings.ResolveString(1898313778))
            {
                if (item.GetAttributes().GetPrefix() == ResourceStrings.ResolveString(1898170937))
                {
                    list.Add(ParseFieldKey(item));
                }
            }
        }
        // ToArray gives the bundle a fixed-size array separate from the working list.
        return list.ToArray();
    }

    private static FontLookupKey ParseFieldKey(XmlNodeReader node)
    {
        // Pairs a raw attribute string with a formula parsed from a second attribute.
        return new FontLookupKey(node[ResourceStrings.ResolveString(1898439842)], Formula.Parse(node[ResourceStrings.ResolveString(1898171172)]));
    }

    /// <summary>
    /// Keeps two kinds of child, each parsed into a FourPartValue tagged with its coordinate mode.
    /// The result keeps their interleaved document order.
    /// </summary>
    private static FourPartValue[] ParseValues(XmlNodeReader node)
    {
        List<FourPartValue> list = new List<FourPartValue>();
        XmlNodeReader child;
        String name;
        foreach (XmlNodeReader item in node.GetChildren())
        {
            child = item;
            if (child.GetAttributes().GetPrefix() == ResourceStrings.ResolveString(1898170937))
            {
                name = child.GetAttributes().GetName();
                if (name == ResourceStrings.ResolveString(1898171046)) { list.Add(ParseXYValue(child)); continue; }
                if (name == ResourceStrings.ResolveString(1898171097)) { list.Add(ParsePolarValue(child)); continue; }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Builds two Coordinate values from three attributes each: a raw string and two parsed cells.
    /// The nested point comes only from the first matching child.
    /// </summary>
    private static FourPartValue ParseXYValue(XmlNodeReader node)
    {
        Coordinate first = new Coordinate(node[ResourceStrings.ResolveString(1898171231)], CellValue.Parse(node[ResourceStrings.ResolveString(1898171212)]), CellValue.Parse(node[ResourceStrings.ResolveString(1898171207)]));
        Coordinate second = new Coordinate(node[ResourceStrings.ResolveString(1898171258)], CellValue.Parse(node[ResourceStrings.ResolveString(1898171247)]), CellValue.Parse(node[ResourceStrings.ResolveString(1898171234)]));
        Point2 point = default(Point2);
        foreach (XmlNodeReader item in node.GetChildren())
        {
            if (item.GetAttributes().GetName() == ResourceStrings.ResolveString(1898171073))
            {
                if (item.GetAttributes().GetPrefix() == ResourceStrings.ResolveString(1898170937))
                {
                    // The break makes later point children irrelevant. If no child matches, point
                    // stays default(Point2).
                    point = ParsePoint(item);
                    break;
                }
            }
        }
        return new FourPartValue(CoordinateMode.XY, first, second, point);
    }

    /// <summary>
    /// Same shape as ParseXYValue, but it reads a different set of six attribute names and tags the
    /// result as Polar.
    /// </summary>
    private static FourPartValue ParsePolarValue(XmlNodeReader node)
    {
        Coordinate first = new Coordinate(node[ResourceStrings.ResolveString(1898171285)], CellValue.Parse(node[ResourceStrings.ResolveString(1898171274)]), CellValue.Parse(node[ResourceStrings.ResolveString(1898171325)]));
        Coordinate second = new Coordinate(node[ResourceStrings.ResolveString(1898171312)], CellValue.Parse(node[ResourceStrings.ResolveString(1898171303)]), CellValue.Parse(node[ResourceStrings.ResolveString(1898171348)]));
        Point2 point = default(Point2);
        foreach (XmlNodeReader item in node.GetChildren())
        {
            if (item.GetAttributes().GetName() == ResourceStrings.ResolveString(1898171073))
            {
                if (item.GetAttributes().GetPrefix() == ResourceStrings.ResolveString(1898170937))
                {
                    point = ParsePoint(item);
                    break;
                }
            }
        }
        return new FourPartValue(CoordinateMode.Polar, first, second, point);
    }

    /// <summary>
    /// Same selection rule as ParseFieldList: name and prefix must both match, and document order
    /// is kept.
    /// </summary>
    private static ElementDefinition[] ParseElements(XmlNodeReader node)
    {
        List<ElementDefinition> list = new List<ElementDefinition>();
        foreach (XmlNodeReader item in node.GetChildren())
        {
            if (item.GetAttributes().GetName() == ResourceStrings.ResolveString(1898171087))
            {
                if (item.GetAttributes().GetPrefix() == ResourceStrings.ResolveString(1898170937))
                {
                    list.Add(ParseElement(item));
                }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Combines a single parsed cell with the first matching nested point. An element with no point
    /// child gets default(Point2).
    /// </summary>
    private static ElementDefinition ParseElement(XmlNodeReader node)
    {
        CellValue value = CellValue.Parse(node[ResourceStrings.ResolveString(1898307410)]);
        Point2 point = default(Point2);
        foreach (XmlNodeReader item in node.GetChildren())
        {
            if (item.GetAttributes().GetName() == ResourceStrings.ResolveString(1898171073))
            {
                if (item.GetAttributes().GetPrefix() == ResourceStrings.ResolveString(1898170937))
                {
                    point = ParsePoint(item);
                    break;
                }
            }
        }
        return new ElementDefinition(value, point);
    }

    private static ShapeQuad ParseShapeQuad(XmlNodeReader node)
    {
        // Parses four attributes in a fixed order. The argument order here decides which attribute
        // becomes which ShapeQuad component.
        return new ShapeQuad(CellValue.Parse(node[ResourceStrings.ResolveString(1898417529)]), CellValue.Parse(node[ResourceStrings.ResolveString(1898417545)]), CellValue.Parse(node[ResourceStrings.ResolveString(1898438987)]), CellValue.Parse(node[ResourceStrings.ResolveString(1898417409)]));
    }

    /// <summary>
    /// Same selection rule as ParseElements. An empty node gives an empty array.
    /// </summary>
    private static PathGeometry3[] ParsePaths(XmlNodeReader node)
    {
        List<PathGeometry3> list = new List<PathGeometry3>();
        foreach (XmlNodeReader item in node.GetChildren())
        {
            if (item.GetAttributes().GetName() == ResourceStrings.ResolveString(1898438979))
            {
                if (item.GetAttributes().GetPrefix() == ResourceStrings.ResolveString(1898170937))
                {
                    list.Add(ParsePath(item));
                }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Fills the caller's array in document order, starting at index 0. The caller must size the
    /// array to at least the number of matching children, because a surplus child throws
    /// IndexOutOfRangeException. Fewer children leave the trailing slots at their default.
    /// </summary>
    private static void ParsePoints(XmlNodeReader node, Point2[] points)
    {
        int index = 0;
        foreach (XmlNodeReader item in node.GetChildren())
        {
            if (item.GetAttributes().GetName() == ResourceStrings.ResolveString(1898346050))
            {
                if (item.GetAttributes().GetPrefix() == ResourceStrings.ResolveString(1898170937))
                {
                    points[index++] = ParsePoint(item);
                }
            }
        }
    }

    private static Point2 ParsePoint(XmlNodeReader node)
    {
        // Two attributes parsed as cells, passed in the order of Point2's constructor.
        return new Point2(CellValue.Parse(node[ResourceStrings.ResolveString(1898420862)]), CellValue.Parse(node[ResourceStrings.ResolveString(1898417577)]));
    }

    internal static class FieldNameTable
    {
        /// <summary>
        /// Name list handed to GetNames together with this type. It repeats every name the parsers
        /// above compare against, plus further entries that those parsers never check.
        /// </summary>
        public static readonly IEnumerable<String> FieldNames = XmlNameTableExtensions.GetNames(typeof(FieldNameTable), new string[] { ResourceStrings.ResolveString(1898170937), ResourceStrings.ResolveString(1898171005), ResourceStrings.ResolveString(1898170988), ResourceStrings.ResolveString(1898170976), ResourceStrings.ResolveString(1898171028), ResourceStrings.ResolveString(1898171016), ResourceStrings.ResolveString(1898171069), ResourceStrings.ResolveString(1898171056), ResourceStrings.ResolveString(1898313778), ResourceStrings.ResolveString(1898171046), ResourceStrings.ResolveString(1898171097), ResourceStrings.ResolveString(1898171087), ResourceStrings.ResolveString(1898438979), ResourceStrings.ResolveString(1898171073), ResourceStrings.ResolveString(1898171131), ResourceStrings.ResolveString(1898171119), ResourceStrings.ResolveString(1898171164), ResourceStrings.ResolveString(1898171159), ResourceStrings.ResolveString(1898171147), ResourceStrings.ResolveString(1898171195), ResourceStrings.ResolveString(1898346050), ResourceStrings.ResolveString(1898439842), ResourceStrings.ResolveString(1898171172), ResourceStrings.ResolveString(1898171231), ResourceStrings.ResolveString(1898171212), ResourceStrings.ResolveString(1898171207), ResourceStrings.ResolveString(1898171258), ResourceStrings.ResolveString(1898171247), ResourceStrings.ResolveString(1898171234), ResourceStrings.ResolveString(1898171285), ResourceStrings.ResolveString(1898171274), ResourceStrings.ResolveString(1898171325), ResourceStrings.ResolveString(1898171312), ResourceStrings.ResolveString(1898171303), ResourceStrings.ResolveString(1898171348), ResourceStrings.ResolveString(1898307410), ResourceStrings.ResolveString(1898417529), ResourceStrings.ResolveString(1898417545), ResourceStrings.ResolveString(1898438987), ResourceStrings.ResolveString(1898417409), ResourceStrings.ResolveString(1898417585), ResourceStrings.ResolveString(1898417489), ResourceStrings.ResolveString(1898321982), ResourceStrings.ResolveString(1898321969), ResourceStrings.ResolveString(1898171337), ResourceStrings.ResolveString(1898171387), ResourceStrings.ResolveString(1898171372), ResourceStrings.ResolveString(1898171365), ResourceStrings.ResolveString(1898170393), ResourceStrings.ResolveString(1898420862), ResourceStrings.ResolveString(1898417577) });
    }

    private static class ParserHolder
    {
        public static Func<XmlNodeReader, ResourceBundle> Parser;
    }
}

/// <summary>
/// Presents one dictionary entry of the document as a PdfObject. Every access reads the entry from
/// the document again rather than caching it, so changes made elsewhere are seen at once.
/// </summary>
internal sealed class AcroFormWrapper : PdfObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfDocument document;

    internal AcroFormWrapper(PdfDocument document)
    {
        this.document = document;
    }

    /// <summary>
    /// Descriptor for the form dictionary slot. It is Optional, so the slot may be absent and every
    /// reader here has to handle null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor FormEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898116708), PdfObjectType2.Dictionary, 83, PdfVersion.PDF_1_5, PdfRequirement.Optional);

    /// <summary>
    /// Unlike the other two signature entries this one is marked Indirect, which matches
    /// SetSignatureDate storing an indirect reference.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor SignatureDateEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898116120), PdfObjectType2.Dictionary, 485, PdfVersion.PDF_1_0, PdfRequirement.Indirect);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor SignatureNameEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898116109), PdfObjectType2.Dictionary, 485, PdfVersion.PDF_1_0, PdfRequirement.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor SignatureReasonEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898116103), PdfObjectType2.Dictionary, -741, PdfVersion.PDF_1_0, PdfRequirement.Optional);

    /// <summary>
    /// Both GetDictionary and Source return the live dictionary, which is null until something has
    /// been written.
    /// </summary>
    internal override PdfDictionary GetDictionary()
    {
        return GetFormDictionary();
    }

    internal override PdfBasicCollection Source { get { return GetFormDictionary(); } }

    private PdfDictionary GetFormDictionary()
    {
        // The cast assumes the stored entry is a dictionary. Any other non-null object type there
        // throws InvalidCastException.
        return (PdfDictionary)(document.bozz().GetEntry(FormEntry));
    }

    private void SetFormDictionary(PdfDictionary dictionary)
    {
        document.bozz().SetEntry(FormEntry, dictionary);
    }

    public void SetSignatureDate(PdfSignature signature)
    {
        // Passing null clears the entry. Otherwise the signature dictionary is stored as an
        // indirect reference.
        SetValue(SignatureDateEntry, signature != null ? signature.GetDictionary().GetIndirect() : null);
    }

    public void SetSignatureName(PdfSignature signature)
    {
        // Stores the container that owns the signature dictionary rather than the dictionary
        // itself. Null clears the entry.
        SetValue(SignatureNameEntry, signature != null ? signature.GetDictionary().GetOwningContainer() : null);
    }

    public void SetSignatureReason(PdfSignature signature)
    {
        SetValue(SignatureReasonEntry, signature != null ? signature.GetDictionary().GetOwningContainer() : null);
    }

    /// <summary>
    /// Returns null both when the form dictionary is absent and when it lacks the entry, so callers
    /// cannot tell those two cases apart.
    /// </summary>
    private PdfBasicObject GetValue(PdfEntryDescriptor entry)
    {
        PdfDictionary dictionary = GetFormDictionary();
        if (dictionary == null)
        {
            return null;
        }
        return dictionary.GetEntry(entry);
    }

    /// <summary>
    /// Null removes the entry and non-null sets it. This keeps the rule that a removal here never
    /// leaves an empty form dictionary attached to the document.
    /// </summary>
    private void SetValue(PdfEntryDescriptor entry, PdfBasicObject value)
    {
        if (value == null)
        {
            PdfDictionary existing = GetFormDictionary();
            if (existing == null)
            {
                // There is nothing to clear, and no dictionary is created just to remove from it.
                return;
            }
            // The count check runs only after an actual removal. A dictionary that was already
            // empty stays in place when the entry was not present.
            if (existing.Remove(entry.GetPdfName()) && existing.Count == 0)
            {
                document.bozz().Remove(FormEntry.GetPdfName());
            }
        }
        else
        {
            PdfDictionary dictionary = GetFormDictionary();
            if (dictionary == null)
            {
                // Created lazily with room for one entry and attached to the document before the
                // entry is written.
                SetFormDictionary(dictionary = PdfDictionary.Create(1));
            }
            dictionary.SetEntry(entry, value);
        }
    }
}

/// <summary>
/// Unpacks an integer of packed flags into named entries of the akso map.
/// </summary>
internal sealed class FlagsWriter : KeyedIndexBase
{
    public override void SetPosition(int value)
    {
        // Keeps the raw value next to the decoded fields.
        aksn = value;
        // Bits 0, 1, 6, 7, 8, 9 and 12 are single-bit fields, and bits 2-3, 4-5 and 10-11 are
        // two-bit fields. Bits above 12 are not decoded. For value 37 (binary 100101) the fields
        // read 1, 0, 1, 2, and every other field reads 0.
        akso[ResourceStrings.ResolveString(1898385780)] = value & 1;
        akso[ResourceStrings.ResolveString(1898385770)] = value >> 1 & 1;
        akso[ResourceStrings.ResolveString(1898385819)] = value >> 2 & 3;
        akso[ResourceStrings.ResolveString(1898385796)] = value >> 4 & 3;
        akso[ResourceStrings.ResolveString(1898385845)] = value >> 6 & 1;
        akso[ResourceStrings.ResolveString(1898385827)] = value >> 7 & 1;
        akso[ResourceStrings.ResolveString(1898385866)] = value >> 8 & 1;
        akso[ResourceStrings.ResolveString(1898385911)] = value >> 9 & 1;
        akso[ResourceStrings.ResolveString(1898386968)] = value >> 10 & 3;
        akso[ResourceStrings.ResolveString(1898386954)] = value >> 12 & 1;
        // Writes the whole map to the console when the debug flag is set.
        if (Jbig2SegmentReader.DebugEnabled) Console.WriteLine(akso);
    }
}

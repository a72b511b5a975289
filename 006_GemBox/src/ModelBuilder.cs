/*
 * Turns a loaded PDF document into a ReportNode. The node is sized by the page count, named and
 * hinted from two document fields, and filled with one OwnedItem per page. It also gets a
 * string-keyed attribute map read from the dictionary reached through ctrj. Each page item records
 * the width and height of the page rectangle and a rendering produced by PageRenderer, with one
 * erg converter shared by all pages.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

internal static class ModelBuilder
{
    public static ReportNode BuildModel(PdfDocument2 pdf)
    {
        var sig = CreateReport(pdf);
        sig.Attributes = ReadAttributes(AnnotationExtensions.GetDictionary(pdf.ctrj()));

        return sig;
    }

    private static ReportNode CreateReport(PdfDocument2 pdf)
    {
        var result = new ReportNode(pdf.ctrp().Count);
        result.SetName(pdf.czgm);
        result.SetHint(pdf.czgn);
        AddPages(pdf.ctrp(), result.GetRoot());

        return result;
    }

    /// <summary>
    /// Flattens one level of the dictionary. Indirect values are followed once; booleans, numbers
    /// and names become CLR values. Strings become a DateTime when jqx.cflk accepts them and text
    /// otherwise. Any other type is dropped. A null dictionary gives an empty map.
    /// </summary>
    private static Dictionary<string, object> ReadAttributes(PdfDictionary a)
    {
        var retVal = new Dictionary<string, object>();
        if (a != null)
        {
            using (var pairs = a.GetPairEnumerator())
            {
                while (pairs.MoveNext())
                {
                    var kvp = pairs.Current;
                    var val = kvp.GetOwner();
                    if (val.GetObjectType() == PdfObjectType.IndirectObject)
                        val = ((IndirectObject)val).GetValue();

                    object value;
                    switch (val.GetObjectType())
                    {
                        case PdfObjectType.Boolean:
                            value = ((BoolFlag)val).GetFlagValue();
                            break;
                        case PdfObjectType.Number:
                            var num = (NumericObject)val;
                            // Integers are read as Int32 through CachedNumber; other numbers keep
                            // the result of GetValue.
                            value = num.IsInteger()
                                ? ((CachedNumber)num).GetInt32()
                                : num.GetValue();
                            break;
                        case PdfObjectType.Name:
                            value = val.ToString();
                            break;
                        case PdfObjectType.String:
                            var s = (ByteSequence)val;
                            value = jqx.cflk(s, out var d) ? (object)d.DateTime : s.ToString();
                            break;
                        default:
                            value = null;
                            break;
                    }

                    // A null value marks an unsupported type, so such entries are skipped rather
                    // than stored as null.
                    if (value != null)
                        retVal.Add(kvp.GetIdentifier().ToString(), value);
                }
            }
        }
        return retVal;
    }

    private static void AddPages(bsn a, OwnedItemCollection b)
    {
        // One converter instance is shared across every page of the run.
        var converter = new erg();

        using (var pages = a.afed())
        {
            while (pages.MoveNext())
                b.Add(CreateItem(pages.Current, converter));
        }
    }

    private static OwnedItem CreateItem(PdfPage a, erg b)
    {
        var result = new OwnedItem();
        // The size is recorded from the page rectangle before the page is rendered.
        var r = a.GetRectangle();
        result.atxb(r.Width());
        result.atxd(r.Height());

        var data = new dje_z8GUXN9VKS4G866TQ78NTFE69WZ7Q_ejd();
        PageRenderer.RenderPage(data, a, b);
        result.atxf(data);

        return result;
    }
}

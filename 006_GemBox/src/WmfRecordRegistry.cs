/*
 * The static constructor runs once and scans the types returned by hcf.bobe for this assembly. It
 * keeps those that implement IBinarySerializable and carry WmfRecordAttribute, keyed by the
 * attribute's record type. CreateRecord builds a fresh instance for a known type. The class also
 * builds a small default metafile and describes byte arrays.
 */
using System.Collections.Generic;
using System.Numerics;
using System.Text;
using External.Wmf;

internal sealed class WmfRecordRegistry
{
    private static Dictionary<MetafileRecordType, System.Type> recordTypes;

    static WmfRecordRegistry()
    {
        recordTypes = new Dictionary<MetafileRecordType, System.Type>();

        foreach (System.Type element in hcf.bobe(typeof(WmfRecordRegistry).Assembly))
        {
            if (typeof(IBinarySerializable).IsAssignableFrom(element) && System.Attribute.GetCustomAttribute(element, typeof(WmfRecordAttribute)) is WmfRecordAttribute wmfRecordAttribute)
            {
                // The indexer overwrites, so if two types claim one record type, the last one
                // scanned wins.
                recordTypes[wmfRecordAttribute.Type] = element;
            }
        }
    }

    internal static IBinarySerializable CreateRecord(MetafileRecordType recordType)
    {
        if (!recordTypes.TryGetValue(recordType, out var value))
        {
            // Unknown record types yield null rather than an exception, so callers must check the
            // result.
            return null;
        }

        // Activator.CreateInstance needs a public parameterless constructor on each registered
        // type.
        return (IBinarySerializable)System.Activator.CreateInstance(value);
    }

    public static Encoding GetAnsiEncoding()
    {
        return Encoding.GetEncoding(1252);
    }

    public static ElementDocument CreateDefaultMetafile()
    {
        var document = new ElementDocument();
        // Clears whatever a new ElementDocument starts with, so the header becomes the first
        // element.
        document.GetElements().Clear();

        var header = new InfoElement();
        header.atvt(MetafileStorage.MEMORYMETAFILE);
        header.atvv(9);
        header.atvx(0x0300);
        header.atvz(54u);
        header.atwb(2);
        header.atwd(12u);
        header.atwf(0);
        document.GetElements().Add(header);

        var pen = new TextFrameElement();
        pen.ucz(RecordType.PS_DASHDOTDOT);
        pen.udb(new Vector2(0f, 0f));
        pen.udd(new ColorValue2(0xff, 0, 0, 0));
        document.GetElements().Add(pen);

        var selectPen = new BlendModeElement();
        // Index 0 and index 1 below follow the order in which the two object records before them
        // were added.
        selectPen.SetObjectIndex(0);
        document.GetElements().Add(selectPen);

        var brush = new BrushRecord();
        brush.SetBrushStyle(BrushStyle.BS_HATCHED);
        brush.SetColor(new ColorValue2(0xff, 0xff, 0, 0xff));
        brush.SetHatchStyle(HatchStyle.HS_CROSS);
        document.GetElements().Add(brush);

        var selectBrush = new BlendModeElement();
        selectBrush.SetObjectIndex(1);
        document.GetElements().Add(selectBrush);

        var rectangle = new RectFillElement();
        rectangle.aigw(70);
        rectangle.aigy(150);
        rectangle.aiha(0);
        rectangle.aihc(0);
        document.GetElements().Add(rectangle);

        var text = new TextElement2();
        text.bcqj(12);
        text.bcql("Arial");
        text.bcqn(10);
        text.bcqp(10);
        document.GetElements().Add(text);

        // The end-of-file record must stay the last element.
        document.GetElements().Add(new EndOfFileRecord());
        return document;
    }

    /// <summary>
    /// Reports only the length, so 16 bytes give "byte[16]". A null array gives "null".
    /// </summary>
    public static string DescribeBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            return "null";
        }

        return $"byte[{bytes.Length}]";
    }
}

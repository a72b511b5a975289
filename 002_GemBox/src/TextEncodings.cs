using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;

/// <summary>
/// Provides helpers for metafile records.
/// </summary>
internal sealed class TextEncodings
{
    /// <summary>
    /// The collection of record types found in this assembly.
    /// </summary>
    /// <remarks>
    /// The key is the record type and the value is the type implementing the record.
    /// </remarks>
    private static Dictionary<WmfRecordType, Type> recordTypes;

    static TextEncodings()
    {
        recordTypes = new Dictionary<WmfRecordType, Type>();

        // The registry is built once, at type initialization, from the types in this assembly that
        // implement IBinarySerializable and carry WmfRecordAttribute.
        foreach (var type in AssemblyTypes.azna(typeof(TextEncodings).Assembly))
        {
            if (typeof(IBinarySerializable).IsAssignableFrom(type))
            {
                var attribute = Attribute.GetCustomAttribute(type, typeof(External.Wmf.WmfRecordAttribute)) as External.Wmf.WmfRecordAttribute;

                if (attribute != null)
                {
                    // If two types name the same record type, the one enumerated last replaces the
                    // earlier one without an error.
                    recordTypes[attribute.Type] = type;
                }
            }
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextEncodings"/> class.
    /// </summary>
    public TextEncodings()
    {
    }

    /// <summary>
    /// Creates a new instance of the record class registered for the <paramref name="recordType"/>.
    /// </summary>
    /// <param name="recordType">The record type.</param>
    /// <returns>An instance of the record class, or <c>null</c> if none is registered.</returns>
    internal static IBinarySerializable CreateRecord(WmfRecordType recordType)
    {
        Type recordClass;

        if (!recordTypes.TryGetValue(recordType, out recordClass))
        {
            return null;
        }

        // A registered class needs a public parameterless constructor, or Activator.CreateInstance
        // throws.
        return (IBinarySerializable)Activator.CreateInstance(recordClass);
    }

    /// <summary>
    /// Gets a Windows 1252 Encoding.
    /// </summary>
    /// <returns>The Encoding.</returns>
    public static Encoding GetAnsiEncoding()
    {
        // On .NET 6, code page 1252 is only available after CodePagesEncodingProvider has been
        // registered; otherwise this call throws.
        return Encoding.GetEncoding(1252);
    }

    /// <summary>
    /// Builds a document holding a fixed sequence of sample records.
    /// </summary>
    public static Document3 BuildSampleRecords()
    {
        var defaultContext = new Document3();
        // The list is cleared so that the document holds exactly the records added below, in this
        // order.
        defaultContext.acvf().Clear();

        // 0x00
        var header = new HeaderRecord2();
        header.SetFileType(MetafileKind.MEMORYMETAFILE);
        header.SetHeaderSize(9);
        header.SetVersion(768);
        header.SetSize(54u);
        // The object count of 2 matches the two objects this sequence creates: the pen and the
        // brush.
        header.SetObjectCount(2);
        header.SetMaxRecord(12u);
        header.SetMemberCount(0);
        defaultContext.acvf().Add(header);

        // 0x01
        var pen = new aat();
        pen.pie(edz.PS_DASHDOTDOT);
        pen.pig(new Vector2(0, 0));
        pen.pii(new Brush4(255, 0, 0, 0));
        defaultContext.acvf().Add(pen);

        // 0x02
        var firstSelect = new fbi();
        firstSelect.awbx(0);
        defaultContext.acvf().Add(firstSelect);

        // 0x03
        var brush = new BrushCreateRecord();
        brush.SetBrushStyle(Style.BS_HATCHED);
        brush.SetColor(new Brush4(255, 255, 0, 255));
        brush.SetHatchStyle(HatchStyle.HS_CROSS);
        defaultContext.acvf().Add(brush);

        // 0x04
        var secondSelect = new fbi();
        secondSelect.awbx(1);
        defaultContext.acvf().Add(secondSelect);

        // 0x05
        var rectangle = new RectangleRecord2();
        rectangle.SetBottom(70);
        rectangle.SetRight(150);
        rectangle.SetTop(0);
        rectangle.SetLeft(0);
        defaultContext.acvf().Add(rectangle);

        // 0x06
        var text = new TextOutRecord();
        // The character count is set on its own and is not derived from the text. The two have to
        // be changed together.
        text.SetCharCount(12);
        text.SetText(ResourceStrings.ResolveString(1898330634));
        text.SetY(10);
        text.SetX(10);
        defaultContext.acvf().Add(text);

        // 0x07
        defaultContext.acvf().Add(new EofRecord());

        return defaultContext;
    }

    /// <summary>
    /// Describes the content by its length.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <returns>Formatted string.</returns>
    public static string DescribeBytes(byte[] content)
    {
        // Null content gets its own text instead of throwing; an empty array reports a length of
        // 0.
        if (content == null)
        {
            return ResourceStrings.ResolveString(1898330677);
        }

        return ResourceStrings.ResolveString(1898330664) + content.Length + ResourceStrings.ResolveString(1898434009);
    }
}

/*
 * Binds reading and writing of T to XmlReader and XmlWriter methods found by reflection, so one
 * generic class serves each supported value type. The constructor builds three delegates from
 * method names made of string-table labels and, for the two readers, a per-type suffix from
 * GetTypeName. Instance caches one accessor per T. The read and write overrides only call those
 * delegates.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;

#pragma warning disable

internal sealed class XmlAccessor<T> : hct<T>
{
    private readonly Func<XmlReader, T> readContent;
    private readonly Func<XmlReader, T> readElementContent;
    private readonly Action<XmlWriter, T> writeValue;
    private static XmlAccessor<T> instance;

    internal XmlAccessor() : base()
    {
        System.Type valueType = typeof(T);

        try
        {
            // Int32, Int64 and Single get their suffixes from the string table; any other type
            // uses its own Name.
            string typeName = XmlAccessor<T>.GetTypeName(valueType);

            // The reader methods are looked up as parameterless overloads. If none exists,
            // GetMethod returns null and CreateDelegate throws, and the catch below wraps that
            // exception.
            readContent = (Func<XmlReader, T>)Delegate.CreateDelegate(
                typeof(Func<XmlReader, T>),
                typeof(XmlReader).GetMethod(StringTable.GetLabel(-535148974) + typeName, Type.EmptyTypes));
            readElementContent = (Func<XmlReader, T>)Delegate.CreateDelegate(
                typeof(Func<XmlReader, T>),
                typeof(XmlReader).GetMethod(StringTable.GetLabel(-535148986) + typeName, Type.EmptyTypes));
            // The writer method is the overload that takes exactly one parameter of type T.
            writeValue = (Action<XmlWriter, T>)Delegate.CreateDelegate(
                typeof(Action<XmlWriter, T>),
                typeof(XmlWriter).GetMethod(StringTable.GetLabel(-535148959), new Type[] { valueType }));
        }
        catch (Exception exception)
        {
            // Any lookup or binding failure becomes an InvalidOperationException naming T and
            // XTypeAttribute, with the original exception kept as its inner exception.
            throw new InvalidOperationException(
                System.String.Format(null, StringTable.GetLabel(-535148142), valueType, typeof(GemBox.Xml.XTypeAttribute)), exception);
        }
    }

    static XmlAccessor()
    {
    }

    public static XmlAccessor<T> Instance()
    {
        // Static fields are separate for each closed T, so each T gets its own cached instance,
        // set from bmlj on the first call.
        return instance ?? (instance = (XmlAccessor<T>)bmlj);
    }

    public override T __nb9ef743b646dc8adec75d46c(XmlNodeReader reader, bool isElement)
    {
        XmlReader xmlReader = reader.alni;
        T value;

        if (isElement)
        {
            // The element-content reader is used only when the reader is on an element node;
            // otherwise the content reader is used. PushBack runs after either read.
            value = (xmlReader.NodeType == XmlNodeType.Element) ? readElementContent(xmlReader) : readContent(xmlReader);
            reader.PushBack();
        }
        else
        {
            value = readContent(xmlReader);
        }

        return value;
    }

    public override void Write(ChartWriter writer, T value)
    {
        // Writes through writer.bvmn.
        writeValue(writer.bvmn, value);
    }

    private static string GetTypeName(System.Type type)
    {
        if (type == typeof(System.Int32))
        {
            return StringTable.GetLabel(-535148208);
        }
        else if (type == typeof(System.Int64))
        {
            return StringTable.GetLabel(-535148214);
        }
        else if (type == typeof(System.Single))
        {
            return StringTable.GetLabel(-535661981);
        }
        else
        {
            return type.Name;
        }
    }
}

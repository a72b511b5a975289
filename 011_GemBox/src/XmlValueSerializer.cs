/*
 * Reads and writes values of type T0 through XmlReader and XmlWriter methods found by reflection.
 * The constructor builds each method name from a fixed prefix plus a type suffix. It binds the
 * matching content and element-content read methods and a write method taking T0, and turns any
 * binding failure into an InvalidOperationException naming the type. ReadValue and WriteValue then
 * call those delegates on the wrapped reader and writer.
 */
using System;
using System.Reflection;
using System.Xml;

internal sealed class XmlValueSerializer<T0> : ValueSerializerBase<T0>
{
    private static XmlValueSerializer<T0> instance;

    private readonly Func<XmlReader, T0> readContent;

    private readonly Func<XmlReader, T0> readElementContent;

    private readonly Action<XmlWriter, T0> writeValue;

    static XmlValueSerializer()
    {
    }

    internal XmlValueSerializer()
    {
        Type type = typeof(T0);
        try
        {
            string name = GetTypeSuffix(type);
            // Binding an XmlReader instance method to Func<XmlReader, T0> makes an open-instance
            // delegate, whose argument is the reader to call it on. If no method matches,
            // GetMethod returns null and CreateDelegate throws, which the catch below wraps.
            readContent = (Func<XmlReader, T0>)Delegate.CreateDelegate(typeof(Func<XmlReader, T0>), typeof(XmlReader).GetMethod(StringTable.bvwc(-1061028402) + name, Array.Empty<Type>()));
            readElementContent = (Func<XmlReader, T0>)Delegate.CreateDelegate(typeof(Func<XmlReader, T0>), typeof(XmlReader).GetMethod(StringTable.bvwc(-1061028390) + name, Array.Empty<Type>()));
            writeValue = (Action<XmlWriter, T0>)Delegate.CreateDelegate(typeof(Action<XmlWriter, T0>), typeof(XmlWriter).GetMethod(StringTable.bvwc(-1061028547), new Type[1] { type }));
        }
        catch (Exception innerException)
        {
            throw new InvalidOperationException(string.Format(null, StringTable.bvwc(-1061028594), type, typeof(GemBox.Xml.XTypeAttribute)), innerException);
        }
    }

    public static XmlValueSerializer<T0> GetInstance()
    {
        // The instance comes from the base class's tcg field on first use and is cached after
        // that.
        return instance ?? (instance = (XmlValueSerializer<T0>)(object)ValueSerializerBase<T0>.tcg);
    }

    public override T0 ReadValue(hne source, bool isElement)
    {
        XmlReader reader = source.bohj;
        T0 result;
        if (isElement)
        {
            // The element-content read is used only when the reader sits on an element node.
            // source.bohs is called afterwards in both cases.
            result = ((reader.NodeType == XmlNodeType.Element) ? readElementContent(reader) : readContent(reader));
            source.bohs();
        }
        else
        {
            result = readContent(reader);
        }
        return result;
    }

    public override void WriteValue(XmlWriter2 writer, T0 value)
    {
        writeValue(writer.rkb, value);
    }

    private static MethodInfo GetRequiredMethod(Type type, string name, Type[] parameterTypes)
    {
        MethodInfo methodInfo = type.GetMethod(name, parameterTypes);
        if (methodInfo == null)
        {
            throw new InvalidOperationException(string.Format(null, StringTable.bvwc(-1061028218), type, name));
        }
        return methodInfo;
    }

    private static string GetTypeSuffix(Type type)
    {
        // int, long and float use suffixes from the string table; any other type uses its CLR type
        // name.
        if (type == typeof(int))
        {
            return StringTable.bvwc(-1061028148);
        }
        if (type == typeof(long))
        {
            return StringTable.bvwc(-1061028154);
        }
        if (type == typeof(float))
        {
            return StringTable.bvwc(-1060660460);
        }
        return type.Name;
    }
}

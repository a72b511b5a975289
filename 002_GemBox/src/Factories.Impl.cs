using System;
using System.Xml;
using GemBox.Xml;

/// <summary>
/// Reads and writes a primitive value of type T by binding to XmlReader and XmlWriter methods found
/// by name, so each type is resolved by reflection only once.
/// </summary>
internal sealed class ReflectedXmlConverter<T> : ObjectAccessor<T> {
    /// <summary>Cached <see cref="ReflectedXmlConverter{T}" /> instance.</summary>
    static ReflectedXmlConverter<T> instance;

    readonly Func<XmlReader, T> ReadRoot;
    readonly Func<XmlReader, T> ReadElementContent;
    readonly Action<XmlWriter, T> WriteRootContent;

    static ReflectedXmlConverter() { }

    #pragma warning disable CA1062
    /// <summary>
    /// Method names are built from the type name, e.g. int gives "ReadContentAsInt" and
    /// "ReadElementContentAsInt". A type with no matching reader method or WriteValue overload
    /// fails here rather than on first use.
    /// </summary>
    internal ReflectedXmlConverter() {
        var type = typeof(T);
        try {
            var typeName = GetTypeName(type);
            ReadRoot = (Func<XmlReader, T>) Delegate.CreateDelegate(
                typeof(Func<XmlReader, T>),
                typeof(XmlReader).GetMethod("ReadContentAs" + typeName, Type.EmptyTypes)!);
            ReadElementContent = (Func<XmlReader, T>) Delegate.CreateDelegate(
                typeof(Func<XmlReader, T>),
                typeof(XmlReader).GetMethod("ReadElementContentAs" + typeName, Type.EmptyTypes)!);
            WriteRootContent = (Action<XmlWriter, T>) Delegate.CreateDelegate(
                typeof(Action<XmlWriter, T>),
                typeof(XmlWriter).GetMethod("WriteValue", [type])!);
        } catch (Exception ex) {
            throw new InvalidOperationException($"Unsupported type {type} is used to declare a root XML object or its attribute or element content." +
                $" All used types should not have {typeof(XTypeAttribute)}.", ex);
        }
    }
    #pragma warning restore CA1062

    /// <summary>
    /// Returns the cached instance, taking it from the base default instance on first use.
    /// </summary>
    public static ReflectedXmlConverter<T> GetInstance()
        => instance ??= (ReflectedXmlConverter<T>) s_fakeSelf;


    public override T Read(XmlPeekReader reader, bool isElement) {
        var xmlReader = reader.Reader;
        T value;
        // Element content is read with ReadElementContentAs when the reader sits on the element
        // itself, and with the ReadContentAs method otherwise. The node is then pushed back to the
        // peek reader.
        if (isElement) {
            value = xmlReader.NodeType == XmlNodeType.Element
                ? ReadElementContent(xmlReader)
                : ReadRoot(xmlReader);
            reader.UnreadNode();
        } else {
            value = ReadRoot(xmlReader);
        }

        return value;
    }

    public override void Write(XmlWriterHelper writer, T value)
        => WriteRootContent(writer.Writer, value);

    static System.Reflection.MethodInfo GetReadMethod(Type type, string methodName, Type[] parameterTypes) {
        var method = type.GetMethod(methodName, parameterTypes);
        return method ?? throw new InvalidOperationException($"{type} doesn't expose '{methodName}' method.");
    }

    /// <summary>
    /// Keyword types are mapped to the names used in XmlReader method names, since type.Name is
    /// "Int32" for int while XmlReader uses "Int".
    /// </summary>
    static string GetTypeName(Type type) => type switch {
        _ when type == typeof(int) => "Int",
        _ when type == typeof(long) => "Long",
        _ when type == typeof(float) => "Float",
        _ => type.Name
    };
}

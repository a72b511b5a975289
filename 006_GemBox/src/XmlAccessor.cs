/*
 * Binds typed read and write delegates for T to XmlReader and XmlWriter methods found by
 * reflection, then reads or writes one value through the wrapper types. The read methods are found
 * by fixed prefixes plus the suffix GetName returns, and the write method by a fixed name taking
 * T. GetInstance caches XTypeWrapper<T>.Instance cast to this type.
 */
using System;
using System.Reflection;
using System.Xml;

internal sealed class XmlAccessor<T> : XTypeWrapper<T>
{
	static XmlAccessor<T> instance;
    readonly Func<XmlReader, T> readValue;
    readonly Func<XmlReader, T> readElementValue;
    readonly Action<XmlWriter, T> writeValue;

    internal XmlAccessor()
    {
		var type = typeof(T);

		// Any failure here is rethrown as InvalidOperationException naming T, with the original as
		// its inner exception. That includes a missing method, where GetMethod returns null and
		// CreateDelegate throws.
		try
		{
			var wrapperName = GetName(type);

			this.readValue = (Func<XmlReader, T>)Delegate.CreateDelegate(typeof(Func<XmlReader, T>), typeof(XmlReader).GetMethod(ResourceStrings.GetString(-1864749176) + wrapperName, Array.Empty<Type>()));
			this.readElementValue = (Func<XmlReader, T>)Delegate.CreateDelegate(typeof(Func<XmlReader, T>), typeof(XmlReader).GetMethod(ResourceStrings.GetString(-1864749084) + wrapperName, Array.Empty<Type>()));
			this.writeValue = (Action<XmlWriter, T>)Delegate.CreateDelegate(typeof(Action<XmlWriter, T>), typeof(XmlWriter).GetMethod(ResourceStrings.GetString(-1864749095), new[] { type }));
		}
		catch (Exception e)
		{
			throw new InvalidOperationException(string.Format((IFormatProvider)null, ResourceStrings.GetString(-1864749112), type, typeof(GemBox.Xml.XTypeAttribute)), e);
		}
	}

	/// <summary>
	/// The first call caches the cast result, and later calls return the cached object. The cast
	/// throws InvalidCastException if the shared instance is a different XTypeWrapper&lt;T&gt;.
	/// </summary>
	public static XmlAccessor<T> GetInstance() =>
		instance ??= (XmlAccessor<T>)XTypeWrapper<T>.Instance;

    public override T Read(XmlReaderWrapper reader, bool readElement)
    {
        var xmlReader = reader.Reader;
        T item;

        // An element node goes to the element reader and any other node to the plain value reader.
        // Either way, DeferRead is called afterwards.
        if (readElement)
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                item = this.readElementValue(xmlReader);
            }
            else
            {
                item = this.readValue(xmlReader);
            }

            reader.DeferRead();
        }
        else
        {
            item = this.readValue(xmlReader);
        }

        return item;
    }

    public override void Write(XmlWriterWrapper writer, T item) =>
        this.writeValue(writer.Writer, item);
	/// <summary>
	/// Throws with the type and method name instead of returning null.
	/// </summary>
	static MethodInfo GetMethod(Type type, string name, Type[] types)
	{
		var method = type.GetMethod(name, types);

		if (method is null)
			throw new InvalidOperationException(string.Format((IFormatProvider)null, ResourceStrings.GetString(-1864749392), type, name));

		return method;
	}
	/// <summary>
	/// int, long and float use fixed resource suffixes. Every other type uses its CLR name, so
	/// typeof(bool) gives Boolean.
	/// </summary>
	static string GetName(Type type)
	{
		if (type == typeof(int))
			return ResourceStrings.GetString(-1864749430);

		if (type == typeof(long))
			return ResourceStrings.GetString(-1864749328);

		if (type == typeof(float))
			return ResourceStrings.GetString(-1865201957);

		return type.Name;
	}
}

/*
 * Selects, once for each closed type T, the object that reads T from XML and writes T to XML, and
 * exposes it as Default. The checks run in a fixed order: first a serializer type named by the
 * type's XTypeAttribute, then an enum lookup, then built-in serializers for uint, ulong and
 * DateTimeOffset, and otherwise a reflection-based converter.
 */
using System;
using GemBox.Xml;

internal abstract class ObjectAccessor<T>
{
	public static readonly ObjectAccessor<T> Default;

	static ObjectAccessor()
	{
		// A static constructor runs once per T, so the selection happens on first use, and any
		// exception it throws surfaces as a TypeInitializationException.
		Default = CreateDefault();
	}

	private static ObjectAccessor<T> CreateDefault()
	{
		var type = typeof(T);
		var attribute = (XTypeAttribute)Attribute.GetCustomAttribute(type, typeof(XTypeAttribute));

		if (attribute != null)
		{
			// The named type needs a public parameterless constructor and must derive from
			// ObjectAccessor<T>, or this line throws.
			return (ObjectAccessor<T>)Activator.CreateInstance(attribute.Serializer);
		}

		if (type.IsEnum)
		{
			return CreateEnumSerializer();
		}

		var builtIn = CreateBuiltInSerializer(type);

		if (builtIn != null)
		{
			return (ObjectAccessor<T>)builtIn;
		}

		return CreateReflectedSerializer();
	}

	private static ObjectAccessor<T> CreateEnumSerializer()
	{
		return new EnumLookup<T>();
	}

	private static ObjectAccessor<T> CreateReflectedSerializer()
	{
		return new ReflectedXmlConverter<T>();
	}

	private static object CreateBuiltInSerializer(Type type)
	{
		if (type == typeof(uint)) { return new UIntSerializer(); }
		if (type == typeof(ulong)) { return new ULongSerializer(); }
		if (type == typeof(DateTimeOffset)) { return new DateTimeOffsetSerializer(); }
		// Null makes CreateDefault fall through to the reflected converter.
		return null;
	}

	protected ObjectAccessor()
	{
	}

	public abstract T Read(XmlPeekReader reader, bool isEmptyElement);

	public abstract void Write(XmlWriterHelper writer, T value);
}

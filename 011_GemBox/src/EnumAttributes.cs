// Small attributes the enums and records carry, in the shape their uses show: PDF names (Hash, CMapInfo), CMap orderings and resources, content types, WMF record sizes, Unicode bidi and line-break names, serialized names.
using System;

/// <summary>
/// The PDF name of an enum member; a null name means the member has none.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class HashAttribute : Attribute
{
	public HashAttribute(string name, bool optional)
	{
		Name = name;
		Optional = optional;
	}

	public string Name { get; }

	public bool Optional { get; }
}

/// <summary>
/// The name of a predefined CMap or PDF name of an enum member; a null name means the member has none.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class CMapInfoAttribute : Attribute
{
	public CMapInfoAttribute(string name, bool optional)
	{
		Name = name;
		Optional = optional;
	}

	public string Name { get; }

	public bool Optional { get; }
}

/// <summary>
/// The character-collection orderings of a CMap: one for every slot, or one per slot (a null slot has none).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class CMapOrderingAttribute : Attribute
{
	public CMapOrderingAttribute(params string[] orderings)
	{
		Orderings = orderings;
	}

	public string[] Orderings { get; }
}

/// <summary>
/// The zip resource that bundles the CMap files and the path of one inside it.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class CMapResourceAttribute : Attribute
{
	public CMapResourceAttribute(string resourceName, string path)
	{
		ResourceName = resourceName;
		Path = path;
	}

	public string ResourceName { get; }

	public string Path { get; }
}

namespace External.Wmf
{
	/// <summary>
	/// The WMF record type a record class reads and writes, and its size in words unless the size varies.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	internal sealed class WmfRecordAttribute : Attribute
	{
		public WmfRecordType Type { get; set; }

		public uint Size { get; set; }

		public bool SizeIsVariable { get; set; }
	}
}

/// <summary>
/// The fixed size of a binary record, unless its size varies.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal sealed class SizeAttribute : Attribute
{
	public int Size { get; set; }

	public bool SizeIsVariable { get; set; }
}

/// <summary>
/// The content type of an enum member, its file extension, whether its part is compressed, and another content type read as the same.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class ContentTypeDescriptionAttribute : Attribute
{
	public ContentTypeDescriptionAttribute(string contentType, string fileNameExtension = null)
	{
		ContentType = contentType;
		FileNameExtension = fileNameExtension;
	}

	public string ContentType { get; }

	public string FileNameExtension { get; }

	public bool ShouldCompress { get; set; }

	public string AlternativeContentType { get; set; }
}

/// <summary>
/// The Unicode Bidi_Class long name of a BidiClass member.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class BidiNameAttribute : Attribute
{
	public BidiNameAttribute(string name)
	{
		Name = name;
	}

	public string Name { get; }
}

/// <summary>
/// The character collection (registry-ordering) of a CMap, one for every slot or one per slot; the same shape as CMapOrdering.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class CidSystemInfoAttribute : Attribute
{
	public CidSystemInfoAttribute(params string[] orderings)
	{
		Orderings = orderings;
	}

	public string[] Orderings { get; }
}

/// <summary>
/// The exact text a member is serialized as.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class EnumNameAttribute : Attribute
{
	public EnumNameAttribute(string name)
	{
		Name = name;
	}

	public string Name { get; }
}

/// <summary>
/// The Unicode Line_Break long name of a line-break class.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class LineBreakAttribute : Attribute
{
	public LineBreakAttribute(string name)
	{
		Name = name;
	}

	public string Name { get; }
}

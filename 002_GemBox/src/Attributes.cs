// Attributes the files put on enum fields and record classes and that no file declares; their shape is the one
// the uses show (constructor arguments, named properties, and the getters EnumResourceExtensions calls).
using System;

[AttributeUsage(AttributeTargets.Field)]
internal sealed class PostScriptNameAttribute : Attribute
{
    public PostScriptNameAttribute(string name) => Name = name;

    public string Name { get; }
}

[AttributeUsage(AttributeTargets.Field)]
internal sealed class ResourceLocationAttribute : Attribute
{
    public ResourceLocationAttribute(string resourceNamespace, string fileName)
    {
        Namespace = resourceNamespace;
        FileName = fileName;
    }

    public string Namespace { get; }

    public string FileName { get; }
}

[AttributeUsage(AttributeTargets.Field)]
internal sealed class CMapResourceAttribute : Attribute
{
    private readonly string resourceNamespace;
    private readonly string fileName;

    public CMapResourceAttribute(string resourceNamespace, string fileName)
    {
        this.resourceNamespace = resourceNamespace;
        this.fileName = fileName;
    }

    public string GetNamespace() => resourceNamespace;

    public string GetFileName() => fileName;
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
internal sealed class LayoutAttribute : Attribute
{
    public int Size { get; set; }

    public bool SizeIsVariable { get; set; }
}

// One CID collection name for all positions, or one per position with null where the CMap has none.
[AttributeUsage(AttributeTargets.Field)]
internal sealed class CidCollectionAttribute : Attribute
{
    public CidCollectionAttribute(params string[] collections) => Collections = collections;

    public string[] Collections { get; }
}

// The same CID collection marks under the name PdfPredefinedEncodingCMapName uses.
[AttributeUsage(AttributeTargets.Field)]
internal sealed class CidSystemInfoAttribute : Attribute
{
    public CidSystemInfoAttribute(params string[] collections) => Collections = collections;

    public string[] Collections { get; }
}

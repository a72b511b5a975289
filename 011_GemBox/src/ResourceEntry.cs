using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

internal sealed class ResourceEntry
{
    private readonly ISigner2 container;
    private readonly string name;
    private readonly string @namespace;
    private readonly string assemblyName;
    private readonly string culture;
    private readonly string version;

    public ResourceEntry(ISigner2 a, string b, string c, string d, string e, string f)
    {
        container = a;
        name = b;
        @namespace = c;
        assemblyName = d;
        culture = e;
        version = f;
    }

    public ISigner2 GetContainer()
    {
        return container;
    }

    public string? GetName()
    {
        return name;
    }

    public string? GetNamespace()
    {
        return @namespace;
    }

    public string? GetAssemblyName()
    {
        return assemblyName;
    }

    public string? GetCulture()
    {
        return culture;
    }

    public string? GetVersion()
    {
        return version;
    }
}

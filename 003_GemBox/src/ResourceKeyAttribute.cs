/*
 * Marks a property with one resource key string, which GetResourceKey returns unchanged. The
 * attribute is not inherited by overriding properties.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Property, Inherited = false)]
internal sealed class ResourceKeyAttribute : Attribute {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string resourceKey;

    public ResourceKeyAttribute(string resourceKey) {
        this.resourceKey = resourceKey;
    }

    public string GetResourceKey() {
        return resourceKey;
    }
}

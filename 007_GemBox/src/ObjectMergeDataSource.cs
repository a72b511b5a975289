/*
 * Serves mail-merge fields from a sequence of objects. Each readable, non-indexed public property
 * of T is a field found by name without regard to case. The source is copied into a list once.
 * MoveNext steps through it, and GetValue reads the named property of the current item as text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using GemBox.Email;

internal sealed class ObjectMergeDataSource<T> : IMailMergeDataSource {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<T> items;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Type itemType = typeof(T);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<string, PropertyInfo> properties = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int nextIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T current;

    /// <summary>
    /// Throws NotSupportedException when T has no usable property; the list copy means later
    /// changes to source are not seen.
    /// </summary>
    public ObjectMergeDataSource(IEnumerable<T> source) {
        Guard.ThrowIfNull(source, "source");

        foreach (var property in itemType.GetProperties()) {
            if (!property.CanRead || property.GetIndexParameters().Length != 0) {
                continue;
            }

            properties.Add(property.Name, property);
        }

        if (properties.Count == 0) {
            throw new NotSupportedException("Type used as a mail merge data source must contain at least one readable property.");
        }

        items = new List<T>(source);
    }

    public bool MoveNext() {
        // Past the last item, current is reset to default, so GetValue then throws for reference
        // types.
        if (nextIndex >= items.Count) {
            current = default(T);
            return false;
        }

        current = items[nextIndex];
        nextIndex++;

        return true;
    }

    public bool Contains(string name) {
        return properties.ContainsKey(name);
    }

    public string GetValue(string name) {
        if (current == null) {
            throw new InvalidOperationException("Cannot get value without previously calling the MoveNext.");
        }

        // An unknown name throws KeyNotFoundException here, so callers check Contains first.
        var value = properties[name].GetValue(current, null);

        if (value == null) {
            return null;
        }

        return value.ToString();
    }
}

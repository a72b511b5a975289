/*
 * Keeps one shared instance per distinct key value, so equal shape keys, font descriptors and
 * resource keys can be reused by reference. Interning a shape key also interns its descriptor, and
 * interning a font descriptor interns its two resource keys, so nested parts are shared as well.
 * Entries stay for the cache's lifetime.
 */
using System.Collections.Generic;

sealed class InternCache
{
    readonly Dictionary<ShapeKey2, ShapeKey2> shapeKeys = new Dictionary<ShapeKey2, ShapeKey2>();
    readonly Dictionary<FontDescriptor, FontDescriptor> fonts = new Dictionary<FontDescriptor, FontDescriptor>();
    readonly Dictionary<ResourceKey, ResourceKey> resourceKeys = new Dictionary<ResourceKey, ResourceKey>();

    public InternCache()
    {
    }

    internal ShapeKey2 Intern(ShapeKey2 key)
    {
        ShapeKey2 value;
        if (!shapeKeys.TryGetValue(key, out value)) {
            // On a miss a fresh key is built around the interned descriptor instead of storing the
            // caller's key, so the stored instance references only cached parts.
            value = new ShapeKey2(Intern(key.GetDescriptor()), key.GetValue1(), key.GetValue2(), key.GetValue3(), key.GetValue4());
            shapeKeys.Add(value, value);
        }
        return value;
    }

    internal FontDescriptor Intern(FontDescriptor key)
    {
        FontDescriptor value;
        if (!fonts.TryGetValue(key, out value))
        {
            value = new FontDescriptor(key.GetValue1(), key.GetValue2(), key.GetValue3(), key.GetValue4(), key.GetValue5(), Intern(key.GetKey1()), Intern(key.GetKey2()));
            fonts.Add(value, value);
        }
        return value;
    }

    ResourceKey Intern(ResourceKey key)
    {
        if (key == null)
            return null;

        ResourceKey value;
        if (!resourceKeys.TryGetValue(key, out value))
        {
            value = key;
            resourceKeys.Add(value, value);
        }
        return value;
    }
}

/// <summary>
/// Extension helpers for DocumentObject that work through its ObjectHeader, reached by ref.
/// GetOrCreate builds a FontCollection from the loaded header once and caches it. If the factory
/// returns null, it caches a default collection and flags the object as a fallback. TryResolve
/// returns the object itself when it is a collection, the cached value for an empty header, or a
/// non-fallback collection for header kind 1. Equality, hashing and the string value use the header
/// when it is non-empty and object identity otherwise.
/// </summary>
internal static class ObjectHandleExtensions {
    internal static ObjectHeader GetHeader(this DocumentObject obj) {
        // EnsureLoaded runs on the object's own header through the ref, before that header is
        // returned.
        ref ObjectHeader header = ref obj.GetHeaderRef();
        header.EnsureLoaded();
        return header;
    }
    public static FontCollection GetOrCreate(this DocumentObject obj) {
        FontCollection collection = obj.GetCached();
        if (collection == null) {
            collection = ObjectFactory.Create(GetHeader(obj));
            bool missing;
            // The fallback flag is set before the default is substituted, so IsFallback can later
            // tell a default apart from a real collection.
            obj.SetIsFallback(missing = collection == null);
            if (missing) {
                collection = ObjectFactory.CreateDefault();
            }
            obj.SetCached(collection);
            // If the cache still reads back as null after being set, an InvalidOperationException
            // is thrown with the header's name in its message.
            if (obj.GetCached() == null) {
                throw new System.InvalidOperationException(ResourceStrings.GetString(-1864920714) + obj.GetHeaderRef().GetName() + ResourceStrings.GetString(-1864920726));
            }
        }
        return collection;
    }
    internal static FontCollection TryResolve(this DocumentObject obj) {
        if (obj.IsCollection()) {
            return (FontCollection)obj;
        }
        ref ObjectHeader header = ref obj.GetHeaderRef();
        if (header.IsEmpty()) {
            return obj.GetCached();
        }
        // Only kind 1 headers build a collection, and a fallback result is not returned. Every
        // other case returns null.
        if (header.GetKind() == 1) {
            FontCollection collection = GetOrCreate(obj);
            if (!obj.IsFallback()) {
                return collection;
            }
        }
        return null;
    }
    public static bool IsEqualTo(this DocumentObject obj, DocumentObject other) {
        if (other == null) {
            return false;
        }
        // When both arguments are the same reference, the result is true before either header is
        // looked at.
        if (object.ReferenceEquals(obj, other)) {
            return true;
        }
        ref ObjectHeader header = ref obj.GetHeaderRef();
        ref ObjectHeader otherHeader = ref other.GetHeaderRef();
        // With an empty header only identity counts, and identity already failed above, so this
        // yields false.
        if (header.IsEmpty()) {
            return object.ReferenceEquals(obj, other);
        }
        return header.EqualsHeader(ref otherHeader);
    }
    public static int GetObjectHashCode(this DocumentObject obj) {
        ref ObjectHeader header = ref obj.GetHeaderRef();
        // Uses the identity hash for an empty header, which matches the identity comparison in
        // IsEqualTo.
        if (header.IsEmpty()) {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
        return header.GetHashCode();
    }
    public static string GetStringValue(this DocumentObject obj) {
        ref ObjectHeader header = ref obj.GetHeaderRef();
        if (!header.IsEmpty()) {
            // A non-empty header supplies its name, and an empty header yields an empty string.
            return header.GetName();
        }
        return string.Empty;
    }
}

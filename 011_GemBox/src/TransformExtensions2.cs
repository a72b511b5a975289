/*
 * Stores and reads a Matrix3x2 under one fixed string key in the dictionaries of CacheBase and
 * RenderContext2 objects. When no transform is stored, a RenderContext2 yields the identity, and a
 * CacheBase falls back to the transform of its __nc034d79ab9dc7a01aa3349a4() object.
 */
using System.Numerics;

internal static class TransformExtensions2
{
    public static TransformContext ToDescriptor(this CacheBase source)
    {
        return new TransformContext(ContextExtensions.GetOrAdd(source), LayoutResolver.abyh(source), source.GetTransform());
    }

    public static CacheBase SetTransform(this CacheBase source, Matrix3x2 value)
    {
        // Assigning through the indexer replaces any earlier transform, and returning the source
        // lets calls be chained.
        source.__n010f19bfa3fda558ba792066()[StringTable.bvwc(-1060721090)] = value;
        return source;
    }

    public static void SetTransform(this RenderContext2 source, Matrix3x2 value)
    {
        source.bgws()[StringTable.bvwc(-1060721090)] = value;
    }

    /// <summary>
    /// Returns null when the key is missing or its value is not a Matrix3x2, so a wrongly typed
    /// entry counts as absent.
    /// </summary>
    internal static Matrix3x2? ReadTransform(global::System.Collections.Generic.IDictionary<object, object> matrixDict)
    {
        if (matrixDict.TryGetValue(StringTable.bvwc(-1060721090), out var value) && value is Matrix3x2 value2)
        {
            return value2;
        }
        return null;
    }

    public static Matrix3x2 GetTransform(this CacheBase source)
    {
        return ReadTransform(source.__n010f19bfa3fda558ba792066()) ?? GetTransform(source.__nc034d79ab9dc7a01aa3349a4());
    }

    public static Matrix3x2 GetTransform(this RenderContext2 source)
    {
        return ReadTransform(source.bgws()) ?? Matrix3x2.Identity;
    }
}

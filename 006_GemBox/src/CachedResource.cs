using System.IO;

/// <summary>
/// A resource whose data is cached.
/// </summary>
internal interface CachedResource
{
    /// <summary>
    /// Typed as object, so whether two keys match comes from its Equals and GetHashCode.
    /// </summary>
    object DataKey { get; }

    FrameMetadata2 GetValue();

    Stream OpenStream();

    double GetWidth();

    double GetHeight();

    double GetScale();
}

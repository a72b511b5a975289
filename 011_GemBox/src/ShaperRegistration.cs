/*
 * Singleton factory that exposes a fixed name and description from StringTable and the name lists
 * held by ImageSignatures, and creates a fresh bfk or ValueSnapshot on each call.
 */
using System.Collections.Generic;

internal sealed class ShaperRegistration : fcb<bfk, ValueSnapshot>, IFactory<bfk>, IDocumentNode, PagedEncoder
{
    /// <summary>
    /// The private constructor and static _instance make GetInstance the only way to obtain this
    /// object; it is created during type initialization.
    /// </summary>
    private ShaperRegistration()
    {
    }

    private static readonly ShaperRegistration _instance = new ShaperRegistration();

    public static ShaperRegistration GetInstance()
    {
        return _instance;
    }

    public string __n6f32276defb12aad013cbbe5()
    {
        return StringTable.bvwc(-1060740455);
    }

    public string Description()
    {
        return StringTable.bvwc(-1060741049);
    }

    public IEnumerable<string> SupportedNames()
    {
        return ImageSignatures.KnownNames;
    }

    public IEnumerable<string> AlternateNames()
    {
        return ImageSignatures.AliasNames;
    }

    /// <summary>
    /// Each call returns a new object; nothing is cached or shared between callers.
    /// </summary>
    public bfk Create()
    {
        return new bfk();
    }

    public ValueSnapshot CreateState()
    {
        return new ValueSnapshot();
    }
}
